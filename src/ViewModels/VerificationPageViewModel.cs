/*
 * Runs the registration code step. A 60-second countdown gates the resend button, and the entered
 * code is checked against the email from the registration request received at navigation. A resend
 * posts the same person's details again and restarts the countdown. InitializeAsync must run
 * before verify or resend, because both read registrationRequest. IsBusy stays raised for the
 * length of each verify and resend attempt.
 */
using GMobileLibrary.XamarinForms.Bases;
using GMobileLibrary.XamarinForms.Constants;
using Generic.Common.RequestResponse.Requests;
using GenericMobileSample.Helpers;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using System;
using GenericMobileSample.Constants;

namespace GenericMobileSample.ViewModels
{
    public class VerificationPageViewModel : ViewModelBase
    {
        /// <summary>
        /// Seconds passed in the current countdown. counterTimer_ is the countdown's length, and
        /// counterStart tells the timer callback whether to keep repeating.
        /// </summary>
        private int counter_;
        private const int counterTimer_ = 60;
        private bool counterStart = true;
        private RegistrationRequest registrationRequest;
        private string resendCodeText;
        private bool resendCodeEnabled;


        public VerificationPageViewModel()
        {
            RunTimer();
        }

        /// <summary>
        /// Turns resend off and resets the count to zero, then ticks once per second. After tick n
        /// the text shows 60 - n, so it counts 59, 58 and on down to 1. On tick 60 the text becomes
        /// "Resend code", resend is turned on, and the callback returns false, which stops
        /// Device.StartTimer from repeating.
        /// </summary>
        private void RunTimer()
        {
            ResendCodeEnabled = false;
            counter_ = 0;
            counterStart = true;
            Device.StartTimer(new TimeSpan(0, 0, 1), () =>
            {
                counter_++;

                var result = counterTimer_ - counter_;
                ResendCodeText = result.ToString();

                if (this.counter_ == counterTimer_)
                {
                    counterStart = false;
                    ResendCodeEnabled = true;
                    ResendCodeText = "Resend code";
                }
                return counterStart;
            });
        }

        public override string AppName { get; set; }

        public string VerificationCode { get; set; }

        public ICommand BackLoginCommand
        {
            get
            {
                return new Command(async () =>
                 {
                     await BackLoginCommandAsync();
                 });
            }
        }

        public async Task BackLoginCommandAsync()
        {
            await NavigationService.NavigateToAsync<LoginViewModel>(null, true);
        }

        public ICommand VerifyCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await VerifyCommandAsync();
                });
            }
        }

        /// <summary>
        /// A null or empty code is refused with a toast before any call, and IsBusy is cleared on
        /// that early return. Otherwise VerifyCode gets the code and the registration email. On
        /// true the success page is shown and then PreferenceExt.IsSuccess(true) is called; on
        /// false an error toast appears.
        /// </summary>
        public async Task VerifyCommandAsync()
        {
            IsBusy = true;
            if (String.IsNullOrEmpty(VerificationCode))
            {
                DialogService.ShowToast("Registration code cannot be blank!", CustomColors.ErrorColor);
                IsBusy = false;
                return;
            }

            if (await VerifyCode(VerificationCode, registrationRequest.Email))
            {
                await NavigationService.NavigateToAsync<VerificationSuccessfulViewModel>(null, true);
                PreferenceExt.IsSuccess(true);
            }
            else
            {
                DialogService.ShowToast("Invalid registration code!", CustomColors.ErrorColor);
            }
            IsBusy = false;
        }

        public ICommand ResendCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await ResendCommandAsync();
                });
            }
        }

        /// <summary>
        /// Builds a resend request from the stored registration's email, mobile number and names,
        /// then posts its serialized form through PostData. Only when IsSuccess is true does it
        /// restart the countdown and show a success toast. On failure no message appears and the
        /// resend button keeps its current state.
        /// </summary>
        public async Task ResendCommandAsync()
        {
            IsBusy = true;
            var request = new ResendVerificationRequest()
            {
                Email = this.registrationRequest.Email,
                MobileNumber = this.registrationRequest.MobileNumber,
                LastName = registrationRequest.LastName,
                FirstName = registrationRequest.FirstName
            };

            var response = await PostData(request.GetSerialize());
            if (response.IsSuccess)
            {
                RunTimer();
                DialogService.ShowToast("Registration code has been sent!", CustomColors.SuccessColor);
            }
            IsBusy = false;
        }

        /// <summary>
        /// The "as" cast leaves registrationRequest null when the navigation data is not a
        /// RegistrationRequest.
        /// </summary>
        public override Task InitializeAsync(object navigationData)
        {
            registrationRequest = navigationData as RegistrationRequest;
            return base.InitializeAsync(navigationData);
        }

        public string ResendCodeText
        {
            get { return resendCodeText; }
            set
            {
                resendCodeText = value;
                RaisePropertyChanged(() => ResendCodeText);
            }
        }

        public bool ResendCodeEnabled
        {
            get { return resendCodeEnabled; }
            set
            {
                resendCodeEnabled = value;
                RaisePropertyChanged(() => ResendCodeEnabled);
            }
        }
    }
}
