/*
 * Drives the app end to end as a user would, one test per job, through the shared AppFixture. Each
 * test starts the app, sends text commands with Do and checks substrings of the screen text that
 * comes back. Tests in the "app" collection share the fixture's store, mail outbox, preferences
 * and server. So a test that changes the store, the environment or the server puts it back in a
 * finally block. Start(fresh: false) is used where a test relies on what an earlier step saved,
 * such as a login.
 */
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Generic.Common.RequestResponse.Requests;
using GenericMobileSample.Helpers;
using HaulageServer;
using Xamarin.Forms;
using Xunit;

namespace GenericMobileSample.Tests
{
    /// <summary>
    /// One test a job, run from the start as a user would.
    /// </summary>
    [Collection("app")]
    public class JobTests
    {
        /// <summary>
        /// One fixture for the whole "app" collection; xUnit runs the collection's tests one at a
        /// time, so state left by one test is what the next one sees.
        /// </summary>
        private readonly AppFixture app;

        public JobTests(AppFixture app)
        {
            this.app = app;
        }

        [Fact]
        public void Job01_StartShowsTheSplashWhoseSkipOpensLoginAsTheRoot()
        {
            // Start returns the first screen's text; tapping Skip makes Login the root, so back
            // has nothing to pop.
            Assert.Contains("--- SplashMainView ---", app.Start());
            Assert.Contains("--- LoginView ---", app.Do("tap Skip"));
            Assert.Contains("nothing to go back to", app.Do("back"));
        }

        [Fact]
        public void Job02_UpdateNowOpensTheStoreListing()
        {
            // Kept so the finally block can restore it and later starts do not land on the update
            // page.
            var latest = app.Store.LatestVersion;
            // A version well above the app's own makes the start show the update page instead of
            // the splash.
            app.Store.LatestVersion = "99.0.0";
            try
            {
                Assert.Contains("--- UpdatePageView ---", app.Start());
                // Update Now hands the store listing to the launcher rather than pushing a page
                // inside the app.
                Assert.Contains("launcher: https://play.google.com/store/apps/details?id=com.example.mobileapp", app.Do("tap Update Now"));
            }
            finally
            {
                app.Store.LatestVersion = latest;
            }
        }

        [Fact]
        public void Job03_LoginChecksFieldsAndPasswordThenOpensTheTabsAgainAtTheNextStart()
        {
            app.Start();
            app.Do("tap Skip");
            // Tapping Login with both fields empty shows both required labels at once, not just
            // the first.
            var empty = app.Do("tap Login");
            Assert.Contains("label: * Email Required", empty);
            Assert.Contains("label: * Password Required", empty);
            app.Do($"type txtEmail {AppFixture.RiderEmail}");
            app.Do("type txtPassword wrong");
            // A known email with a wrong password gets a toast and stays on the login screen.
            Assert.Contains("toast: Invalid email or password.", app.Do("tap Login"));

            app.Do($"type txtPassword {AppFixture.RiderPassword}");
            Assert.Contains("--- HomeView ---", app.Do("tap Login"));
            // The logged-in profile is kept in preferences; 101 is the id the later tests expect
            // in page scripts.
            Assert.Equal(101, PreferenceExt.ProfileDetail().ProfileId);
            // Starting without a fresh state keeps the saved profile, so the app opens on the tabs
            // with Home selected.
            Assert.Contains("tabs: [Home] Booking Profile Info", app.Start(fresh: false));
        }

        [Fact]
        public void Job04_ForgotPasswordMailsATemporaryPasswordToAKnownEmail()
        {
            app.Start();
            app.Do("tap Skip");
            app.Do("tap Forgot your password?");
            // The outputs of type and tap are joined so the label is found whichever command shows
            // it.
            Assert.Contains("label: * Invalid Email", app.Do("type txtEmail nobody") + app.Do("tap Submit"));
            app.Do("type txtEmail nobody@haulage.example");
            // A well-formed address with no account behind it is refused by the server, not by the
            // field rules.
            Assert.Contains("toast: No account uses this email address.", app.Do("tap Submit"));
            app.Do("type txtEmail second.rider@haulage.example");
            Assert.Contains("toast: Temporary password has been sent!", app.Do("tap Submit"));
            // Outbox holds every mail the store sends; Last is the newest one.
            Assert.StartsWith("your temporary password is ", app.Store.Outbox.Last().Text);
            Assert.Equal("second.rider@haulage.example", app.Store.Outbox.Last().To);
        }

        [Fact]
        public void Job05_SignUpChecksStepOneTakesPhotosAndRegisters()
        {
            app.Start();
            app.Do("tap Skip");
            app.Do("tap REGISTER");
            // The terms link loads its page in a web view; going back returns to step one, whose
            // area picker has nothing selected yet.
            Assert.Contains("web wbView: http://app.haulage.example/TermsAndCondition \"Terms and Conditions\" loaded", app.Do("tap Terms and Conditions"));
            Assert.Contains("picker pickArea:  of [North District, South District, Harbour]", app.Do("back"));
            app.FillStepOne(AppFixture.RiderEmail);
            Assert.Contains("toast: You must agree to Terms and Conditions!", app.Do("tap Next"));
            app.Do("check chkTerms");
            // A taken email is caught at Next, before step two opens.
            Assert.Contains("toast: This email address is already registered.", app.Do("tap Next"));
            app.Do("type txtEmail job5@haulage.example");
            Assert.Contains("button: Register", app.Do("tap Next"));

            // Tapping the selfie offers an action sheet; HavePhoto makes the next pick return a
            // photo.
            Assert.Contains("action sheet Choose photo: Take Photo | From Gallery | Cancel", app.Do("tap imgSelfie"));
            app.HavePhoto();
            Assert.Contains("tap: imgSelfie [photo]", app.Do("choose Take Photo"));
            Assert.Contains("label: * License is required", app.Do("tap Register"));
            app.Do("type txtLicense L-123");
            app.Do("type txtVehicleType Motorcycle");
            app.Do("type txtPlateNumber ABC 123");
            // Another rider signs up with the same email meanwhile.
            app.Store.Post(new RegistrationRequest { Email = "job5@haulage.example", AreaId = 1 }.GetSerialize());
            app.Store.Verify(app.LastCodeFor("job5@haulage.example"), "job5@haulage.example");
            var refused = app.Do("tap Register");
            Assert.Contains("toast: This email address is already registered.", refused);
            Assert.Contains("--- RegistrationView ---", refused);
            // A refused registration saves no draft.
            Assert.Null(PreferenceExt.RegistrationDetail().Email);
            // Back to step one to change the email; the license typed earlier is still in the
            // draft checked below.
            app.Do("tap Back");
            app.Do("type txtEmail job5b@haulage.example");
            app.Do("tap Next");
            Assert.Contains("--- VerificationPageView ---", app.Do("tap Register"));
            Assert.Equal("L-123", PreferenceExt.RegistrationDetail().LicenseNumber);
            // The saved draft keeps the license but not the password.
            Assert.Null(PreferenceExt.RegistrationDetail().Password);
            // The sign-up code is four capitals or digits; the filter picks this address's mail
            // out of the others.
            Assert.Matches("^your sign-up code is [A-Z0-9]{4}$", app.Store.Outbox.Last(mail => mail.To == "job5b@haulage.example").Text);
        }

        [Fact]
        public void Job06_VerificationTakesTheMailedCodeAndResendsAfterTheCountdown()
        {
            // SignUp leaves the app on the verification page for this email.
            app.SignUp("job6@haulage.example");
            Assert.Contains("toast: Registration code cannot be blank!", app.Do("tap Verify Account"));
            // A single digit in the first box is not the mailed code.
            app.Do("type txtCode1 0");
            Assert.Contains("toast: Invalid registration code!", app.Do("tap Verify Account"));
            var first = app.LastCodeFor("job6@haulage.example");
            var mails = app.Store.Outbox.Count;
            app.Do("tap Resend code");
            // Resend during the countdown sends no mail, so the outbox count stays the same.
            Assert.Equal(mails, app.Store.Outbox.Count);

            // Waiting 60 seconds ends the countdown and the resend text becomes tappable again.
            Assert.Contains("label: Didn't receive code? Resend code [tap: Resend code]\n", app.Do("wait 60"));
            Assert.Contains("toast: Registration code has been sent!", app.Do("tap Resend code"));
            var code = app.LastCodeFor("job6@haulage.example");
            // Each resend issues a new code, so the first one must not be reused.
            Assert.NotEqual(first, code);
            for (var i = 0; i < 4; i++)
            {
                // The four code boxes, txtCode1 to txtCode4, take one character of the code each.
                app.Do($"type txtCode{i + 1} {code[i]}");
            }
            Assert.Contains("--- VerificationSuccessfulView ---", app.Do("tap Verify Account"));
            Assert.Contains("--- LoginView ---", app.Do("tap BACK TO LOGIN"));
            app.Do("type txtEmail job6@haulage.example");
            app.Do("type txtPassword secret1");
            // The password and name given at sign-up now log in and show on Home.
            Assert.Contains("label: Ana Reyes", app.Do("tap Login"));
        }

        [Fact]
        public void Job07_EachTabsPageGetsTheProfileId()
        {
            var home = app.SignIn();
            // Both home web views offer these message ids and get the profile id through
            // SetPropertyNames.
            Assert.Contains("offers: reffer_a_store, delivery_list, change_password, food_drinks, bagsak_presyo, rider_merchant, new_delivery, live_booking\n  scripts: SetPropertyNames('101')\n", home);
            Assert.Contains("offers: UpdateBalance\n  scripts: SetPropertyNames('101')\n", home);
            foreach (var tab in new[] { "Booking", "Profile", "Info" })
            {
                Assert.Contains("scripts: SetPropertyNames('101')", app.Do("tab " + tab));
            }
        }

        [Fact]
        public void Job08_HomeShowsTheBalanceAndOpensEachService()
        {
            var home = app.SignIn();
            Assert.Contains("label: Juan Dela Cruz", home);
            Assert.Contains("label: 1250.50", home);
            // The balance is changed in the store; the UpdateBalance message makes Home read it
            // again and show it with two decimals.
            app.Store.Accounts.Single(account => account.ProfileId == 101).Balance = 1300m;
            try
            {
                Assert.Contains("label: 1300.00", app.Do("web wbView UpdateBalance"));
            }
            finally
            {
                // Restored so other tests still see 1250.50.
                app.Store.Accounts.Single(account => account.ProfileId == 101).Balance = 1250.50m;
            }

            // Each service id sent from the second web view, paired with the screen or title it
            // opens.
            var screens = new[]
            {
                ("reffer_a_store", "--- RefferAStoreView ---"), ("delivery_list", "--- DeliveryListView ---"),
                ("change_password", "--- ChangePasswordView ---"), ("food_drinks", "label: Food And Drinks"),
                ("bagsak_presyo", "label: Bagsak Presyo"), ("rider_merchant", "label: My Merchant"),
                ("new_delivery", "label: Request Delivery"), ("live_booking", "--- LiveBookingView ---")
            };
            foreach (var (id, screen) in screens)
            {
                Assert.Contains(screen, app.Do("web wbView2 " + id));
                // Back to Home before the next id.
                app.Do("back");
            }

            // Without a photo the profile image shows the user icon; after HavePhoto the same tap
            // shows the photo.
            Assert.Contains("tap: ProfileImage [usericon]", app.Do("tap ProfileImage"));
            app.HavePhoto();
            Assert.Contains("tap: ProfileImage [photo]", app.Do("tap ProfileImage"));
        }

        [Fact]
        public void Job09_BookingOpensDeliveriesAndTheirContactsAndAnnouncesNewOnes()
        {
            app.SignIn();
            app.Do("tab Booking");
            var spoken = app.Do("web wbView NewDeliveryFound!");
            // One NewDeliveryFound message is spoken ten times; the output is split into lines to
            // count them.
            Assert.Equal(10, spoken.Split('\n').Count(line => line == "speech: New Delivery Found!"));
            // Opening a delivery passes the profile id and then the delivery id.
            Assert.Contains("scripts: SetPropertyNames('101','D-1003')", app.Do("web wbView D-1003"));
            app.Do("back");

            // The delivery list is opened with '0' in place of a delivery id.
            Assert.Contains("scripts: SetPropertyNames('101','0')", app.Do("tap list_deliver"));
            app.Do("web wbView D-1001");
            // The from actions reach the sender of D-1001 and the to actions its receiver: dialer,
            // SMS and map with coordinates.
            Assert.Contains("dialer: +10000001001", app.Do("web wbView call_from"));
            Assert.Contains("sms: +10000001001", app.Do("web wbView text_from"));
            Assert.Contains("map: 10 Baker Street (14.5995, 120.9842)", app.Do("web wbView navigate_from"));
            Assert.Contains("dialer: +10000002001", app.Do("web wbView call_to"));
            Assert.Contains("sms: +10000002001", app.Do("web wbView text_to"));
            Assert.Contains("map: 22 Palm Avenue (14.6091, 121.0223)", app.Do("web wbView navigate_to"));
        }

        [Fact]
        public void Job10_StoresAndMerchantPagesOpenTheDeliveryStatus()
        {
            app.SignIn();
            app.Do("web wbView2 bagsak_presyo");
            // A store page gets the store id first, then the profile id and two zeros.
            Assert.Contains("scripts: SetPropertyNames('3', '101','0','0')", app.Do("web wbView 3"));
            var status = app.Do("web wbView D-1003");
            Assert.Contains("--- DeliveryStatusView ---", status);
            Assert.Contains("scripts: SetPropertyNames('D-1003')", status);
            // A "|c" suffix dials the number and "|m" texts it.
            Assert.Contains("dialer: +10000001003", app.Do("web wbView +10000001003|c"));
            Assert.Contains("sms: +10000001003", app.Do("web wbView +10000001003|m"));
            // Cancelling a status opened from a store page returns to that store's detail page.
            Assert.Contains("--- StorePageDetailView ---", app.Do("web wbView cancelled"));

            // Restarting without clearing is the way back to Home for the merchant case.
            app.Start(fresh: false);
            app.Do("web wbView2 rider_merchant");
            // From the merchant page the status opens as a popup, and cancel returns to
            // GenericView.
            Assert.Contains("--- DeliveryStatusView (popup) ---", app.Do("web wbView D-1001"));
            Assert.Contains("--- GenericView ---", app.Do("web wbView cancelled"));
        }

        [Fact]
        public void Job11_ProfileOpensChangePasswordAndLogsOut()
        {
            app.SignIn();
            Assert.Contains("offers: ChangePassword", app.Do("tab Profile"));
            var changePassword = app.Do("web wbView ChangePassword");
            Assert.Contains("--- ChangePasswordView ---", changePassword);
            Assert.Contains("scripts: SetPropertyNames('101')", changePassword);
            app.Do("back");
            app.Do("tab Home");
            Assert.Contains("scripts: SetPropertyNames('101')", app.Do("web wbView2 reffer_a_store"));
            app.Do("back");
            app.Do("tab Profile");

            Assert.Contains("--- LoginView ---", app.Do("tap power_off"));
            // Logging out clears the saved profile id and makes Login the root again.
            Assert.Equal(0, PreferenceExt.ProfileDetail().ProfileId);
            Assert.Contains("nothing to go back to", app.Do("back"));
        }

        [Fact]
        public async Task Job12_LiveBookingAddsARowForEachHubMessage()
        {
            app.SignIn();
            app.Do("web wbView2 live_booking");
            // DoUntil repeats "wait 5" until the output matches, so the test goes on only once the
            // live page shows a label of ten or more such characters.
            Assert.Matches("label: [A-Za-z0-9_-]{10,}\n", app.DoUntil("wait 5", "label: [A-Za-z0-9_-]{10,}\n"));

            var request = new { Sender = new Party { Name = "Tea Shop", Mobile = "+10000001111", Address = "7 Leaf Street" }, Receiver = new Party { Name = "Dan", Address = "9 Oak Street" } };
            (await new HttpClient().PostAsJsonAsync("http://app.haulage.example/api/RequestDelivery", request)).EnsureSuccessStatusCode();
            Assert.Contains("  row: NEW! | Sample Sender", app.DoUntil("show", "row:"));
            // Pulling the list to refresh clears the rows already shown.
            Assert.DoesNotContain("row:", app.Do("pull listView"));

            // The live booking view model is reached through the current tab's navigation page.
            var live = ((NavigationPage)((TabbedPage)Application.Current.MainPage).CurrentPage).CurrentPage.BindingContext;
            // Disconnect runs on the main thread; no "Reconnecting" text after the wait means this
            // disconnect is not retried.
            app.OnMainThread(((ViewModels.LiveBookingViewModel)live).Disconnect);
            Assert.DoesNotContain("Reconnecting", app.Do("wait 5"));
        }

        [Fact]
        public void Job13_APageThatCannotLoadShowsConnectionProblem()
        {
            // Screen text of a web view whose page failed to load.
            const string problem = "web wbView: (html) \"Connection Problem\" loaded";
            app.SignIn();
            app.Do("web wbView2 rider_merchant");
            // Restarted in finally so later tests can reach the server.
            app.StopServer();
            try
            {
                Assert.Contains(problem, app.Do("web wbView D-1001"));
                app.Do("back");
                app.Do("back");
                Assert.Contains(problem, app.Do("web wbView2 rider_merchant"));
                app.Do("back");
                app.Do("tab Booking");
                Assert.Contains(problem, app.Do("tap list_deliver"));
                Assert.Contains(problem, app.Do("tab Profile"));
                // A restart while the server is down shows the problem in both home web views.
                var home = app.Start(fresh: false);
                Assert.Contains(problem, home);
                Assert.Contains("web wbView2: (html) \"Connection Problem\" loaded", home);
            }
            finally
            {
                app.StartServer();
            }
        }
    }
}
