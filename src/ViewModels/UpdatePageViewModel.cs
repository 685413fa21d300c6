/*
 * Shows the installed app version and, when the update command runs, opens the store listing
 * through the system launcher.
 */
using GMobileLibrary.XamarinForms.Bases;
using System;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace GenericMobileSample.ViewModels
{
    public class UpdatePageViewModel : ViewModelBase
    {
        private string versionNo;

        public override string AppName { get; set; }

        public UpdatePageViewModel()
        {
            // VersionTracking supplies the running build's version, so the label is set once when
            // the view model is built, as "Version No. " followed by that version string.
            VersionNo = "Version No. " + VersionTracking.CurrentVersion;
        }

        public string VersionNo
        {
            get { return versionNo; }
            set
            {
                versionNo = value;
                RaisePropertyChanged(() => VersionNo);
            }
        }

        /// <summary>
        /// Each read of this property builds a new Command, and its action starts
        /// UpdateCommandAsync without awaiting it.
        /// </summary>
        public ICommand UpdateCommmand
        {
            get
            {
                return new Command(() =>
                {
                    UpdateCommandAsync();
                });
            }
        }

        public async void UpdateCommandAsync()
        {
            await Launcher.OpenAsync("https://play.google.com/store/apps/details?id=com.example.mobileapp");
        }
    }
}
