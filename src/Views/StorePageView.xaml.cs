/*
 * Loads a store page in a web view and reacts to how each navigation ends. After a successful
 * load, it passes the saved profile id and the view model's category to the page through a script
 * call, then registers Redirect so the page can trigger navigation in the view model. After a
 * failed, cancelled or timed-out load, it shows a static connection-problem page instead.
 */
using GenericMobileSample.Helpers;
using GenericMobileSample.ViewModels;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GenericMobileSample.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StorePageView : ContentPage
    {
        public StorePageView()
        {
            InitializeComponent();
            this.wbView.Navigated += WbView_Navigated;
        }

        private async void WbView_Navigated(object sender, WebNavigatedEventArgs e)
        {
            switch (e.Result)
            {
                case WebNavigationResult.Success:
                    StorePageViewModel vm = this.BindingContext as StorePageViewModel;
                    var profileId = PreferenceExt.ProfileDetail().ProfileId;
                    // Escape backslashes before single quotes so the category fits inside a
                    // single-quoted script literal; O'Brien becomes O\'Brien. Reversing the order
                    // would double the backslash added before each quote. A null category stays
                    // null and interpolates as empty text.
                    var category = vm.Category?.Replace("\\", "\\\\").Replace("'", "\\'");

                    await vm.EvaluateJavascript($"SetPropertyNames('{profileId}','{category}')");
                    // This runs after the script call, on every successful navigation.
                    this.wbView.RegisterAction(Redirect);
                    break;

                case WebNavigationResult.Failure:
                case WebNavigationResult.Cancel:
                case WebNavigationResult.Timeout:
                    var htmlSource = new HtmlWebViewSource();
                    htmlSource.Html = @"<html><body>
                      <h3>Connection Problem</h3>
                      <p>Please contact our support</p>
                      </body></html>";
                    this.wbView.Source = htmlSource;
                    break;
            }
        }

        private void Redirect(string id)
        {
            // The id comes from the web view's registered action, so navigation is queued onto the
            // main thread.
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                await (this.BindingContext as StorePageViewModel).Navigate(id);
            });
        }
    }
}
