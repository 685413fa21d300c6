/*
 * Holds the header and page address for a generic form page, and opens a delivery status popup for
 * a given reference number.
 */
using System;
using System.Threading.Tasks;
using GenericMobileSample.Models;
using GMobileLibrary.XamarinForms.Bases;
using GMobileLibrary.XamarinForms.Enums;

namespace GenericMobileSample.ViewModels
{
    public class GenericViewModel : ViewModelBase
    {
        #region privates

        private GenericFormDetail genericFormDetail;
        #endregion

        #region constructor
        public GenericViewModel()
        {

        }
        #endregion

        #region properties

        public override string AppName { get; set; }
        public GenericFormDetail GenericFormDetail
        {
            get => genericFormDetail;
            set
            {
                genericFormDetail = value;
                RaisePropertyChanged(() => GenericFormDetail);
            }
        }
        #endregion

        #region methods
        /// <summary>
        /// The as cast leaves GenericFormDetail null instead of throwing when the navigation data
        /// is null or of another type.
        /// </summary>
        public override Task InitializeAsync(object navigationData)
        {
            GenericFormDetail = navigationData as GenericFormDetail;
            return base.InitializeAsync(navigationData);
        }
        public async Task ShowPage(string refNumber)
        {
            // The reference number becomes the navigation data that
            // DeliveryStatusViewModel.InitializeAsync turns into its ReferenceNumber.
            await NavigationService.NavigateToAsync<DeliveryStatusViewModel>(refNumber, true, PageTypes.Popup);
        }
        #endregion
    }
}
