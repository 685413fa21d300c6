using GMobileLibrary.XamarinForms.Services.Contracts;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using System.Net.Http;
using Syncfusion.Licensing;
using System.Threading.Tasks;
using GMobileLibrary.XamarinForms.Bases;
using Generic.Common.Services;
using Generic.Common.RequestResponse.Requests;
using Generic.Common.RequestResponse.Responses;
using GMobileLibrary.XamarinForms.Helpers;
using Generic.Common.RequestResponse.Models;
using Generic.Common.Constants;
using Acr.UserDialogs;


namespace GenericMobileSample
{
    public partial class App : Application
    {
        #region Properties           

        protected readonly IGenericRepository GenericRepository;

       private readonly INavigationService navigationService;
        #endregion

        #region Idriver
        public async Task<VersionControlModel> GetLatestVersion()
        {

            return await GenericRepository.GetAsync<VersionControlModel>(ApiConstants.GetVersion);
        }

        #endregion


        #region Retrieve Version 
        public VersionControlModel GetVersion()
        {
            // Blocks the calling thread until the version request finishes. The work runs on the
            // thread pool, so the inner await does not need to resume on the caller's thread.
            // A failed request gives null: the version is unknown.
            return Task.Run(async () =>
            {
                try
                {
                    return await GetLatestVersion();
                }
                catch (Exception)
                {
                    return null;
                }
            }).Result;
        }

        #endregion
        #region Constructor  

        public App()
        {
            // Must run before InitPage reads VersionTracking.CurrentVersion.
            VersionTracking.Track();

            // Setting the licence key for mobile app

            SyncfusionLicenseProvider.RegisterLicense("YOUR_SYNCFUSION_LICENSE_KEY");

            InitializeComponent();
            // Both services are resolved before InitPage, which uses them straight away.
            navigationService = ViewModelLocator.Resolve<INavigationService>();
            GenericRepository = ViewModelLocator.Resolve<IGenericRepository>();

            InitPage();
        }


        #endregion 

        #region Config


        Task InitPage()
        {
            // Only NetworkAccess.Internet counts as online. Constrained, local-only or unknown
            // access all lead to the offline screen.
            var network = Connectivity.NetworkAccess;
            if (network == NetworkAccess.Internet)
            {
           
                var check = GetVersion();
                var currentVersion = VersionTracking.CurrentVersion;
             // This is an exact inequality, not an ordering check, so any server value that
             // differs from the installed version opens the update page, whether it is older or
             // newer. An unknown version opens no update page.
             if(check != null && check.RiderApp != currentVersion)
                {
                    return navigationService.InitializeAsync(typeof(Views.UpdatePageView));
                }
                var user = Helpers.PreferenceExt.ProfileDetail();
                var lastPage = Helpers.PreferenceExt.LastActivePage();
                // The main tabs open only when a stored profile id is above zero and the last
                // saved page is exactly "TabbedPage". Any other case opens the splash, whose Skip
                // leads to login.
                if (user.ProfileId > 0 && lastPage == "TabbedPage")
                {

                    return navigationService.InitializeAsync(typeof(Views.TabbedPageView));
                }

                else
                {
                    return navigationService.InitializeAsync(typeof(Views.SplashMainView));
                }
            }
            else
            {
                return navigationService.InitializeAsync(typeof(Views.NoConnectionView));
            }

        }

        protected override void OnStart()
        {

        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps


        }
        protected override void OnResume()
        {
        }



        #region Error Handling
        #endregion
        #endregion

    }
}
