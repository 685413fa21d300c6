/*
 * Gives each view model the shared services, change notices named by a lambda, and typed calls to
 * the back end. Request objects serialize themselves with their class name and are posted as JSON,
 * while GET calls put escaped arguments into the query string. Replies come through
 * GenericRepository, so a non-success status faults the returned task. ProceedToNxt and
 * ProceedToNxt2 zero errCounter before their notice, so the EmptyValidationColorConverters bound
 * to them count failing entries afresh.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Generic.Common.Constants;
using Generic.Common.RequestResponse.Models;
using Generic.Common.RequestResponse.Requests;
using Generic.Common.RequestResponse.Responses;
using Generic.Common.Services;
using GMobileLibrary.XamarinForms.Services.Contracts;
using Xamarin.Essentials;

namespace GMobileLibrary.XamarinForms.Bases
{
    /// <summary>
    /// Base of every view model: change notice, busy and error state, the services, the server
    /// calls and the device calls. The constructor runs InitializeProperties, then
    /// AddValidationRules.
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        private bool isBusy;
        private bool hasError;
        private bool proceedToNxt;
        private bool proceedToNxt2;
        private Func<string, Task<string>> evaluateJavascript;

        /// <summary>
        /// How many entries the EmptyValidationColorConverters found wrong since ProceedToNxt or
        /// ProceedToNxt2 was last set.
        /// </summary>
        protected internal int errCounter;

        protected ViewModelBase()
        {
            // All three come from ViewModelLocator's static table, so every view model holds the
            // same instances.
            NavigationService = ViewModelLocator.Resolve<INavigationService>();
            DialogService = ViewModelLocator.Resolve<IDialogService>();
            GenericRepository = ViewModelLocator.Resolve<IGenericRepository>();
            // Overrides run after the derived class's field initializers but before its
            // constructor body, so they must not rely on anything that body sets.
            InitializeProperties();
            AddValidationRules();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected INavigationService NavigationService { get; }
        protected IDialogService DialogService { get; }
        protected IGenericRepository GenericRepository { get; }

        public abstract string AppName { get; set; }

        public bool IsBusy
        {
            get => isBusy;
            set
            {
                // There is no equality check, so each set raises both notices; DisabledControls
                // has no field and is announced only here.
                isBusy = value;
                RaisePropertyChanged(() => IsBusy);
                RaisePropertyChanged(() => DisabledControls);
            }
        }

        /// <summary>
        /// True while nothing is running, so controls bound to it are enabled.
        /// </summary>
        public bool DisabledControls => !IsBusy;

        public bool HasError
        {
            get => hasError;
            set
            {
                hasError = value;
                RaisePropertyChanged(() => HasError);
            }
        }

        /// <summary>
        /// Setting it starts a new count: the converters bound to it run again.
        /// </summary>
        public bool ProceedToNxt
        {
            get => proceedToNxt;
            set
            {
                proceedToNxt = value;
                // Zeroed before the notice so the converters, which run again on it, rebuild the
                // count. For example, set to true with three bound entries of variant 0, two of
                // them empty, it ends at 2.
                errCounter = 0;
                RaisePropertyChanged(() => ProceedToNxt);
            }
        }

        public bool ProceedToNxt2
        {
            get => proceedToNxt2;
            set
            {
                proceedToNxt2 = value;
                // Shares errCounter with ProceedToNxt, so setting either one drops the other's
                // count.
                errCounter = 0;
                RaisePropertyChanged(() => ProceedToNxt2);
            }
        }

        /// <summary>
        /// Runs a script in the page of the web view bound to it.
        /// </summary>
        public Func<string, Task<string>> EvaluateJavascript
        {
            get => evaluateJavascript;
            set
            {
                // HybridWebView's EvaluateJavascript binds OneWayToSource by default, so the
                // delegate its renderer sets lands here; until then it is null.
                evaluateJavascript = value;
                RaisePropertyChanged(() => EvaluateJavascript);
            }
        }

        /// <summary>
        /// NavigationService calls this after opening the page. The parameter is null from the
        /// parameterless overload and may be a PageTypes value.
        /// </summary>
        public virtual Task InitializeAsync(object navigationData) => Task.CompletedTask;

        public virtual void InitializeProperties() { }

        public virtual void AddValidationRules() { }

        public virtual bool AreFieldsValid() => true;

        protected void RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            // The body is cast to MemberExpression, so only a plain access such as () => IsBusy
            // works; other lambdas throw InvalidCastException.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(((MemberExpression)property.Body).Member.Name));
        }

        #region Server
        protected Task<AuthenticationResponse> Authenticate(AuthenticationRequest request) =>
            GenericRepository.PostAsync<AuthenticationResponse>(ApiConstants.Authenticate, request.GetSerialize());

        protected Task<BaseResponse> ValidateEmailAddress(ValidateEmailRequest request) =>
            GenericRepository.PostAsync<BaseResponse>(ApiConstants.ValidateEmailAddress, request.GetSerialize());

        protected Task<BaseResponse> ValidateRegistration(RegistrationRequest request) =>
            GenericRepository.PostAsync<BaseResponse>(ApiConstants.ValidateRegistration, request.GetSerialize());

        /// <summary>
        /// Posts a serialized request; the server tells its kind by the type it names.
        /// </summary>
        protected Task<BaseResponse> PostData(string data) => GenericRepository.PostAsync<BaseResponse>(ApiConstants.PostData, data);

        protected Task<ObservableCollection<AreaModel>> RetrieveAreas() =>
            GenericRepository.GetAsync<ObservableCollection<AreaModel>>(ApiConstants.RetrieveAreas);

        protected async Task<bool> VerifyCode(string code, string email)
        {
            var response = await GenericRepository.GetAsync<BaseResponse>($"{ApiConstants.VerifyCode}?code={Uri.EscapeDataString(code)}&email={Uri.EscapeDataString(email)}");
            return response.IsSuccess;
        }

        protected Task<TotalBalanceResponse> GetTotalBalance(TotalBalanceRequest request) =>
            GenericRepository.PostAsync<TotalBalanceResponse>(ApiConstants.GetTotalBalance, request.GetSerialize());

        protected Task<DeliveryDetailResponse> RetrieveDeliveryDetail(string reference) =>
            GenericRepository.GetAsync<DeliveryDetailResponse>($"{ApiConstants.RetrieveDeliveryDetail}?reference={Uri.EscapeDataString(reference)}");
        #endregion

        #region Device
        protected Task DialPhoneAsync(string number)
        {
            // PhoneDialer.Open runs synchronously, so its errors reach the caller at the call
            // itself, not through the task.
            PhoneDialer.Open(number);
            return Task.CompletedTask;
        }

        protected Task SendMessageAsync(string number) => Sms.ComposeAsync(new SmsMessage(string.Empty, number));

        /// <summary>
        /// The coordinates place the map; the address is only the name given to the spot.
        /// </summary>
        protected Task GotoMap(string address, double latitude, double longitude) =>
            Map.OpenAsync(latitude, longitude, new MapLaunchOptions { Name = address });
        #endregion
    }
}
