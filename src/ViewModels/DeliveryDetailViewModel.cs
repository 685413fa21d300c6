/*
 * Holds one delivery's reference number and turns an action key into a call, text message or map
 * navigation for that delivery's sender ("from") or receiver ("to"). InitializeAsync stores the
 * reference number taken from the navigation data before the base initialisation runs. Navigate
 * then looks up the delivery record by that number. It must therefore run after initialisation.
 * Keys that match no case still look up the record and then do nothing.
 */
using GMobileLibrary.XamarinForms.Bases;
using Newtonsoft.Json;
using System;
using System.Net.WebSockets;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace GenericMobileSample.ViewModels
{
    public class DeliveryDetailViewModel : ViewModelBase
    {
        private string _referenceNumber;
        public string ReferenceNumber
        {
            get => _referenceNumber;
            set
            {
                _referenceNumber = value;
                RaisePropertyChanged(() => ReferenceNumber);
            }
        }

        public override string AppName { get; set; }

        public override Task InitializeAsync(object navigationData)
        {
            // The "as" cast gives null when the navigation data is not a string, so
            // ReferenceNumber becomes null instead of throwing.
            ReferenceNumber = navigationData as string;

            return base.InitializeAsync(navigationData);
        }

        public string PageUrl => Constants.AppMobileConstants.DeliveryDetail;

        public async Task Navigate(string valuetype)
        {
            // The record is fetched again on every action, before the key is checked, so even an
            // unmatched key costs one retrieval.
            var details = await RetrieveDeliveryDetail(ReferenceNumber);
            // For example, "navigate_to" passes ToAddress with ToLat and ToLong, while "text_from"
            // passes FromMobileNumber.
            switch (valuetype)
            {
                case "call_from":
                    {
                        await DialPhoneAsync(details.FromMobileNumber);
                        break;
                    }
                case "navigate_from":
                    {
                        await GotoMap(details.FromAddresss, details.FromLat, details.FromLong);
                        break;
                    }
                case "text_from":
                    {
                        await SendMessageAsync(details.FromMobileNumber);
                        break;
                    }
                case "call_to":
                    {
                        await DialPhoneAsync(details.ToMobileNumber);
                        break;
                    }
                case "navigate_to":
                    {
                        await GotoMap(details.ToAddress, details.ToLat, details.ToLong);
                        break;
                    }
                case "text_to":
                    {
                        await SendMessageAsync(details.ToMobileNumber);
                        break;
                    }
                default:
                    break;
            }
        }
    }
}
