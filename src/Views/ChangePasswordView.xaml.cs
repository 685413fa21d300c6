/*
 * Loads the change-password web address into a web view and reacts to how each navigation ends. A
 * successful load passes the stored profile id to the page's script and registers Redirect as an
 * action the web view can call. A failed, cancelled or timed-out load replaces the page with a
 * static connection-problem message.
 */
using GenericMobileSample.ViewModels;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Generic.Common.Constants;
using GenericMobileSample.Constants;
namespace GenericMobileSample.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class ChangePasswordView : ContentPage
    {
        #region Constructor
        public ChangePasswordView()
        {
            InitializeComponent();
            // The handler is attached before the address is set, so the first load's result is
            // handled too.
            wbView.Navigated += WbView_Navigated;
            // RelativeOrAbsolute accepts the constant with or without a scheme.
            Uri uri = new Uri(Constants.AppMobileConstants.ChangePassword, UriKind.RelativeOrAbsolute);
            wbView.Uri = uri.ToString();
        }
        #endregion

            #region LOAD CHANGE PASSWORD PAGE
        private async void WbView_Navigated(object sender, WebNavigatedEventArgs e)
        {
            switch (e.Result)
            {
                case WebNavigationResult.Success:
                    // The binding context must be a ChangePasswordViewModel, or vm is null here.
                    var vm = BindingContext as ChangePasswordViewModel;
                    var user = Helpers.PreferenceExt.ProfileDetail().ProfileId;
                    // For example, profile id 42 runs SetPropertyNames('42') in the page.
                    await vm.EvaluateJavascript(string.Format(@"SetPropertyNames('{0}')", user));
                    wbView.RegisterAction(Redirect);



                    break;

                case WebNavigationResult.Failure:
                case WebNavigationResult.Cancel:
                case WebNavigationResult.Timeout:
                    // All three unsuccessful results show the same built-in page.
                    var htmlWebViewSource = new HtmlWebViewSource();
                    htmlWebViewSource.Html = @"<html><body>
                      <h3>Connection Problem</h3>
                      <p>Please contact our support</p>
                      </body></html>";
                    wbView.Source = htmlWebViewSource;
                    break;
            }
        }
        #endregion

        private void Redirect(string id)
        {
                        MainThread.BeginInvokeOnMainThread(async () =>
                        {
                           
                           


                        });
                       
                    
                }
    }
}
