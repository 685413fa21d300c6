/*
 * Hosts a web view page: after each successful load it passes the stored profile id into the
 * page's script and registers a callback that opens an app page for an id sent from the web
 * content. Failed, cancelled or timed-out loads are replaced by a static error message.
 */
using GenericMobileSample.Helpers;
using GenericMobileSample.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GenericMobileSample.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RefferAStoreView : ContentPage
    {
        public RefferAStoreView()
        {
            InitializeComponent();
            wbView.Navigated += WbView_Navigated;
        }

        private async void WbView_Navigated(object sender, WebNavigatedEventArgs e)
        {
            switch (e.Result)
            {
                case WebNavigationResult.Success:
                    var viewmodel = BindingContext as RefferAStoreViewModel;
                    var profileId = PreferenceExt.ProfileDetail().ProfileId;
                    // The id is placed inside single quotes in the script text, so
                    // SetPropertyNames receives it as a string argument.
                    await viewmodel.EvaluateJavascript($"SetPropertyNames('{profileId}')");
                    // This runs on every successful navigation, including each reload from
                    // OnAppearing.
                    wbView.RegisterAction(Redirect);
                    break;
                case WebNavigationResult.Failure:
                case WebNavigationResult.Cancel:
                case WebNavigationResult.Timeout:
                    var htmlSource = new HtmlWebViewSource();
                    htmlSource.Html = @"<html><body>
                      <h3>Connection Problem</h3>
                      <p>Please contact our support</p>
                      </body></html>";
                    wbView.Source = htmlSource;
                    break;
                default:
                    break;
            }
        }

        private void Redirect(string id)
        {
            // The page navigation is run on the main thread.
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                var viewModel = BindingContext as DeliveryListViewModel;
                await viewModel.ShowPage(id);
            });
        }

        protected override void OnAppearing()
        {
            // The reload raises Navigated again, so the profile id is pushed to the page each time
            // it appears.
            wbView.Reload();
            base.OnAppearing();
        }
    }
}
