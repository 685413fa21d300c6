/*
 * Services a view model reaches through ViewModelLocator: navigation named by view-model type,
 * where NavigationService finds the view by name and opens it as PageTypes says, and toasts tinted
 * with a colour.
 */
using System;
using System.Threading.Tasks;
using GMobileLibrary.XamarinForms.Bases;
using GMobileLibrary.XamarinForms.Enums;
using Xamarin.Forms;

namespace GMobileLibrary.XamarinForms.Services.Contracts
{
    public interface INavigationService
    {
        Task InitializeAsync(Type pageType);
        Task NavigateToAsync<TViewModel>() where TViewModel : ViewModelBase;
        Task NavigateToAsync<TViewModel>(object parameter) where TViewModel : ViewModelBase;
        Task NavigateToAsync<TViewModel>(object parameter, bool animated) where TViewModel : ViewModelBase;
        Task NavigateToAsync<TViewModel>(object parameter, bool animated, PageTypes pageType) where TViewModel : ViewModelBase;
        Task PopUpAsync();
    }

    public interface IDialogService
    {
        void ShowToast(string message, Color color);
    }
}
