/*
 * Splash screen view model whose one action, SkipCommand, navigates to the login view model with
 * PageTypes.LoginPage as navigation data. Each read of SkipCommand builds a new Command wrapping
 * SkipCommandAsync.
 */
using Generic.Common.Constants;
using GMobileLibrary.XamarinForms.Bases;
using GMobileLibrary.XamarinForms.Enums;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace GenericMobileSample.ViewModels
{
    public class SplashMainViewModel : ViewModelBase
    {

        #region Fields
        public ICommand SkipCommand => new Command(async () => await SkipCommandAsync());
        #endregion

        #region Property
        public override string AppName { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        #endregion

        #region Method
        public async Task SkipCommandAsync()
        {
            await NavigationService.NavigateToAsync<LoginViewModel>(PageTypes.LoginPage);
        }
        #endregion

    }
}
