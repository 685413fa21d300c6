// Part of the server stand-in (see Program.cs): the web pages the app shows, built from the
// store. Each page defines SetPropertyNames, which the app calls with the profile id and the like;
// it shows only the sections whose data-value equals the argument named by their data-arg. The
// links call invokeCSharpAction('...'), the bridge that the app's HybridWebView gives the page.
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace HaulageServer
{
    public static class Pages
    {
        private static readonly string[] services =
        {
            "reffer_a_store", "delivery_list", "change_password", "food_drinks", "bagsak_presyo", "rider_merchant", "new_delivery", "live_booking"
        };

        /// <summary>
        /// The page at that path, or null when there is none.
        /// </summary>
        public static string Render(string path, Store store)
        {
            var deliveries = store.Deliveries;
            switch (path)
            {
                case "RiderHome":
                    return Page("Recent Deliveries", Link("UpdateBalance", "Refresh balance")
                        + string.Concat(deliveries.Where(d => d.ProfileId != null).Select(d =>
                            Section(0, d.ProfileId.ToString(), $"{d.Reference} {d.Date:yyyy-MM-dd} {Encode(d.Receiver.Name)}, {Encode(d.Receiver.Address)}"))));
                case "OtherServices":
                    return Page("Services", string.Concat(services.Select(id => Link(id, id.Replace('_', ' ')))));
                case "WatchDelivery":
                    return Page("Open Deliveries", References(deliveries.Where(d => d.ProfileId == null))
                        + (deliveries.Any(d => d.Requested) ? Link("NewDeliveryFound!", "New delivery found") : string.Empty));
                case "DeliveryList":
                    return Page("Deliveries", string.Concat(deliveries.Select(d => Section(0, d.ProfileId.ToString(), Link(d.Reference, d.Reference)))));
                case "ViewDelivery":
                    return Page("Delivery", string.Concat(deliveries.Select(d => Section(1, d.Reference, $"From {Encode(d.Sender.Name)} to {Encode(d.Receiver.Name)}")))
                        + Link("call_from", "Call sender") + Link("text_from", "Text sender") + Link("navigate_from", "Go to sender")
                        + Link("call_to", "Call receiver") + Link("text_to", "Text receiver") + Link("navigate_to", "Go to receiver"));
                case "RiderProfile":
                    return Page("Profile", string.Concat(store.Accounts.Select(a => Section(0, a.ProfileId.ToString(), $"{Encode(a.Email)} {Encode(a.MobileNumber)}")))
                        + Link("ChangePassword", "Change password"));
                case "StorePage":
                    return Page("Stores", string.Concat(store.Merchants.Select(m => Section(1, m.Category, Link(m.MerchantId.ToString(), m.Name)))));
                case "StorePageDetail":
                    return Page("Store", string.Concat(store.Merchants.Select(m =>
                        Section(0, m.MerchantId.ToString(), Encode(m.Name) + References(deliveries.Where(d => d.MerchantId == m.MerchantId))))));
                case "RiderMerchant":
                    return Page("My Merchant", References(deliveries.Where(d => d.MerchantId != null)));
                case "NewDeliveryRequest":
                    return Page("Requested Deliveries", References(deliveries.Where(d => d.Requested)));
                case "DeliveryStatus":
                    return Page("Delivery Status", string.Concat(deliveries.Select(d => Section(0, d.Reference,
                        $"{Encode(d.Sender.Name)} " + Link(d.Sender.Mobile + "|c", "Call") + Link(d.Sender.Mobile + "|m", "Message"))))
                        + Link("cancelled", "Close"));
                case "Help":
                    return Page("Help", "<p>Questions about a delivery? Call the dispatcher or write to support@haulage.example.</p>");
                case "ChangePassword":
                    return Page("Change Password", "<p>Ask for a temporary password on the sign-in screen, then sign in with it.</p>");
                case "StoreRefferalList":
                    return Page("Referred Stores", string.Concat(store.Merchants.Select(m => $"<p>{Encode(m.Name)}</p>")));
                case "TermsAndCondition":
                    return Page("Terms and Conditions", "<p>Riders keep parcels safe, deliver them as booked and keep customers' details private.</p>");
                default:
                    return null;
            }
        }

        /// <summary>
        /// The page script compares with !==, so a section shows only when the argument is the same
        /// string as its data-value: with data-arg 0 and data-value 42, SetPropertyNames('42')
        /// shows it, while SetPropertyNames(42) hides it, and a section whose argument is not
        /// passed stays hidden.
        /// </summary>
        private static string Page(string title, string body) => $@"<!DOCTYPE html>
<html><head><title>{title}</title>
<script>
function SetPropertyNames() {{
  var values = arguments;
  document.querySelectorAll('[data-arg]').forEach(function (e) {{ e.hidden = e.dataset.value !== values[e.dataset.arg]; }});
}}
</script></head>
<body>{body}</body></html>";

        private static string Section(int argument, string value, string body) =>
            $"<section data-arg=\"{argument}\" data-value=\"{Encode(value)}\">{body}</section>\n";

        private static string Link(string id, string text) => $"<p><a href=\"#\" onclick=\"invokeCSharpAction('{Encode(id)}')\">{Encode(text)}</a></p>\n";

        private static string References(IEnumerable<Delivery> deliveries) => string.Concat(deliveries.Select(d => Link(d.Reference, d.Reference)));

        private static string Encode(string text) => WebUtility.HtmlEncode(text);
    }
}
