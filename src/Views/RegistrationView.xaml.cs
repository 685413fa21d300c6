using GenericMobileSample.Helpers;
using GMobileLibrary.XamarinForms.Bases;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GenericMobileSample.Views
{
    public partial class RegistrationView : ContentPage
    {
    }
}
