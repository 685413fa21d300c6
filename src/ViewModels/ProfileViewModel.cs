/*
 * Backs the profile page. It signs the user out, opens the change password page and lets the user
 * replace the displayed picture with a new photo.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Generic.Common.RequestResponse.Responses;
using GenericMobileSample.Constants;
using GenericMobileSample.Helpers;
using GMobileLibrary.XamarinForms.Bases;
using GMobileLibrary.XamarinForms.Enums;
using GMobileLibrary.XamarinForms.Helpers;
using Xamarin.Forms;

namespace GenericMobileSample.ViewModels
{
    public class ProfileViewModel : ViewModelBase
    {
        #region privates

        private ImageSource profilePic_;
        #endregion

        #region constructor
        public ProfileViewModel()
        {
        }
        #endregion

        #region properties
        public override string AppName { get; set; }
        public ICommand LogoutCommand => new Command(async () =>
        {
            await LogoutCommandAsync();
        });

        /// <summary>
        /// Sign-out overwrites the stored profile with a response whose ProfileId is 0 and resets
        /// the stored last active page. It then navigates to the login view model with
        /// PageTypes.Top.
        /// </summary>
        public async Task LogoutCommandAsync()
        {
            PreferenceExt.ProfileDetail(new AuthenticationResponse
            {
                ProfileId = 0
            });
            PreferenceExt.LastActivePage(string.Empty);
            await NavigationService.NavigateToAsync<LoginViewModel>(PageTypes.Top);
        }

        public async Task ShowChangePassword()
        {
            await NavigationService.NavigateToAsync<ChangePasswordViewModel>();
        }
        public ICommand ChangePhotoCommand => new Command(async () =>
        {
            var photo = await CameraHelper.TakePPhotoAsync(256, true);
            // A cancelled pick gives no image and keeps the current picture.
            if (photo.Base64Image != null) ProfilePicture = photo.ImageSource;
        });
        public ImageSource ProfilePicture
        {
            // The picture is held only in this view model, and HomeViewModel keeps its own
            // separate one. Until a photo is taken, the getter falls back to the bundled usericon
            // image.
            get => profilePic_ ?? ImageSource.FromFile("usericon");
            set
            {
                profilePic_ = value;
                RaisePropertyChanged(() => ProfilePicture);
            }
        }
        #endregion
    }
}
