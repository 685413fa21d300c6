using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GMobileLibrary.XamarinForms.Bases;
using GMobileLibrary.XamarinForms.Constants;
using GMobileLibrary.XamarinForms.Validators;
using GMobileLibrary.XamarinForms.Validators.Rules;
using Xamarin.Forms;

namespace GMobileLibrary.XamarinForms.Converters
{
    public class InverseBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !(bool)value;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => !(bool)value;
    }

    /// <summary>
    /// Shows the first of a field's error messages.
    /// </summary>
    public class NameValidationConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => (value as IEnumerable<string>)?.FirstOrDefault();

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// Bound to a view model's ProceedToNxt or ProceedToNxt2 with an entry as the parameter. Once the
    /// user tries to go on, an entry that is empty (variant 0) or holds no email address (variant 1)
    /// adds one to its view model's errCounter and gets the error colour.
    /// </summary>
    public class EmptyValidationColorConverter : IValueConverter
    {
        public int PageVariantParameter { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var entry = (Entry)parameter;
            IValidationRule<string> rule = PageVariantParameter == 1 ? (IValidationRule<string>)new IsValidEmailRule<string>() : new IsNotNullOrEmptyRule<string>();
            if (!(bool)value || rule.Check(entry.Text))
            {
                return Color.Default;
            }
            ((ViewModelBase)entry.BindingContext).errCounter++;
            return CustomColors.ErrorColor;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
