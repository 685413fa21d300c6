/*
 * Handles the results of loading the store page in wbView. After a successful load, it passes the
 * merchant and profile ids into the page's script and routes ids sent back by the page to the view
 * model. Any failed load is replaced with a local error page.
 */
using GenericMobileSample.Helpers;
using GenericMobileSample.ViewModels;
using GMobileLibrary.XamarinForms.Bases;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GenericMobileSample.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StorePageDetailView : ContentPage
    {
        public StorePageDetailView()
        {
            InitializeComponent();
            // The handler is attached once here, so it runs for every navigation of wbView,
            // including later ones.
            wbView.Navigated += WbView_Navigated;
        }
        private async void WbView_Navigated(object sender, WebNavigatedEventArgs e)
        {
            switch (e.Result)
            {
                case WebNavigationResult.Success:
                    // BindingContext must be a StorePageDetailViewModel; otherwise the `as` cast
                    // gives null and the next member access throws.
                    var viewModel = BindingContext as StorePageDetailViewModel;
                    var profileId = PreferenceExt.ProfileDetail().ProfileId;
                    // Both ids are placed inside single-quoted script literals, followed by two
                    // fixed '0' arguments.
                    await viewModel.EvaluateJavascript($"SetPropertyNames('{viewModel.MerchantId}', '{profileId}','0','0')");
                    // Each string the page sends through this action is treated as a page id and
                    // passed to Redirect.
                    wbView.RegisterAction(data => Redirect(data));
                    break;
                case WebNavigationResult.Timeout:
                case WebNavigationResult.Failure:
                case WebNavigationResult.Cancel:
                    var html = new HtmlWebViewSource();
                    // The error page is inline HTML, so showing it does not need a network
                    // connection.
                    html.Html = "<html><body>\r\n                      <h3>Connection Problem</h3>\r\n                      <p>Please contact our support</p>\r\n                      </body></html>";
                    wbView.Source = html;
                    break;
            }

        }
        private void Redirect(string id)
        {
            // ShowPage is queued onto the main thread, whichever thread calls Redirect.
            MainThread.BeginInvokeOnMainThread(async () => {
                await (BindingContext as StorePageDetailViewModel).ShowPage(id);
            });
        }
    }
}
