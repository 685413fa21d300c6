/*
 * Resource dictionary whose XAML is compiled at build time rather than parsed at runtime.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GenericMobileSample.Themes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DefaultTheme : ResourceDictionary
    {
        public DefaultTheme()
        {
            // Loads the resources declared in the accompanying XAML into this dictionary.
            InitializeComponent();
        }  
    }
}
