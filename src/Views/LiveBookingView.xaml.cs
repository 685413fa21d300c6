/*
 * Defines a Xamarin.Forms page whose layout comes entirely from its compiled XAML markup.
 */
using GMobileLibrary.XamarinForms.Bases;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GenericMobileSample.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LiveBookingView : ContentPage
    {
        public LiveBookingView()
        {
            // Builds the XAML-declared content; any named elements stay null until this call runs.
            InitializeComponent();
        }
    }
}
