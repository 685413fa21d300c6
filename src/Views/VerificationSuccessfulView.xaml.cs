/*
 * Code-behind for a Xamarin.Forms page whose content is defined in build-compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GenericMobileSample.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VerificationSuccessfulView : ContentPage
    {
        public VerificationSuccessfulView()
        {
            // Builds the XAML-declared content; without this call the page shows nothing.
            InitializeComponent();
        }
    }
}
