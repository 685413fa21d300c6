/*
 * Loads a profile web page into a web view. When a load succeeds, it calls the page's
 * SetPropertyNames script with the stored profile id and registers a callback so the page can
 * request the change-password screen. A failed, timed-out or cancelled load swaps the content for
 * a static connection-problem message. The binding context is cast to ProfileViewModel, which runs
 * the script and shows the change-password screen.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GenericMobileSample.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfileView : ContentPage
    {
        public ProfileView()
        {
            InitializeComponent();
            wbView.Navigated += WbView_Navigated;
            var uri = new Uri(Constants.AppMobileConstants.Profile, UriKind.RelativeOrAbsolute);
            wbView.Uri = uri.ToString();
        }

        private async void WbView_Navigated(object sender, WebNavigatedEventArgs e)
        {
            //Wait for the full rendering of HTML elements & js functions
            switch (e.Result)
            {
                case WebNavigationResult.Success:
                    var viewmodel = BindingContext as ViewModels.ProfileViewModel;
                    var userId = Helpers.PreferenceExt.ProfileDetail().ProfileId;
                    await viewmodel.EvaluateJavascript($"SetPropertyNames('{userId}')");
                    // The callback is registered only after a successful load, and every
                    // successful navigation registers it again.
                    wbView.RegisterAction(Redirect);
                    break;
                case WebNavigationResult.Timeout:
                case WebNavigationResult.Failure:
                case WebNavigationResult.Cancel:
                    wbView.Source = new HtmlWebViewSource() { Html = $@"<html><body>
                      <h3>Connection Problem</h3>
                      <p>Please contact our support</p>
                      </body></html>" };
                    break;
            }
        }

        void Redirect(string id)
        {
            if (id == "ChangePassword")
            {
                // Callbacks from the page may arrive off the UI thread, so showing the screen is
                // moved to the main thread.
                Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(async () =>
                {
                    await (BindingContext as ViewModels.ProfileViewModel).ShowChangePassword();
                });
            }
        }
    }
}
