/*
 * Hosts two hybrid web views that share one navigation handler. After a successful load, it passes
 * the stored profile id into the page's script and registers a callback through which the page
 * sends string ids back. On failure, timeout or cancel, it swaps in an inline error page. Ids from
 * the page are routed to the view model on the main thread: one id refreshes the balance, and any
 * other opens a form.
 */
using System;
using GenericMobileSample.Helpers;
using GenericMobileSample.ViewModels;
using GMobileLibrary.XamarinForms.Controls;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GenericMobileSample.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class HomeView : ContentPage
	{
		public HomeView ()
		{
			InitializeComponent ();

            // Both views use the same handler, so the handler works on the sender rather than on a
            // named view.
            wbView.Navigated += WbView_Navigated;
            wbView2.Navigated += WbView_Navigated;
        }

        private void WbView_Navigated(object sender, WebNavigatedEventArgs e)
        {
            // The handler body runs on the main thread, as the Source assignment needs.
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                var webView = sender as HybridWebView;
                switch (e.Result)
                {
                    case WebNavigationResult.Success:
                        // The id is interpolated inside single quotes, so the script receives it
                        // as a string literal.
                        long memberId = PreferenceExt.ProfileDetail().ProfileId;
                        // Both web views bind EvaluateJavascript OneWayToSource to the same view
                        // model property, so the script runs through the sender's own.
                        await webView.EvaluateJavascript($"SetPropertyNames('{memberId}')").ConfigureAwait(true);
                        // Register Xamarin Forms function callable from js.
                        webView.RegisterAction(data => Redirect(data));
                        break;
                    case WebNavigationResult.Failure:
                    case WebNavigationResult.Timeout:
                    case WebNavigationResult.Cancel:
                        // Load error html
                        webView.Source = new HtmlWebViewSource
                        {
                            Html = @"<html><body>
                      <h3>Connection Problem</h3>
                      <p>Please contact our support</p>
                      </body></html>"
                        };
                        break;
                }
            });
        }

        private void Redirect(string id)
        {
            var ctx = BindingContext as HomeViewModel;

            // "UpdateBalance" is the only reserved id, and every other value, including an empty
            // one, is passed to ShowForm as a form id.
            if (id == "UpdateBalance")
            {
                MainThread.BeginInvokeOnMainThread(async () => {
                    await ctx.UpdateBalance();
                });
            }
            else
            {
                MainThread.BeginInvokeOnMainThread(async () => {
                    await ctx.ShowForm(id);
                });               
            }
        }
    }
}
