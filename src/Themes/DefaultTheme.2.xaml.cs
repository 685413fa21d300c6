using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GenericMobileSample.Themes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DefaultTheme : ResourceDictionary
    {
    }
}
