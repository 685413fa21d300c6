/*
 * Sends a password reset for one validated email address. The email field is created in
 * InitializeProperties and gets its rules in AddValidationRules. ResetPasswordCommandAsync then
 * checks those rules and asks the server to validate the address. Only if that succeeds does it
 * post the reset request, then it shows a toast with the outcome.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Generic.Common.RequestResponse.Requests;
using GMobileLibrary.XamarinForms.Bases;
using GMobileLibrary.XamarinForms.Constants;
using GMobileLibrary.XamarinForms.Validators;
using GMobileLibrary.XamarinForms.Validators.Rules;
using Xamarin.Forms;

namespace GenericMobileSample.ViewModels
{
    public class ForgotPasswordViewModel : ViewModelBase
    {
        #region privates

        private ValidatableObject<string> email;
        #endregion

        #region constructor
        public ForgotPasswordViewModel()
        {
        }
        #endregion

        #region validation
        public override bool AreFieldsValid()
        {
            return Email.Validate();
        }
        public override void InitializeProperties()
        {
            Email = new ValidatableObject<string>();
        }
        /// <summary>
        /// Email is assigned only in InitializeProperties, so that method has to run first or this
        /// dereference throws. The rules are added in order: the empty check first, then the email
        /// format check.
        /// </summary>
        public override void AddValidationRules()
        {

            Email.Validations.Add(new IsNotNullOrEmptyRule<string>
            {
                ValidationMessage = "* Email Required"
            });

            Email.Validations.Add(new IsValidEmailRule<string>
            {
                ValidationMessage = "* Invalid Email"

            });
        }
        #endregion

        #region properties

        public override string AppName { get; set; }

        public ICommand ResetPasswordCommand => new Command(async () =>
        {
            await ResetPasswordCommandAsync();
        }); 
        public ValidatableObject<string> Email
        {
            get => email;
            set
            {
                email = value;
                RaisePropertyChanged(() => Email);
            }
        }
        #endregion

        #region methods
        /// <summary>
        /// IsBusy is set for the whole flow and cleared after the try block. That line also runs
        /// after the catch, because the catch does not rethrow. When the fields are invalid, no
        /// server call is made.
        /// </summary>
        public async Task ResetPasswordCommandAsync()
        {
            try
            {
                IsBusy = true;
                if (AreFieldsValid())
                {
                    ProceedToNxt = true;
                    if (errCounter == 0)
                    {
                        var request = new ForgotPasswordRequest();
                        request.Email = Email.Value;

                        // The address is checked remotely with IsMemberMode 0 before the reset
                        // request is posted. A failure here shows its error message and skips the
                        // post.
                        var validateResult = await ValidateEmailAddress(new ValidateEmailRequest
                        {
                            IsMemberMode = 0,
                            Email = Email.Value
                        });
                        if (validateResult.IsSuccess)
                        {
                            // The request is sent as the string returned by GetSerialize, and it
                            // holds only the email.
                            var postResult = await PostData(request.GetSerialize());

                            if (postResult.IsSuccess)
                            {
                                DialogService.ShowToast("Temporary password has been sent!", CustomColors.SuccessColor);
                            }
                            else
                            {
                                DialogService.ShowToast(postResult.ErrorMessage, CustomColors.ErrorColor);
                            }
                        }
                        else
                        {
                            DialogService.ShowToast(validateResult.ErrorMessage, CustomColors.ErrorColor);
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
                IsBusy = false;
                DialogService.ShowToast(e.Message, CustomColors.ErrorColor);
            }
            IsBusy = false;
        }
        #endregion
    }
}
