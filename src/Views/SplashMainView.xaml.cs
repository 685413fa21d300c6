/*
 * Code-behind for the splash page; it only builds its components and has no behavior of its own.
 */
using GMobileLibrary.XamarinForms.Bases;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GenericMobileSample.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SplashMainView : ContentPage
    {
        public SplashMainView()
        {
            InitializeComponent();
        }
    }
}
