/*
 * Starting point for delivery tracking. A reference number opens the matching delivery detail, and
 * the list command opens the full delivery list.
 */
using GMobileLibrary.XamarinForms.Bases;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace GenericMobileSample.ViewModels
{
    public class WatchDeliveryViewModel : ViewModelBase
    {
        public override string AppName { get; set; }

        /// <summary>
        /// The reference number is handed to the detail view model unchanged as its navigation
        /// data.
        /// </summary>
        public async Task ShowPage(string refNumber)
        {
            await NavigationService.NavigateToAsync<DeliveryDetailViewModel>(refNumber, true);
        }

        public ICommand DeliveryListCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await DeliveryListCommandAsync();
                });
            }
        }

        /// <summary>
        /// IsBusy stays set only while the navigation call is awaited and is cleared once it
        /// finishes.
        /// </summary>
        public async Task DeliveryListCommandAsync()
        {
            IsBusy = true;
            await NavigationService.NavigateToAsync<DeliveryListViewModel>(null, true);
            IsBusy = false;
        }
    }
}
