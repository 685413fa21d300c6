/*
 * Shows a store's detail page. InitializeAsync reads the navigation data as the merchant id, sets
 * a fixed header title and the page URL from AppMobileConstants.StorePageDetail, and only then
 * runs the base initialization. Each property setter raises a change notification for binding.
 */
using Generic.Common.Constants;
using GenericMobileSample.Constants;
using GMobileLibrary.XamarinForms.Bases;
using GMobileLibrary.XamarinForms.Enums;
using System;
using System.Threading.Tasks;

namespace GenericMobileSample.ViewModels
{
    public class StorePageDetailViewModel : ViewModelBase
    {
        #region Fields
        private string headerTitle;
        private string pageUrl;
        private long merchantId;
        #endregion

        #region Property
        public override string AppName { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }

        public string HeaderTitle
        {
            get => headerTitle;
            set
            {
                headerTitle = value;
                RaisePropertyChanged(() => HeaderTitle);
            }
        }

        public string PageUrl
        {
            get => pageUrl;
            set
            {
                pageUrl = value;
                RaisePropertyChanged(() => PageUrl);
            }
        }
        public long MerchantId
        {
            get => merchantId;
            set
            {
                merchantId = value;
                RaisePropertyChanged(() => MerchantId);
            }
        }
        #endregion

        #region Constructor

        public StorePageDetailViewModel()
        {
        }

        public override async Task InitializeAsync(object navigationData)
        {
            // Convert.ToInt64 turns null into 0 and "42" into 42. Text that is not a number throws
            // FormatException before anything else is set.
            MerchantId = Convert.ToInt64(navigationData);
            HeaderTitle = "Store Name";
            PageUrl = AppMobileConstants.StorePageDetail;
            await base.InitializeAsync(navigationData);
        }

        #endregion



        #region Method

        public async Task ShowPage(string refNumber)
        {
            // Passes the reference number, true and PageTypes.Home to navigation toward the
            // delivery status view model.
            await NavigationService.NavigateToAsync<DeliveryStatusViewModel>(refNumber, true, PageTypes.Home);
        }

        #endregion
    }
}
