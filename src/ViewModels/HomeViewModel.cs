/*
 * Drives the home screen for the signed-in profile. The constructor copies the name and profile
 * number from the stored profile and starts Init without awaiting it. Init switches to the rider
 * view, sets two page addresses and loads the total balance from the server. ShowForm maps a tile
 * id to the page to open, and ChangePhotoCommand swaps the displayed picture.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Generic.Common.RequestResponse.Requests;
using Generic.Common.RequestResponse.Responses;
using GenericMobileSample.Constants;
using GenericMobileSample.Helpers;
using GenericMobileSample.Models;
using GMobileLibrary.XamarinForms.Bases;
using GMobileLibrary.XamarinForms.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace GenericMobileSample.ViewModels
{
    public class HomeViewModel : ViewModelBase
    {
        #region privates

        private ImageSource profilePic_;
        private string fullName;
        private string memberNumber;
        private decimal totalBalance;
        private string pageUrl;
        private string pageUrl2;
        #endregion

        #region constructor
        public HomeViewModel()
        {
            // Both values come from the profile saved at login and are shown in proper case.
            FullName = PreferenceExt.ProfileDetail().FullName.ToProperCase();
            MemberNumber = PreferenceExt.ProfileDetail().ProfileNumber.ToProperCase();
            // Init is async void, so the constructor returns before the balance request completes,
            // and TotalBalance stays 0 until then.
            Init();
        }
        #endregion

        #region properties

        /// <summary>
        /// Unlike the other properties, these two are set without RaisePropertyChanged.
        /// </summary>
        public bool ShowRider { get; set; }
        public bool ShowMember { get; set; }

        public async void Init()
        {
            ShowMember = false;
            ShowRider = true;
            await InitData();
        }
        public override string AppName { get; set; }
        public ICommand ChangePhotoCommand => new Command(async () =>
        {
            var photo = await CameraHelper.TakePPhotoAsync(256, true);
            // A cancelled pick gives no image and keeps the current picture.
            if (photo.Base64Image != null) ProfilePicture = photo.ImageSource;
        });
        public ImageSource ProfilePicture
        {
            // Until a picture is taken, the getter returns the bundled image named usericon while
            // the field itself stays null.
            get => profilePic_ ?? ImageSource.FromFile("usericon");
            set
            {
                profilePic_ = value;
                RaisePropertyChanged(() => ProfilePicture);
            }
        }
        public string FullName
        {
            get => fullName;
            set
            {
                fullName = value;
                RaisePropertyChanged(() => FullName);
            }
        }
        public string MemberNumber
        {
            get => memberNumber;
            set
            {
                memberNumber = value;
                RaisePropertyChanged(() => MemberNumber);
            }
        }
        public decimal TotalBalance
        {
            get => totalBalance;
            set { totalBalance = value; RaisePropertyChanged(() => TotalBalance); }
        }
        #endregion
        #region methods

        private async Task InitData()
        {
            // Parsing a malformed constant as a Uri throws UriFormatException before the balance
            // is requested. The strings kept are the Uri's ToString text.
            var uri = new Uri(AppMobileConstants.RiderHome, UriKind.RelativeOrAbsolute);
            PageUrl = uri.ToString();
            var uri2 = new Uri(AppMobileConstants.OtherServices, UriKind.RelativeOrAbsolute);
            PageUrl2 = uri2.ToString();
            await UpdateBalance();
        }
        /// <summary>
        /// Reads the profile id stored at login and asks the server for its total. On failure,
        /// TotalBalance keeps its last value and no message is shown.
        /// </summary>
        public async Task UpdateBalance()
        {
            var profileId = PreferenceExt.ProfileDetail().ProfileId;
            var result = await GetTotalBalance(new TotalBalanceRequest
            {
                ProfileId = profileId
            });
            if (result.IsSuccess)
            {
                this.TotalBalance = result.TotalBalance;
            }
        }
        /// <summary>
        /// An id that matches no case does nothing. Store ids are passed on unchanged, so the store
        /// page receives "food_drinks" or "bagsak_presyo" as its navigation data.
        /// </summary>
        public async Task ShowForm(string valueid)
        {
            switch (valueid)
            {
                case "reffer_a_store":
                    await NavigationService.NavigateToAsync<RefferAStoreViewModel>();
                    break;
                case "delivery_list":
                    await NavigationService.NavigateToAsync<DeliveryListViewModel>();
                    break;
                case "change_password":
                    await NavigationService.NavigateToAsync<ChangePasswordViewModel>();
                    break;
                case "food_drinks":
                case "bagsak_presyo":
                    await NavigationService.NavigateToAsync<StorePageViewModel>(valueid);
                    break;
                case "rider_merchant":
                    // The two form cases share GenericViewModel and differ only in the header
                    // title and page address of the GenericFormDetail they pass.
                    // GenericViewModel.InitializeAsync reads that object back.
                    var riderMerchant = new GenericFormDetail
                    {
                        HeaderTitle = "My Merchant",
                        PageUrl = AppMobileConstants.RiderMerchant
                    };
                    await NavigationService.NavigateToAsync<GenericViewModel>(riderMerchant);
                    break;
                case "new_delivery":
                    var newDelivery = new GenericFormDetail
                    {
                        HeaderTitle = "Request Delivery",
                        PageUrl = AppMobileConstants.NewDeliveryRequest
                    };
                    await NavigationService.NavigateToAsync<GenericViewModel>(newDelivery);
                    break;
                case "live_booking":
                    await NavigationService.NavigateToAsync<LiveBookingViewModel>();
                    break;
            }
        }
        /// <summary>
        /// Set once from the rider home constant during InitData, and PageUrl2 likewise from the
        /// other services constant.
        /// </summary>
        public string PageUrl
        {
            get => pageUrl;
            set
            {
                pageUrl = value;
                RaisePropertyChanged(() => PageUrl);
            }
        }
        public string PageUrl2
        {
            get => pageUrl2;
            set
            {
                pageUrl2 = value;
                RaisePropertyChanged(() => PageUrl2);
            }
        }
        #endregion

    }
}
