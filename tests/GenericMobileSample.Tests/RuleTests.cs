/*
 * Checks the rules and branches the jobs depend on, using the same shared AppFixture. One test
 * works on a validatable field directly. The others drive the app with text commands, and some
 * reach into the live page or view model through Application.Current and OnMainThread. Changes to
 * the environment are undone in a finally block, because later tests in the "app" collection start
 * from the same state.
 */
using System.Linq;
using Generic.Common.RequestResponse.Requests;
using GenericMobileSample.Helpers;
using GMobileLibrary.XamarinForms.Bases;
using GMobileLibrary.XamarinForms.Constants;
using GMobileLibrary.XamarinForms.Enums;
using GMobileLibrary.XamarinForms.Services.Contracts;
using GMobileLibrary.XamarinForms.Validators;
using GMobileLibrary.XamarinForms.Validators.Rules;
using Syncfusion.XForms.TextInputLayout;
using Xamarin.Forms;
using Xunit;

namespace GenericMobileSample.Tests
{
    /// <summary>
    /// The rules and branches the jobs rest on.
    /// </summary>
    [Collection("app")]
    public class RuleTests
    {
        /// <summary>
        /// Shared with JobTests through the "app" collection, so these tests also see saved
        /// preferences and store state.
        /// </summary>
        private readonly AppFixture app;

        public RuleTests(AppFixture app)
        {
            this.app = app;
        }

        /// <summary>
        /// null breaks the required rule; "rider@haulage" passes that rule but breaks the email
        /// rule; a full address breaks neither, so the first error is null.
        /// </summary>
        [Theory]
        [InlineData(null, false, "* Email Required")]
        [InlineData("rider@haulage", false, "* Invalid Email")]
        [InlineData("rider@haulage.example", true, null)]
        public void EmailFieldKeepsTheMessageOfEachBrokenRule(string value, bool valid, string firstError)
        {
            var email = new ValidatableObject<string> { Value = value };
            email.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "* Email Required" });
            email.Validations.Add(new IsValidEmailRule<string> { ValidationMessage = "* Invalid Email" });

            // Validate both returns the result and sets IsValid, and Errors keeps the broken
            // rules' messages in the order they were added.
            Assert.Equal(valid, email.Validate());
            Assert.Equal(valid, email.IsValid);
            Assert.Equal(firstError, email.Errors.FirstOrDefault());
        }

        [Fact]
        public void ProceedToNxtRecountsTheEntriesThatAreEmptyOrNoEmail()
        {
            app.Start();
            app.Do("tap Skip");
            // After Skip the login page is the current page of the root navigation page.
            var login = (ContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage;
            var viewModel = (ViewModelBase)login.BindingContext;
            // The entry's parent layout is what carries the error color.
            var emailLayout = login.FindByName<Entry>("txtEmail").Parent as SfTextInputLayout;

            app.Do("type txtEmail rider@haulage");
            // Setting ProceedToNxt on the main thread recounts errors: a bad email and an empty
            // password give 2.
            app.OnMainThread(() => viewModel.ProceedToNxt = true);
            Assert.Equal(2, viewModel.errCounter);
            Assert.Equal(CustomColors.ErrorColor, emailLayout.ErrorColor);

            app.Do("type txtEmail rider@haulage.example");
            app.Do("type txtPassword x");
            app.OnMainThread(() => viewModel.ProceedToNxt = true);
            // With both fields valid the count drops to 0 and the layout goes back to the default
            // color.
            Assert.Equal(0, viewModel.errCounter);
            Assert.Equal(Color.Default, emailLayout.ErrorColor);
        }

        [Fact]
        public void OfflineStartShowsNoConnection()
        {
            // The test relies on this variable to make the start see no connection; it is cleared
            // in finally so later starts are online.
            System.Environment.SetEnvironmentVariable("ESSENTIALS_OFFLINE", "1");
            try
            {
                Assert.Contains("label: No Internet Connection!", app.Start());
            }
            finally
            {
                System.Environment.SetEnvironmentVariable("ESSENTIALS_OFFLINE", null);
            }
        }

        [Fact]
        public void StatusDialsWhenATextHoldsBothMarkersAndUnknownIdsDoNothing()
        {
            app.SignIn();
            // An unknown service id leaves the app on Home and shows no error.
            var home = app.Do("web wbView2 no_such_service");
            Assert.Contains("--- HomeView ---", home);
            Assert.DoesNotContain("error:", home);
            app.Do("web wbView2 rider_merchant");
            app.Do("web wbView D-1001");
            // A text holding both "|m" and "|c" dials and does not text.
            var both = app.Do("web wbView 5551234|m|c");
            Assert.Contains("dialer: 5551234", both);
            Assert.DoesNotContain("sms:", both);
            // An unknown action leaves the status popup open.
            Assert.Contains("--- DeliveryStatusView (popup) ---", app.Do("web wbView no_such_action"));
        }

        [Fact]
        public void AnUnverifiedDraftRefillsTheFormAndAVerifiedOneDoesNot()
        {
            app.Start();
            // Saves an unverified draft before the register form opens, so the form fills itself
            // from it.
            PreferenceExt.RegistrationDetail(new RegistrationRequest
            {
                LastName = "reyes", FirstName = "ana", Email = "draft@haulage.example", MobileNumber = "+10000000998", Address = "1 Elm Road", Password = "secret1", AreaId = 2,
                LicenseNumber = "L-9", SelfieImage = "data:image/png;base64,iVBORw0KGgo="
            });
            app.Do("tap Skip");
            var form = app.Do("tap REGISTER");
            Assert.Contains("entry txtEmail: draft@haulage.example", form);
            // The confirm field is filled from the draft and shown masked; the picker shows the
            // area with id 2.
            Assert.Contains("entry txtConfirmPassword: *******", form);
            Assert.Contains("picker pickArea: South District of", form);
            // Step two is also refilled, with the draft's license and selfie.
            Assert.Contains("entry txtLicense: L-9", app.Do("check chkTerms") + app.Do("tap Next"));
            Assert.Contains("tap: imgSelfie [photo]", app.Do("show"));

            // Marking the draft as verified makes the next register form start empty.
            PreferenceExt.IsSuccess(true);
            app.Start(fresh: false);
            app.Do("tap Skip");
            Assert.Contains("entry txtEmail: \n", app.Do("tap REGISTER"));
        }

        [Fact]
        public void PasswordsMatchWhenOnlyOuterSpacesDiffer()
        {
            app.Start();
            app.Do("tap Skip");
            app.Do("tap REGISTER");
            app.FillStepOne("match@haulage.example", "secret2");
            app.Do("check chkTerms");
            Assert.Contains("toast: Password mismatch!", app.Do("tap Next"));
            // The confirmation is typed with spaces around it and still matches, so the check
            // ignores outer spaces.
            app.Do("type txtConfirmPassword  secret1 ");
            Assert.Contains("button: Register", app.Do("tap Next"));
        }

        [Fact]
        public void HomePushesOnTheHomeTabWhileAnotherTabIsShown()
        {
            app.SignIn();
            app.Do("tab Profile");
            var navigation = ViewModelLocator.Resolve<INavigationService>();
            // Navigating with PageTypes.Home while Profile is shown keeps Profile on screen and
            // pushes the status page onto the Home tab, where it shows after switching.
            Assert.Contains("--- ProfileView ---", app.OnMainThread(() => navigation.NavigateToAsync<ViewModels.DeliveryStatusViewModel>("D-1002", true, PageTypes.Home)));
            Assert.Contains("--- DeliveryStatusView ---", app.Do("tab Home"));
        }
    }
}
