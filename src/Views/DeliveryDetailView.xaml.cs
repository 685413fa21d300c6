/*
 * Hosts a web view and reacts to each navigation result. On cancel, failure or timeout it replaces
 * the content with a fixed connection-problem page. On success it passes the stored profile id and
 * the view model's reference number into the loaded page's SetPropertyNames script, then hands
 * Redirect to the web view's RegisterAction. The page's BindingContext must be a
 * DeliveryDetailViewModel.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using GenericMobileSample.Helpers;
using GenericMobileSample.ViewModels;
using GMobileLibrary.XamarinForms.Controls;
using Xamarin.Essentials;
namespace GenericMobileSample.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeliveryDetailView : ContentPage
    {
        public DeliveryDetailView()
        {
            InitializeComponent();
            wbView.Navigated += WbView_Navigated;
        }

        private async void WbView_Navigated(object sender, WebNavigatedEventArgs e)
        {
            switch (e.Result)
            {
                case WebNavigationResult.Cancel:
                case WebNavigationResult.Failure:
                    wbView.Source = new HtmlWebViewSource { Html = @"<html><body>
                      <h3>Connection Problem</h3>
                      <p>Please contact our support</p>
                      </body></html>" };
                    break;
                case WebNavigationResult.Success:
                    var vm = BindingContext as DeliveryDetailViewModel;
                    var profileId = PreferenceExt.ProfileDetail().ProfileId;
                    // Backslashes are doubled before quotes are escaped, so the value stays inside
                    // the single-quoted script literal: O'Neil becomes O\'Neil. A null reference
                    // number stays null and interpolates as empty.
                    var referenceNumber = vm.ReferenceNumber?.Replace("\\", "\\\\").Replace("'", "\\'");
                    await vm.EvaluateJavascript($"SetPropertyNames('{ profileId }','{ referenceNumber }')");
                    wbView.RegisterAction(Redirect);
                    break;
                case WebNavigationResult.Timeout:
                    wbView.Source = new HtmlWebViewSource { Html = @"<html><body>
                      <h3>Connection Problem</h3>
                      <p>Please contact our support</p>
                      </body></html>" };
                    break;
                default:
                    break;
            }
        }

        private void Redirect(string id)
        {
            // Whichever thread calls Redirect, the view model's navigation to the given id runs on
            // the main thread.
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                await (BindingContext as DeliveryDetailViewModel).Navigate(id);
            });
        }
    }
}
