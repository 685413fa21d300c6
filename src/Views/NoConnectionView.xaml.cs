/*
 * Code-behind for a page that only loads its XAML layout and has no logic of its own.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GenericMobileSample.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NoConnectionView : ContentPage
    {
        public NoConnectionView()
        {
            InitializeComponent();
        }
    }
}
