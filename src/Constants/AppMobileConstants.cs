/*
 * Holds the app's display name, an icon name and a set of page addresses, each built by appending
 * a path segment to the base address in LocalIp.
 */
namespace GenericMobileSample.Constants
{
    public class AppMobileConstants
    {
        public const string AppName = "Sample Haulage";
        /// <summary>
        /// Being const, this value is inlined at compile time, so the interpolated fields below can
        /// use it whatever their order, and changing it moves every page address at once.
        /// </summary>
        public const string LocalIp = "http://app.haulage.example";
        public static string Icon = "icon";

        #region Api Constant
        /// <summary>
        /// These are static fields, not const, so they are assigned when the type is first used and
        /// can still be reassigned at runtime.
        /// </summary>
        public static string RiderHome = $"{LocalIp}/RiderHome";
        public static string WatchDelivery = $"{LocalIp}/WatchDelivery";
        public static string DeliveryDetail = $"{LocalIp}/ViewDelivery";
        public static string Profile = $"{LocalIp}/RiderProfile";
        public static string MemberProfile = $"{LocalIp}/MemberProfile";
        public static string DeliveryList = $"{LocalIp}/DeliveryList";
        public static string ChangePassword = $"{LocalIp}/ChangePassword";
        public static string Help = $"{LocalIp}/Help";
        public static string OtherServices = $"{LocalIp}/OtherServices";
        public static string MemberMenu = $"{LocalIp}/MemberMenu";
        public static string StoreRefferalList = $"{LocalIp}/StoreRefferalList";
        public static string NewDeliveryRequest = $"{LocalIp}/NewDeliveryRequest";
        public static string RiderMerchant = $"{LocalIp}/RiderMerchant";
        public static string DeliveryStatus = $"{LocalIp}/DeliveryStatus";
        public static string StorePage = $"{LocalIp}/StorePage";
        public static string StorePageDetail = $"{LocalIp}/StorePageDetail";
        #endregion
    }
}
