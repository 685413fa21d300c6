/*
 * Hosts a web view that loads the watch-delivery page and bridges it to the view model. After each
 * successful load, it calls a page script with the stored profile id and registers Redirect as the
 * page's callback. A failed, timed-out or cancelled load replaces the content with a static error
 * page. Redirect speaks an alert ten times for the new-delivery message. For any other id, it
 * opens that delivery's detail on the main thread.
 */
using GenericMobileSample.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GenericMobileSample.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WatchDeliveryView : ContentPage
    {
        public WatchDeliveryView()
        {
            InitializeComponent();

            // Subscribed before the Uri is set, so the result of the first load is handled.
            wbView.Navigated += WbView_Navigated;

            var pageUrl = GenericMobileSample.Constants.AppMobileConstants.WatchDelivery;
            var uri = new Uri(pageUrl, UriKind.RelativeOrAbsolute);
            wbView.Uri = uri.ToString();
        }

        private async void WbView_Navigated(object sender, WebNavigatedEventArgs e)
        {
            switch (e.Result)
            {
                case WebNavigationResult.Success:
                    {
                        var viewModel = BindingContext as WatchDeliveryViewModel;
                        var profileid = Helpers.PreferenceExt.ProfileDetail().ProfileId;
                        await viewModel.EvaluateJavascript(
                                $"SetPropertyNames('{profileid}')");
                        // Registration repeats on every successful navigation.
                        wbView.RegisterAction(Redirect);
                    }
                    break;

                case WebNavigationResult.Failure:
                case WebNavigationResult.Timeout:
                case WebNavigationResult.Cancel:
                    wbView.Source = new HtmlWebViewSource()
                    {
                        Html = @"<html><body>
                      <h3>Connection Problem</h3>
                      <p>Please contact our support</p>
                      </body></html>"
                    };
                    break;
            }
        }

        async void Redirect(string id)
        {
            if (id == "NewDeliveryFound!")
            {
                for (int i = 0; i < 10; i++)
                    await Xamarin.Essentials.TextToSpeech.SpeakAsync("New Delivery Found!");
            }
            else
            {
                // Navigation touches the UI, so it is marshalled to the main thread rather than
                // assuming where the callback runs.
                Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(async () =>
                {
                    var viewModel = base.BindingContext as WatchDeliveryViewModel;
                    await viewModel.ShowPage(id);
                });
            }
        }
    }
}
