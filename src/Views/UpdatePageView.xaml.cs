/*
 * Xamarin.Forms page whose layout comes from its XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GenericMobileSample.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UpdatePageView : ContentPage
    {
        /// <summary>
        /// InitializeComponent loads the XAML-declared content into this page.
        /// </summary>
        public UpdatePageView() => InitializeComponent();
    }
}
