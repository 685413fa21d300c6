/*
 * Builds the four tabs in code after InitializeComponent, wrapping each page in its own
 * NavigationPage. Each tab therefore keeps a separate push/pop stack and shows its own navigation
 * bar. Tabs appear in the order they are added to Children: Home, Booking, Profile, Info, each
 * with a title and an icon source.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GenericMobileSample.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TabbedPageView : TabbedPage
    {
        public TabbedPageView()
        {
            InitializeComponent();
            var homeView = new NavigationPage(new HomeView())
            {
                IconImageSource = "homeicon.png",
                Title = "Home"
            };
            Children.Add(homeView);

            var bookingView = new NavigationPage(new WatchDeliveryView())
            {
                IconImageSource = "livebooking.png",
                Title = "Booking"
            };
            Children.Add(bookingView);

            var profileView = new NavigationPage(new ProfileView())
            {
                IconImageSource = "user.png",
                Title = "Profile"
            };
            Children.Add(profileView);

            var helpView = new NavigationPage(new HelpView())
            {
                IconImageSource = "information",
                Title = "Info"
            };
            Children.Add(helpView);
        }
    }
}
