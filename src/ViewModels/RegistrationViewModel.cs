/*
 * Drives a two-step registration form. Page one holds names, contact details, address, area,
 * password and the terms checkbox. NextCommandAsync moves to page two only after AreFieldsValid, a
 * password match and a server-side ValidateRegistration call all pass. Page two holds license,
 * vehicle, plate and three photos; AreFieldsValid2 checks them before RegisterCommandAsync posts
 * everything. InitializeProperties must run before anything touches the ValidatableObject fields,
 * and it then restores a locally saved draft and starts loading areas. The area picker's
 * SelectedItem and the AreaId field are kept in step, and RegistrationRequest_ builds a fresh
 * request from the current values each time it is read.
 */
using Acr.UserDialogs;
using Generic.Common.Constants;
using Generic.Common.RequestResponse.Models;
using Generic.Common.RequestResponse.Requests;
using GenericMobileSample.Helpers;
using GMobileLibrary.XamarinForms.Bases;
using GMobileLibrary.XamarinForms.Constants;
using GMobileLibrary.XamarinForms.Helpers;
using GMobileLibrary.XamarinForms.Validators;
using GMobileLibrary.XamarinForms.Validators.Rules;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace GenericMobileSample.ViewModels
{
    #region Class
    /// <summary>
    /// Bound to the registration page. The photo slots are identified by the string ids "1", "2"
    /// and "3" that OnTapCommand passes along.
    /// </summary>
    public class RegistrationViewModel : ViewModelBase
    {

        #region Fields
        /// <summary>
        /// Each ValidatableObject pairs a field's value with its list of rules. All of them stay
        /// null until InitializeProperties creates them.
        /// </summary>
        private ValidatableObject<string> _lastName;
        private ValidatableObject<string> _mobileNo;
        private ValidatableObject<string> _firstName;
        private ValidatableObject<string> _email;
        private ValidatableObject<string> _address;
        private ValidatableObject<string> _password;
        private ValidatableObject<string> _confirmPassword;
        private ValidatableObject<string> _license;
        private ValidatableObject<string> _vehicleType;
        private ValidatableObject<string> _plateNumber;
        /// <summary>
        /// Filled by LoadArea from RetrieveAreas. It is null until then, and AreaName treats null
        /// as no area.
        /// </summary>
        private ObservableCollection<AreaModel> _areaCollection;
        /// <summary>
        /// Holds the chosen area's id as text. SelectedItem and the draft in LoadArea write it, and
        /// Convert.ToInt64 parses it wherever a number is needed.
        /// </summary>
        private ValidatableObject<string> _areaId;
        /// <summary>
        /// Agreement to the terms; NextCommandAsync will not advance while this is false.
        /// </summary>
        private bool _isChecked;
        /// <summary>
        /// Every write in this class sets these two to opposite values, so one page is shown at a
        /// time.
        /// </summary>
        private bool _showPage1;
        private bool _showPage2;
        /// <summary>
        /// Null until a photo is picked or a draft image is restored; while null, the matching
        /// property returns a placeholder.
        /// </summary>
        private ImageSource licensePicture_;
        private ImageSource selfiePicture_;
        private ImageSource vehiclePicture_;
        /// <summary>
        /// Typed as object for binding. Only an AreaModel yields an area id in the setter.
        /// </summary>
        private object _selectedItem;
        #endregion

        #region Property
        public override string AppName { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public string NextLabel { get; set; } = "Next";

        #region ValidatableObject
        public ValidatableObject<string> LastName
        {
            get
            {
                return _lastName;
            }
            set
            {
                _lastName = value;
                RaisePropertyChanged(() => LastName);
            }
        }
        public ValidatableObject<string> MobileNo
        {
            get
            {
                return _mobileNo;
            }
            set
            {
                _mobileNo = value;
                RaisePropertyChanged(() => MobileNo);
            }
        }
        public ValidatableObject<string> FirstName
        {
            get
            {
                return _firstName;
            }
            set
            {
                _firstName = value;
                RaisePropertyChanged(() => FirstName);
            }
        }
        public ValidatableObject<string> Email
        {
            get
            {
                return _email;
            }
            set
            {
                _email = value;
                RaisePropertyChanged(() => Email);
            }
        }
        public ValidatableObject<string> Address
        {
            get
            {
                return _address;
            }
            set
            {
                _address = value;
                RaisePropertyChanged(() => Address);
            }
        }
        public ValidatableObject<string> Password
        {
            get
            {
                return _password;
            }
            set
            {
                _password = value;
                RaisePropertyChanged(() => Password);
            }
        }
        public ValidatableObject<string> ConfirmPassword
        {
            get
            {
                return _confirmPassword;
            }
            set
            {
                _confirmPassword = value;
                RaisePropertyChanged(() => ConfirmPassword);
            }
        }
        public ValidatableObject<string> License
        {
            get
            {
                return _license;
            }
            set
            {
                _license = value;
                RaisePropertyChanged(() => License);
            }
        }

        public ValidatableObject<string> VehicleType
        {
            get
            {
                return _vehicleType;
            }
            set
            {
                _vehicleType = value;
                RaisePropertyChanged(() => VehicleType);
            }
        }

        /// <summary>
        /// Terms-and-conditions address taken from ApiConstants.TermsAndCondition.
        /// </summary>
        public string PageUrl => ApiConstants.TermsAndCondition;
        public ValidatableObject<string> PlateNumber
        {
            get
            {
                return _plateNumber;
            }
            set
            {
                _plateNumber = value;
                RaisePropertyChanged(() => PlateNumber);
            }
        }

        public ObservableCollection<AreaModel> AreaCollection
        {
            get { return _areaCollection; }
            set
            {
                _areaCollection = value;
                RaisePropertyChanged(() => AreaCollection);
            }
        }
        /// <summary>
        /// Awaits the area list first, because restoring a draft's area needs the list to search.
        /// </summary>
        public async Task LoadArea()
        {
            AreaCollection = await RetrieveAreas();
            // A draft is reapplied only when PreferenceExt.IsSuccess() is false, the same
            // condition InitializeValues uses.
            if (!PreferenceExt.IsSuccess())
            {
                var customerDetail = PreferenceExt.RegistrationDetail();
                // Example: with a draft AreaId of 5, AreaId.Value becomes "5", the area whose
                // AreaId is 5 is looked up and selected, and SelectedItem's setter writes "5"
                // back.
                if (customerDetail.AreaId != null)
                {
                    AreaId.Value = customerDetail.AreaId.ToString();
                    var area = AreaCollection.FirstOrDefault(p => p.AreaId == Convert.ToInt64(AreaId.Value));
                    // If the saved id is not in the list, AreaId keeps the text but no item is
                    // selected.
                    if(!(area is null))
                    {
                        SelectedItem = area;
                    }
                }
            }
        }
        /// <summary>
        /// Returns the name of the area whose id equals AreaId.Value parsed as a number. It returns
        /// an empty string when the list is null or nothing matches. A null AreaId.Value parses to
        /// 0, and non-numeric text throws FormatException. The value also goes into the request as
        /// AreaName.
        /// </summary>
        public string AreaName => AreaCollection == null ? string.Empty :
            (AreaCollection.FirstOrDefault(p => p.AreaId == Convert.ToInt64(AreaId.Value)) == null ? string.Empty :
                       AreaCollection.FirstOrDefault(p => p.AreaId == Convert.ToInt64(AreaId.Value)).AreaName);

        public ValidatableObject<string> AreaId
        {
            get
            {
                return _areaId;
            }
            set
            {
                _areaId = value;
                RaisePropertyChanged(() => AreaId);
            }
        }
        #endregion

        #region Boolean
        public bool IsChecked
        {
            get => _isChecked;
            set
            {
                _isChecked = value;
                RaisePropertyChanged(() => IsChecked);
            }
        }
        public bool ShowPage1
        {
            get
            {
                return _showPage1;
            }
            set
            {
                _showPage1 = value;
                RaisePropertyChanged(() => ShowPage1);
            }
        }
        public bool ShowPage2
        {
            get
            {
                return _showPage2;
            }
            set
            {
                _showPage2 = value;
                RaisePropertyChanged(() => ShowPage2);
            }
        }

        /// <summary>
        /// Set once in the constructor. It raises no change notification, so later writes do not
        /// reach a bound view.
        /// </summary>
        public bool IsVisibleArea { get; set; }
        #endregion

        #region ImageSource
        /// <summary>
        /// While no picture is set, the getter falls back to the string "UploadImage", which
        /// converts implicitly to a file ImageSource. Setting null brings the fallback back.
        /// </summary>
        public ImageSource LicensePicture
        {
            get => licensePicture_ ?? "UploadImage";
            set
            {
                licensePicture_ = value;
                RaisePropertyChanged(() => LicensePicture);
            }
        }
        public ImageSource SelfiePicture
        {
            get => selfiePicture_ ?? "UploadImage";
            set
            {
                selfiePicture_ = value;
                RaisePropertyChanged(() => SelfiePicture);
            }
        }
        public ImageSource VehiclePicture
        {
            get => vehiclePicture_ ?? "UploadImage";
            set
            {
                vehiclePicture_ = value;
                RaisePropertyChanged(() => VehiclePicture);
            }
        }
        #endregion

        /// <summary>
        /// Base64 text of each photo as it goes into the request and the draft. MapPicture sets
        /// each one together with its matching picture, or a draft restores it.
        /// </summary>
        public string SelfieImage { get; set; }
        public string LicenseImage { get; set; }
        public string VehicleImage { get; set; }
        /// <summary>
        /// Setting the selection also rewrites AreaId.Value. An AreaModel with AreaId 7 gives "7",
        /// while null or any other type gives null. AreaId must already exist, so this setter only
        /// works after InitializeProperties.
        /// </summary>
        public object SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                _selectedItem = value;
                AreaId.Value = (value as AreaModel)?.AreaId.ToString();
                RaisePropertyChanged(() => SelectedItem);
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Starts on page one; ShowPage2 keeps its default of false.
        /// </summary>
        public RegistrationViewModel()
        {
            ShowPage1 = true;
            IsVisibleArea = true;
        }
        #endregion

        #region ICommand
        /// <summary>
        /// Each read of these properties creates a new Command that wraps the matching async
        /// method.
        /// </summary>
        public ICommand NextCommand => new Command(async () => await NextCommandAsync());
        public ICommand BackToRegisterCommand => new Command(async () => await BackToRegisterCommandAsync());
        public ICommand RegisterCommand => new Command(async () => await RegisterCommandAsync());
        public ICommand BackLoginCommand => new Command(async () => await BackLoginCommandAsync());
        /// <summary>
        /// The parameter is the photo slot id ("1" selfie, "2" license, "3" vehicle), passed
        /// through to MapPicture.
        /// </summary>
        public ICommand OnTapCommand => new Command<string>(async (id) => await OnTapCommandAsync(id));
        #endregion

        #region Method
        /// <summary>
        /// Checks run in this order and stop at the first failure: field rules, terms checkbox,
        /// password match, server validation, then errCounter. The view switches to page two only
        /// when all of them pass. Every exit path clears IsBusy.
        /// </summary>
        public async Task NextCommandAsync()
        {
            IsBusy = true;
            if (AreFieldsValid())
            {
                if (IsChecked)
                {
                    // Both values are trimmed before comparing, so "secret " and "secret" count as
                    // equal.
                    if (Password.Value.Trim() != ConfirmPassword.Value.Trim())
                    {
                        DialogService.ShowToast("Password mismatch!", CustomColors.ErrorColor);
                        IsBusy = false;
                        return;
                    }

                    // Sends the whole current request to server validation, page-two fields
                    // included even if still empty. A refusal has already been shown as a toast by
                    // the time this returns.
                    var isValidated = await ValidatedRegistrationData();
                    if (!isValidated)
                    {
                        IsBusy = false;
                        return;
                    }
                    // errCounter is read right after ProceedToNxt is set. A nonzero count sets
                    // HasError and keeps page one showing.
                    ProceedToNxt = true;
                    if (errCounter != 0)
                    {
                        HasError = true;
                        IsBusy = false;
                        return;
                    }
                    ShowPage1 = false;
                    ShowPage2 = true;
                }
                else
                {
                    DialogService.ShowToast("You must agree to Terms and Conditions!", CustomColors.ErrorColor);
                    IsBusy = false;
                    return;
                }
            }
            IsBusy = false;
        }
        /// <summary>
        /// Returns to page one without clearing anything, so the entered values remain for another
        /// Next.
        /// </summary>
        public async Task BackToRegisterCommandAsync()
        {
            ShowPage1 = true;
            ShowPage2 = false;
        }

        /// <summary>
        /// Only page-two rules are checked here, because page-one values were checked when Next
        /// moved to this page. A nonzero errCounter after ProceedToNxt2 is set stops before
        /// anything is posted.
        /// </summary>
        public async Task RegisterCommandAsync()
        {
            IsBusy = true;
            if (AreFieldsValid2())
            {
                ProceedToNxt2 = true;
                if (errCounter != 0)
                {
                    HasError = true;
                    IsBusy = false;
                    return;
                }
                await RegisterProfileAsync();

            }
            IsBusy = false;
        }

        /// <summary>
        /// Passes null as the navigation data to the login view model.
        /// </summary>
        public async Task BackLoginCommandAsync()
        {
            IsBusy = true;
            await NavigationService.NavigateToAsync<LoginViewModel>(null);
            IsBusy = false;
        }

        /// <summary>
        /// Builds one rule list per field; Email gets both a required rule and a format rule. Any
        /// exception while adding rules is caught and ignored, so rules after the failing line are
        /// not added. InitializeProperties must have run first, because every field is dereferenced
        /// here.
        /// </summary>
        public override void AddValidationRules()
        {
            try
            {
                LastName.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "* Lastname is required" });
                FirstName.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "* Firstname is required" });
                MobileNo.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "* Mobile Number is required" });

                Address.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "* Address is required" });
                Email.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "* Email is required" });
                Email.Validations.Add(new IsValidEmailRule<string> { ValidationMessage = "* Invalid Email" });
                Password.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "* Password is required" });
                ConfirmPassword.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "* Confirm Password is required" });

                License.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "* License is required" });
                VehicleType.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "* Vehicle Type is required" });
                PlateNumber.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "* Plate Number is required" });
                AreaId.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "* Area is required" });
                AreaId.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "* Area is required" });
            }
            catch (Exception)
            { 
            }
        }

        /// <summary>
        /// Each field is validated into a local first, so every Validate call runs even after an
        /// earlier one fails; a chained &amp;&amp; would stop at the first false. The result is
        /// true only when all of them pass. Page-two fields are not included.
        /// </summary>
        public override bool AreFieldsValid()
        {
            var isLastNameValid = LastName.Validate();
            var isFirstNameValid = FirstName.Validate();
            var isEmailValid = Email.Validate();
            var isPasswordValid = Password.Validate();
            var isConfirmPasswordValid = ConfirmPassword.Validate();
            var isAddressValid = Address.Validate();
            var isAreaIdValid = AreaId.Validate();
            var isMobileNoValid = MobileNo.Validate();

            return isLastNameValid &&
                isEmailValid &&
                isPasswordValid &&
                isConfirmPasswordValid &&
                isAddressValid &&
                isAreaIdValid &&
                isLastNameValid &&
                isFirstNameValid &&
                isMobileNoValid;
        }

        /// <summary>
        /// Page-two counterpart using the same pattern, so all three fields are validated on every
        /// call. Photos are not checked here.
        /// </summary>
        public bool AreFieldsValid2()
        {
            var isLicenseValid = License.Validate();
            var isVehicleTypeValid = VehicleType.Validate();
            var isPlateNumberValid = PlateNumber.Validate();
            return isLicenseValid &&
                isVehicleTypeValid &&
                isPlateNumberValid;
        }

        /// <summary>
        /// Builds a new RegistrationRequest from the current values on every read, so a change to
        /// one returned object does not affect the next. AreaId is parsed with Convert.ToInt64,
        /// where null text gives 0 and non-numeric text throws. IsMember is always 0.
        /// </summary>
        private RegistrationRequest RegistrationRequest_
        {
            get => new RegistrationRequest
            {
                LastName = LastName.Value,
                FirstName = FirstName.Value,
                MobileNumber = MobileNo.Value,
                Email = Email.Value,
                Password = Password.Value,
                LicenseNumber = License.Value,
                VehicleType = VehicleType.Value,
                PlateNumber = PlateNumber.Value,
                SelfieImage = SelfieImage,
                VehicleImage = VehicleImage,
                LicenseImage = LicenseImage,
                Address = Address.Value,
                AreaName = AreaName,
                AreaId = Convert.ToInt64(AreaId.Value),
                IsMember = 0
            };
        }

        /// <summary>
        /// Has ValidateRegistration check the current request. On refusal its ErrorMessage is shown
        /// as a toast, and the success flag is returned either way.
        /// </summary>
        private async Task<bool> ValidatedRegistrationData()
        {
            var validationResponse = await ValidateRegistration(RegistrationRequest_);

            if (!validationResponse.IsSuccess)
            {
                DialogService.ShowToast(validationResponse.ErrorMessage, CustomColors.ErrorColor);
            }

            return validationResponse.IsSuccess;

        }
        /// <summary>
        /// Posts the registration and, once the server takes it, stores the request without its
        /// password as a local draft. It then hands the same data to the verification screen. A
        /// refusal shows the server's message as a toast.
        /// </summary>
        public async Task RegisterProfileAsync()
        {
            // The request is serialized with GetSerialize and posted through the base class.
            var response = await base.PostData(RegistrationRequest_.GetSerialize());
            if (!response.IsSuccess)
            {
                DialogService.ShowToast(response.ErrorMessage, CustomColors.ErrorColor);
                return;
            }
            // A fresh request is read here, so clearing its Password leaves the request built
            // again for navigation below with its password intact.
            var draft = RegistrationRequest_;
            draft.Password = null;
            PreferenceExt.RegistrationDetail(draft);
            await NavigationService.NavigateToAsync<VerificationPageViewModel>(RegistrationRequest_);
        }

        /// <summary>
        /// Shows a two-choice action sheet and returns at once; the chosen handler runs later with
        /// the same slot id. IsBusy is set and cleared around the sheet's display only, not around
        /// taking the photo.
        /// </summary>
        public async Task OnTapCommandAsync(string id)
        {
            IsBusy = true;
            UserDialogs.Instance.ActionSheet(new ActionSheetConfig()
                    .SetTitle("Choose photo")
                    .SetCancel(null, null, null)
                    .Add("Take Photo", async () => await TakePhoto(id), null)
                    .Add("From Gallery", async () => await FromGallery(id), null));
            IsBusy = false;
        }
        /// <summary>
        /// Passes true where TakePhoto passes false, with the same 256 argument. A null Base64Image
        /// leaves the slot unchanged and clears IsBusy.
        /// </summary>
        public async Task FromGallery(string id)
        {
            var takePhotoResponse = await CameraHelper.TakePPhotoAsync(256, true);

            if (takePhotoResponse.Base64Image == null)
            {
                IsBusy = false;
                return;
            }
            MapPicture(id, takePhotoResponse);
        }
        /// <summary>
        /// Same flow as FromGallery, with false as the second argument.
        /// </summary>
        public async Task TakePhoto(string id)
        {
            var takePhotoResponse = await CameraHelper.TakePPhotoAsync(256, false);

            if (takePhotoResponse.Base64Image == null)
            {
                IsBusy = false;
                return;
            }
            MapPicture(id, takePhotoResponse);
        }
        /// <summary>
        /// Stores each photo in two forms: the ImageSource for display and FullBase64ImageWithType
        /// for the request. Ids other than "1", "2" and "3" are ignored.
        /// </summary>
        private void MapPicture(string id, TakePhotoResponse takePhotoResponse)
        {
            switch (id)
            {
                case "1":
                    SelfiePicture = takePhotoResponse.ImageSource;
                    SelfieImage = takePhotoResponse.FullBase64ImageWithType;
                    break;
                case "2":
                    LicensePicture = takePhotoResponse.ImageSource;
                    LicenseImage = takePhotoResponse.FullBase64ImageWithType;
                    break;
                case "3":
                    VehiclePicture = takePhotoResponse.ImageSource;
                    VehicleImage = takePhotoResponse.FullBase64ImageWithType;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Restores a saved draft into the fields when PreferenceExt.IsSuccess() is false, then
        /// loads areas. ConfirmPassword is filled from the stored password so the match check
        /// passes; a draft the app saves holds none, so both stay empty.
        /// </summary>
        private void InitializeValues()
        { 
            if (!PreferenceExt.IsSuccess())
            {
                var customerDetail = PreferenceExt.RegistrationDetail();
                LastName.Value = customerDetail.LastName;
                FirstName.Value = customerDetail.FirstName;
                Email.Value = customerDetail.Email;
                Address.Value = customerDetail.Address;
                MobileNo.Value = customerDetail.MobileNumber;
                Password.Value = customerDetail.Password;
                ConfirmPassword.Value = customerDetail.Password;
                License.Value = customerDetail.LicenseNumber;
                VehicleType.Value = customerDetail.VehicleType;
                PlateNumber.Value = customerDetail.PlateNumber;
                LicenseImage = customerDetail.LicenseImage;
                SelfieImage = customerDetail.SelfieImage;
                VehicleImage = customerDetail.VehicleImage;
                // An image is decoded only when present, because ConvertBase64ToImageSource splits
                // the text and indexes into the result.
                if (customerDetail.LicenseImage != null)
                {
                    LicensePicture = ConvertBase64ToImageSource(customerDetail.LicenseImage);
                }
                if (customerDetail.SelfieImage != null)
                {
                    SelfiePicture = ConvertBase64ToImageSource(customerDetail.SelfieImage);
                }
                if (customerDetail.VehicleImage != null)
                {
                    VehiclePicture = ConvertBase64ToImageSource(customerDetail.VehicleImage);
                }
            }
            // This call is not awaited, so the method returns while areas are still loading.
            // LoadArea selects the draft's area once the list arrives.
            LoadArea();
        }
      
        /// <summary>
        /// Creates every ValidatableObject before InitializeValues writes their values. Every other
        /// member that touches Value, Validate or Validations depends on this having run.
        /// </summary>
        public override void InitializeProperties()
        {
            LastName = new ValidatableObject<string>();
            FirstName = new ValidatableObject<string>();
            Email = new ValidatableObject<string>();
            Address = new ValidatableObject<string>();
            Password = new ValidatableObject<string>();
            ConfirmPassword = new ValidatableObject<string>();
            License = new ValidatableObject<string>();
            VehicleType = new ValidatableObject<string>();
            PlateNumber = new ValidatableObject<string>();
            MobileNo = new ValidatableObject<string>();
            AreaId = new ValidatableObject<string>();
            InitializeValues();
        }
        /// <summary>
        /// Decodes only the second comma-separated part of the text. Text without a comma throws
        /// IndexOutOfRangeException, and invalid base64 throws FormatException. The bytes are kept,
        /// and each time the stream is requested a new MemoryStream is made over them.
        /// </summary>
        private ImageSource ConvertBase64ToImageSource(string base64Image)
        {
            var parts = base64Image.Split(",");
            var imageBytes = Convert.FromBase64String(parts[1]);
            return ImageSource.FromStream(
                () => new MemoryStream(imageBytes));
        }
        #endregion
    }
    #endregion

}
