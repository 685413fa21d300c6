using System;
using System.Threading.Tasks;
using GMobileLibrary.XamarinForms.Bases;
using GMobileLibrary.XamarinForms.Enums;
using GMobileLibrary.XamarinForms.Services.Contracts;
using Xamarin.Forms;

namespace GMobileLibrary.XamarinForms.Services
{
    /// <summary>
    /// Opens the view of a view model (X.ViewModels.FooViewModel shows X.Views.FooView), then hands
    /// the parameter to the view model's InitializeAsync. A tabbed page, Top and LoginPage become the
    /// root; Popup opens modally; Home pushes on the Home tab; anything else pushes on the current
    /// stack, which under the tabs is the current tab's.
    /// </summary>
    public class NavigationService : INavigationService
    {
        public Task InitializeAsync(Type pageType)
        {
            return Open((Page)Activator.CreateInstance(pageType), PageTypes.Top, false);
        }

        public Task NavigateToAsync<TViewModel>() where TViewModel : ViewModelBase
        {
            return Navigate(typeof(TViewModel), null, true, null);
        }

        /// <summary>
        /// A PageTypes given as the only argument says how the page opens.
        /// </summary>
        public Task NavigateToAsync<TViewModel>(object parameter) where TViewModel : ViewModelBase
        {
            return Navigate(typeof(TViewModel), parameter, true, parameter as PageTypes?);
        }

        public Task NavigateToAsync<TViewModel>(object parameter, bool animated) where TViewModel : ViewModelBase
        {
            return Navigate(typeof(TViewModel), parameter, animated, null);
        }

        public Task NavigateToAsync<TViewModel>(object parameter, bool animated, PageTypes pageType) where TViewModel : ViewModelBase
        {
            return Navigate(typeof(TViewModel), parameter, animated, pageType);
        }

        /// <summary>
        /// Closes the popup when one is open, else the top page of the current stack.
        /// </summary>
        public Task PopUpAsync()
        {
            var main = Application.Current.MainPage;
            return main.Navigation.ModalStack.Count > 0 ? main.Navigation.PopModalAsync() : CurrentStack(main, false).PopAsync();
        }

        private async Task Navigate(Type viewModelType, object parameter, bool animated, PageTypes? pageType)
        {
            var page = (Page)Activator.CreateInstance(ViewModelLocator.ViewTypeOf(viewModelType));
            await Open(page, pageType, animated);
            await ((ViewModelBase)page.BindingContext).InitializeAsync(parameter);
        }

        private static async Task Open(Page page, PageTypes? pageType, bool animated)
        {
            var main = Application.Current.MainPage;
            if (page is TabbedPage)
            {
                Application.Current.MainPage = page;
            }
            else if (pageType == PageTypes.Top || pageType == PageTypes.LoginPage)
            {
                Application.Current.MainPage = new NavigationPage(page);
            }
            else if (pageType == PageTypes.Popup)
            {
                await main.Navigation.PushModalAsync(page, animated);
            }
            else
            {
                await CurrentStack(main, pageType == PageTypes.Home).PushAsync(page, animated);
            }
        }

        private static INavigation CurrentStack(Page main, bool home)
        {
            return main is TabbedPage tabs ? (home ? tabs.Children[0] : tabs.CurrentPage).Navigation : main.Navigation;
        }
    }
}
