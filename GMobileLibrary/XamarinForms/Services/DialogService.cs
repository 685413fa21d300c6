/*
 * Shows a message as an Acr.UserDialogs toast tinted with the given colour, and returns without
 * waiting.
 */
using Acr.UserDialogs;
using GMobileLibrary.XamarinForms.Services.Contracts;
using Xamarin.Forms;

namespace GMobileLibrary.XamarinForms.Services
{
    public class DialogService : IDialogService
    {
        public void ShowToast(string message, Color color)
        {
            UserDialogs.Instance.Toast(new ToastConfig(message) { BackgroundColor = color });
        }
    }
}
