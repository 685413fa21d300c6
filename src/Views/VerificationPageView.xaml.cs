/*
 * Code-behind for a four-box verification code page: typing one character moves focus to the next
 * box, and every text change pushes the joined code into the page's view model.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GenericMobileSample.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VerificationPageView : ContentPage
    {
        public VerificationPageView()
        {
            InitializeComponent();
        }

        private void Entry_TextChanged(object sender, TextChangedEventArgs e)
        {
            var entry = sender as Entry;
            // Focus moves only when the changed box holds exactly one character, so clearing a box
            // leaves focus where it is.
            if(entry.Text.Length == 1)
            {
                if(entry.ClassId == "txtCode1")
                {
                    txtCode2.Focus();
                }
                else if (entry.ClassId == "txtCode2")
                {
                    txtCode3.Focus();
                }
                else if (entry.ClassId == "txtCode3")
                {
                    txtCode4.Focus();
                }
                else if (entry.ClassId == "txtCode4")
                {
                    txtCode4.Focus();
                }
            }

            // Interpolation turns a null Text into an empty string, so boxes holding "4", "7",
            // null and null give "47".
            var code = $"{txtCode1.Text}{txtCode2.Text}{txtCode3.Text}{txtCode4.Text}";
            (BindingContext as ViewModels.VerificationPageViewModel).VerificationCode = code;
        }
    }
}
