/*
 * Sets the list page address when constructed. Given a reference number, it navigates to the
 * delivery detail view model, which receives that number as its navigation data.
 */
using GMobileLibrary.XamarinForms.Bases;
using System;
using System.Threading.Tasks;

namespace GenericMobileSample.ViewModels
{
    public class DeliveryListViewModel : ViewModelBase
    {
        private string pageUrl;

        public override string AppName { get; set; }

        public async Task ShowPage(string refNumber)
        {
           
            await NavigationService.NavigateToAsync<DeliveryDetailViewModel>(refNumber);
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


        public DeliveryListViewModel()
        {
            // Set through the property rather than the field, so the change notification fires.
            PageUrl = Constants.AppMobileConstants.DeliveryList;
        }
    }
}
