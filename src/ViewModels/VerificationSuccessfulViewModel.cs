/*
 * Last screen of the verification flow; its single command goes back to the login page. Unlike the
 * verification page's back command, this call passes only null data and no second argument.
 */
using GMobileLibrary.XamarinForms.Bases;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace GenericMobileSample.ViewModels
{
    public class VerificationSuccessfulViewModel : ViewModelBase
    {
        public override string AppName { get; set; }

        public ICommand BackToLoginCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await BackToLoginCommandAsync();
                });
            }
        }

        public async Task BackToLoginCommandAsync()
        {
            await NavigationService.NavigateToAsync<LoginViewModel>(null);
        }
    }
}
