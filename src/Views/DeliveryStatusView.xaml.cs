/*
 * Drives a delivery status page from its web view's Navigated event. After a successful load, it
 * calls the page's SetPropertyNames script with the view model's reference number and passes
 * Redirect to the web view's RegisterAction. Failure, timeout or cancel replaces the content with
 * a static error page. Redirect hands ids from the page to the view model's DoAction.
 * BindingContext must already be a DeliveryStatusViewModel.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GenericMobileSample.Views {
    
    
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeliveryStatusView : ContentPage {
        
        public DeliveryStatusView() {
            this.InitializeComponent();
            wbView.Navigated += WbView_Navigated;
        }
        
        private void WbView_Navigated(object sender, WebNavigatedEventArgs e)
        {
            // The handler body runs on the UI thread, as the web view it touches needs.
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                switch (e.Result)
                {
                    case WebNavigationResult.Success:
                        var viewmodel = this.BindingContext as ViewModels.DeliveryStatusViewModel;
                        // The reference number is quoted as a script string literal, so ABC123
                        // produces SetPropertyNames('ABC123').
                        await viewmodel.EvaluateJavascript("SetPropertyNames('" + viewmodel.ReferenceNumber + "')");
                        wbView.RegisterAction(Redirect);
                        break;
                    case WebNavigationResult.Failure:
                    case WebNavigationResult.Timeout:
                    case WebNavigationResult.Cancel:
                        // The three unsuccessful results share this inline HTML page.
                        wbView.Source = new HtmlWebViewSource()
                        {
                            Html = 
                    @"<html><body>
                      <h3>Connection Problem</h3>
                      <p>Please contact our support</p>
                      </body></html>"
                        };
                        break;
                    default:
                        break;
                }
            });
        }
        
        private void Redirect(string id)
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                // DoAction runs on the main thread, whichever thread the web view calls back on.
                await (this.BindingContext as ViewModels.DeliveryStatusViewModel).DoAction(id);
            });
        }
    }
}
