/*
 * Signs a rider in with email and password. Both fields are created in InitializeProperties and
 * given rules in AddValidationRules. LoginCommandAsync validates them, authenticates against the
 * server, stores the response as the profile and moves to the tabbed main page. The other two
 * commands open the password reset and registration pages.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Generic.Common.RequestResponse.Requests;
using GenericMobileSample.Constants;
using GenericMobileSample.Helpers;
using GMobileLibrary.XamarinForms.Bases;
using GMobileLibrary.XamarinForms.Constants;
using GMobileLibrary.XamarinForms.Validators;
using GMobileLibrary.XamarinForms.Validators.Rules;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace GenericMobileSample.ViewModels
{
    public class LoginViewModel : ViewModelBase
    {
        #region privates

        private ValidatableObject<string> password;
        private ValidatableObject<string> email;
        #endregion
        #region properties

        public ValidatableObject<string> Password
        {
            get => password;
            set
            {
                password = value;
                RaisePropertyChanged(() => Password);
            }
        }
        public ValidatableObject<string> Email
        {
            get => email;
            set
            {
                email = value;
                RaisePropertyChanged(() => this.Email);
            }
        }
        public string LoginIcon => "LoginIcon";
        /// <summary>
        /// Names of the image resources and the heading text that the login page binds to.
        /// </summary>
        public string BackgrounImage => "PageBackground";
        public string LoginLabel => "RIDER LOGIN";


        public string CurentVersion { get; set; }
        /// <summary>
        /// The only AppName in these view models that is given an initial value.
        /// </summary>
        public override string AppName { get; set; } = "Swift Parcel";
        #endregion
        #region constructor
        public LoginViewModel()
        {
            // VersionTracking.CurrentVersion is the installed app version from Xamarin.Essentials,
            // prefixed here for display.
            CurentVersion = "Version " + VersionTracking.CurrentVersion;
        }
        #endregion

        #region methods
        public override bool AreFieldsValid()
        {
            // Each field is validated into its own variable before the results are combined. A
            // direct && would skip validating the password whenever the email check fails.
            var isEmailValid = this.Email.Validate();
            var isPasswordValid = this.Password.Validate();
            return isEmailValid && isPasswordValid;
        }
        public override void InitializeProperties()
        {
            this.Password = new ValidatableObject<string>();
            this.Email = new ValidatableObject<string>();
        }
        public override void AddValidationRules()
        {


            // The password only has to be non-empty. The email gets two rules in order: the empty
            // check, then the format check.
            this.Password.Validations.Add(new IsNotNullOrEmptyRule<string>
            {
                ValidationMessage = "* Password Required"
            });

            this.Email.Validations.Add(new IsNotNullOrEmptyRule<string>
            {
                ValidationMessage = "* Email Required"
            });

            this.Email.Validations.Add(new IsValidEmailRule<string>
            {
                ValidationMessage = "* Invalid Email"

            });
        }
        public ICommand LoginCommand => new Command(async () =>
        {
            await LoginCommandAsync();
        });

        public async Task LoginCommandAsync()
        {
            try
            {
                IsBusy = true;
                if (AreFieldsValid())
                {
                    ProceedToNxt = true;
                    if (errCounter == 0)
                    {
                        // IsMember 0 is sent with the credentials. The result carries the success
                        // flag, the error message and the profile data saved on success.
                        var result = await Authenticate(new AuthenticationRequest
                        {
                            Email = Email.Value,
                            Password = Password.Value,
                            IsMember = 0
                        });
                        if (result.IsSuccess)
                        {
                            // HomeViewModel reads the saved profile back through
                            // PreferenceExt.ProfileDetail() in its constructor, so the profile has
                            // to be stored before later pages are built.
                            PreferenceExt.ProfileDetail(result);
                            await NavigationService.NavigateToAsync<TabbedPageViewModel>();
                        }
                        else
                        {
                            DialogService.ShowToast(result.ErrorMessage, CustomColors.ErrorColor);
                        }    
                    }
                    else
                    {
                        HasError = true;
                    }
                }
            }
            catch (Exception e)
            {
                // An exception from validation, the server call or navigation ends the flow and
                // shows its message in a toast. IsBusy is also cleared after the try block.
                IsBusy = false;
                DialogService.ShowToast(e.Message, CustomColors.ErrorColor);
            }
            IsBusy = false;
        }

        public ICommand ResetPasswordCommand => new Command(async () =>
        {
            await ResetPasswordCommandAsync();
        });
        public async Task ResetPasswordCommandAsync()
        {
            // IsBusy brackets the navigation and is cleared once NavigateToAsync completes;
            // RegisterCommandAsync follows the same pattern.
            IsBusy = true;
            await NavigationService.NavigateToAsync<ForgotPasswordViewModel>();
            IsBusy = false;
        }
        public ICommand RegisterCommand => new Command(async () =>
        {
            await RegisterCommandAsync();
        });
        public async Task RegisterCommandAsync()
        {
            IsBusy = true;
            await NavigationService.NavigateToAsync<RegistrationViewModel>();
            IsBusy = false;
        }
        #endregion

    }
}
