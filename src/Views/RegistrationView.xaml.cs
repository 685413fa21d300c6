/*
 * Code-behind for the registration page: it builds the page's components and answers a tap on the
 * terms by showing popUpLayout.
 */
using GenericMobileSample.Helpers;
using GMobileLibrary.XamarinForms.Bases;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GenericMobileSample.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegistrationView : ContentPage
    {
        public RegistrationView()
        {
            InitializeComponent();
        }

        private void OnTermsTapped(object sender, System.EventArgs e)
        {
            popUpLayout.Show();
        }
    }
}
