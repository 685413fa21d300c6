/*
 * Backs a popup that shows one reference number and turns action strings sent from the page into
 * calls. InitializeAsync takes the reference number from the navigation data, and DoAction chooses
 * a dial, message or close step from the text it receives.
 */
using System;
using System.Threading.Tasks;
using GMobileLibrary.XamarinForms.Bases;

namespace GenericMobileSample.ViewModels
{
    public class DeliveryStatusViewModel : ViewModelBase
    {
        #region privates

        private string referenceNumber;
        #endregion
        #region constructor
        public DeliveryStatusViewModel()
        {
        }
        #endregion

        #region properties

        public override string AppName { get; set; }
        public string ReferenceNumber
        {
            get => referenceNumber;
            set
            {
                referenceNumber = value;
                RaisePropertyChanged(() => ReferenceNumber);
            }
        }

        public string PageUrl => Constants.AppMobileConstants.DeliveryStatus;
        #endregion
        #region methods
        /// <summary>
        /// navigationData must not be null, because ToString is called on it before the base
        /// initialization runs.
        /// </summary>
        public override Task InitializeAsync(object navigationData)
        {
            ReferenceNumber = navigationData.ToString();
            return base.InitializeAsync(navigationData);
        }
        public async Task DoAction(string action)
        {
            // "|c" is tested before "|m", so an action holding both dials. For "123|c" the split
            // gives "123" as the contact. Any other text except "cancelled" does nothing.
            if (action.Contains("|c"))
            {
                var values = action.Split('|');
                var contact = values[0];
                await DialPhoneAsync(contact);
            }
            else if (action.Contains("|m"))
            {
                var values = action.Split('|');
                var contact = values[0];
                await SendMessageAsync(contact);
            }
            else if (action == "cancelled")
            {
                await NavigationService.PopUpAsync();
            }
        }
        #endregion
    }
}
