/*
 * Shapes the replies are read into. Each carries IsSuccess and ErrorMessage from BaseResponse, and
 * a field absent from the JSON keeps its default, so a reply without IsSuccess reads as a failure.
 */
namespace Generic.Common.RequestResponse.Responses
{
    public class BaseResponse
    {
        public bool IsSuccess { get; set; }
        public string ErrorMessage { get; set; }
    }

    public class AuthenticationResponse : BaseResponse
    {
        public long ProfileId { get; set; }
        public string FullName { get; set; }
        public string ProfileNumber { get; set; }
    }

    public class TotalBalanceResponse : BaseResponse
    {
        public decimal TotalBalance { get; set; }
    }

    /// <summary>
    /// Contacts and places of both parties of one delivery.
    /// </summary>
    public class DeliveryDetailResponse : BaseResponse
    {
        public string FromMobileNumber { get; set; }
        public string FromAddresss { get; set; }
        /// <summary>
        /// Doubles, matching the latitude and longitude that ViewModelBase.GotoMap takes.
        /// </summary>
        public double FromLat { get; set; }
        public double FromLong { get; set; }
        public string ToMobileNumber { get; set; }
        public string ToAddress { get; set; }
        public double ToLat { get; set; }
        public double ToLong { get; set; }
    }
}
