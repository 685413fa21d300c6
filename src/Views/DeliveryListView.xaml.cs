/*
 * Hosts a web view, wbView, and reacts to each of its navigations: on success it calls a script in
 * the loaded page with the stored profile id and registers Redirect as a callback, and on failure,
 * cancel or timeout it shows a built-in error page. Ids passed to Redirect go to the view model's
 * ShowPage on the main thread.
 */
using GenericMobileSample.Helpers;
using GenericMobileSample.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GenericMobileSample.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeliveryListView : ContentPage
    {
        public DeliveryListView()
        {
            InitializeComponent();

            wbView.Navigated += WbView_Navigated;
        }

        private void WbView_Navigated(object sender, WebNavigatedEventArgs e)
        {
            // Runs on the UI thread, as the Source assignment on wbView needs.
            Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(async () =>
            {
                switch (e.Result)
                {
                    case WebNavigationResult.Success:
                        var viewModel = BindingContext as DeliveryListViewModel;
                        var profileId = PreferenceExt.ProfileDetail().ProfileId;
                        // Builds the script text from profileId and a fixed 0; for profile id 42
                        // the text is SetPropertyNames('42','0').
                        await viewModel.EvaluateJavascript(string.Format("SetPropertyNames('{0}','{1}')", profileId, 0));
                        // Gives wbView the Redirect method, so ids it sends back are turned into
                        // page changes.
                        wbView.RegisterAction(this.Redirect);
                        break;
                    case WebNavigationResult.Failure:
                    case WebNavigationResult.Cancel:
                    case WebNavigationResult.Timeout:
                        // All three unsuccessful results show the same static HTML.
                        var htmlSource = new HtmlWebViewSource();
                        htmlSource.Html = @"<html><body>
                          <h3>Connection Problem</h3>
                          <p>Please contact our support</p>
                          </body></html>";
                        wbView.Source = htmlSource;
                        break;
                }
            });
        }
        private void Redirect(string id)
        {
            Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(async () => {
                // Relies on BindingContext being a DeliveryListViewModel, as the success path also
                // does.
                await (this.BindingContext as DeliveryListViewModel).ShowPage(id);
            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
