/*
 * Maps a view's type to its view model's type and back by swapping the Views and ViewModels
 * namespace parts and the Model suffix. Setting the attached AutoWireViewModel property creates
 * the view model as the view's binding context, and NavigationService uses ViewTypeOf for the
 * other direction. The services are built once, when the class is first used.
 */
using System;
using System.Collections.Generic;
using Generic.Common.Services;
using GMobileLibrary.XamarinForms.Services;
using GMobileLibrary.XamarinForms.Services.Contracts;
using Xamarin.Forms;

namespace GMobileLibrary.XamarinForms.Bases
{
    /// <summary>
    /// Pairs views with view models by name (X.Views.FooView with X.ViewModels.FooViewModel) and
    /// holds the app's services.
    /// </summary>
    public static class ViewModelLocator
    {
        public static readonly BindableProperty AutoWireViewModelProperty =
            BindableProperty.CreateAttached("AutoWireViewModel", typeof(bool), typeof(ViewModelLocator), false, propertyChanged: OnAutoWireViewModelChanged);

        private static readonly Dictionary<Type, object> services = new Dictionary<Type, object>
        {
            [typeof(INavigationService)] = new NavigationService(),
            [typeof(IDialogService)] = new DialogService(),
            [typeof(IGenericRepository)] = new GenericRepository()
        };

        public static bool GetAutoWireViewModel(BindableObject bindable) => (bool)bindable.GetValue(AutoWireViewModelProperty);

        public static void SetAutoWireViewModel(BindableObject bindable, bool value) => bindable.SetValue(AutoWireViewModelProperty, value);

        /// <summary>
        /// Only the three registered interfaces resolve; any other type throws
        /// KeyNotFoundException.
        /// </summary>
        public static T Resolve<T>() => (T)services[typeof(T)];

        internal static Type ViewTypeOf(Type viewModelType)
        {
            var name = viewModelType.FullName.Replace(".ViewModels.", ".Views.");
            // For example, App.ViewModels.LoginViewModel becomes App.Views.LoginViewModel, then
            // App.Views.LoginView once the last five characters go. A missing type throws
            // TypeLoadException.
            return viewModelType.Assembly.GetType(name.Substring(0, name.Length - "Model".Length), true);
        }

        private static void OnAutoWireViewModelChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var viewType = bindable.GetType();
            var viewModelType = viewType.Assembly.GetType(viewType.FullName.Replace(".Views.", ".ViewModels.") + "Model", true);
            // Activator needs a public parameterless constructor on the view model.
            bindable.BindingContext = Activator.CreateInstance(viewModelType);
        }
    }
}
