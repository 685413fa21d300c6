/*
 * Shows help content in a web view whose address comes from the app constants. After a page loads
 * successfully, it passes the stored profile id to a script in that page and registers Redirect
 * with the view. If the load is cancelled, fails or times out, it swaps in a built-in HTML error
 * page instead.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GMobileLibrary.XamarinForms.Bases;
using GMobileLibrary.XamarinForms.Controls;
using GenericMobileSample.ViewModels;
using GenericMobileSample.Constants;
using GenericMobileSample.Helpers;
using Xamarin.Essentials;

namespace GenericMobileSample.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HelpView : ContentPage
    {
        public HelpView()
        {
            InitializeComponent();
            // Subscribed before the address is assigned, so the result of this first load reaches
            // the handler.
            wbView.Navigated += WbView_Navigated;
            // RelativeOrAbsolute accepts the constant whether or not it is a full address.
            var source = new Uri(AppMobileConstants.Help, UriKind.RelativeOrAbsolute);
            wbView.Uri = source.ToString();
        }
        async void WbView_Navigated(object sender, WebNavigatedEventArgs e)
        {
            switch (e.Result)
            {
                case WebNavigationResult.Success:
                    var model = BindingContext as HelpViewModel;
                    var profileID = PreferenceExt.ProfileDetail().ProfileId;
                    // The profile id is placed inside single quotes, so the script receives it as
                    // a string argument.
                    await model.EvaluateJavascript($"SetPropertyNames('{profileID}')");

                    wbView.RegisterAction(Redirect);
                    break;
                case WebNavigationResult.Cancel:
                case WebNavigationResult.Failure:
                case WebNavigationResult.Timeout:
                    // Inline HTML needs no network, so this error page can still be shown when the
                    // connection is down.
                    var webViewSource = new HtmlWebViewSource();
                    webViewSource.Html = @"<html><body>
                      <h3>Connection Problem</h3>
                      <p>Please contact our support</p>
                      </body></html>";
                    wbView.Source = webViewSource;
                    break;
                default:
                    break;
            }
        }

        void Redirect(string id)
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {

            });
        }
    }
}
