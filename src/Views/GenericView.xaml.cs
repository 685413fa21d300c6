/*
 * Hosts a web view and acts on how each load ends. On success it reads the stored profile ID,
 * passes it to the loaded page through the view model's script call, and registers Redirect so the
 * page can ask the view model to show a page by ID. Cancelled, failed or timed-out loads are
 * replaced by a fixed connection-problem notice.
 */
using GenericMobileSample.Helpers;
using GenericMobileSample.ViewModels;
using Newtonsoft.Json.Linq;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GenericMobileSample.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GenericView : ContentPage
    {
        /// <summary>
        /// Assigned from BindingContext on each successful load and later read by Redirect.
        /// </summary>
        GenericViewModel genericViewModel;
        public GenericView()
        {
            InitializeComponent();
            wbView.Navigated += WbView_Navigated;
        }
        private void WbView_Navigated(object sender, WebNavigatedEventArgs e)
        {
            // Navigated fires for every load, including the fallback notice page, so the Failure
            // path can trigger another navigation; the work runs on the main thread, as the view
            // state it touches needs.
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                switch (e.Result)
                {
                    case WebNavigationResult.Success:
                        {
                            // The as-cast gives null when BindingContext is some other type.
                            genericViewModel = this.BindingContext as GenericViewModel;
                            long userID = PreferenceExt.ProfileDetail().ProfileId;
                            // The ID is quoted as a string, so profile 42 yields
                            // SetPropertyNames('42','0','0').
                            await genericViewModel.EvaluateJavascript($"SetPropertyNames('{userID}','0','0')");
                            // Runs on every successful load, after the script call has been
                            // awaited.
                            wbView.RegisterAction(Redirect);
                        }
                        break;
                    case WebNavigationResult.Cancel:
                    case WebNavigationResult.Failure:
                    case WebNavigationResult.Timeout:
                        HtmlWebViewSource htmlWebViewSource = new HtmlWebViewSource();
                        htmlWebViewSource.Html = @"<html><body>
                          <h3>Connection Problem</h3>
                          <p>Please contact our support</p>
                          </body></html>";
                        wbView.Source = htmlWebViewSource;
                        break;
                }
            });
        }
        void Redirect(string id)
        {
            MainThread.BeginInvokeOnMainThread(async () => {
                // The ID from the page is passed on unchanged.
                await genericViewModel.ShowPage(id);
            });
        }
    }
}
