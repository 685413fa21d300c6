/*
 * Keeps a field value together with its rules. Setting Value only notifies and never validates, so
 * a view model calls Validate, which runs every rule, replaces Errors with a new list of failing
 * messages in rule order, then sets IsValid. Each property set raises its own PropertyChanged
 * through CallerMemberName.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace GMobileLibrary.XamarinForms.Validators
{
    public interface IValidationRule<T>
    {
        string ValidationMessage { get; set; }
        bool Check(T value);
    }

    /// <summary>
    /// A field value with its rules; Validate collects the message of every rule the value breaks.
    /// </summary>
    public class ValidatableObject<T> : INotifyPropertyChanged
    {
        private T value;
        private List<string> errors = new List<string>();
        private bool isValid = true;

        public event PropertyChangedEventHandler PropertyChanged;

        public List<IValidationRule<T>> Validations { get; } = new List<IValidationRule<T>>();

        public T Value
        {
            get => value;
            set { this.value = value; RaisePropertyChanged(); }
        }

        public List<string> Errors
        {
            get => errors;
            private set { errors = value; RaisePropertyChanged(); }
        }

        public bool IsValid
        {
            get => isValid;
            private set { isValid = value; RaisePropertyChanged(); }
        }

        public bool Validate()
        {
            // Every rule is checked, not just up to the first failure. An empty value with
            // IsNotNullOrEmptyRule and IsValidEmailRule yields two messages, and a rule whose
            // message is unset adds null.
            Errors = Validations.Where(rule => !rule.Check(Value)).Select(rule => rule.ValidationMessage).ToList();
            IsValid = Errors.Count == 0;
            return IsValid;
        }

        private void RaisePropertyChanged([CallerMemberName] string propertyName = null) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
