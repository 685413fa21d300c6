/*
 * Bodies the app posts as JSON. Each inherits RequestType and GetSerialize from BaseRequest, so
 * the class name travels beside the fields and one address such as PostData can take several
 * kinds. Newtonsoft writes every public property, nulls included.
 */
namespace Generic.Common.RequestResponse.Requests
{
    public class AuthenticationRequest : BaseRequest
    {
        public string Email { get; set; }
        public string Password { get; set; }
        public int IsMember { get; set; }
    }

    public class ValidateEmailRequest : BaseRequest
    {
        public string Email { get; set; }
        public int IsMemberMode { get; set; }
    }

    public class ForgotPasswordRequest : BaseRequest
    {
        public string Email { get; set; }
    }

    public class ResendVerificationRequest : BaseRequest
    {
        public string Email { get; set; }
        public string MobileNumber { get; set; }
        public string LastName { get; set; }
        public string FirstName { get; set; }
    }

    public class RegistrationRequest : BaseRequest
    {
        public string Email { get; set; }
        public string MobileNumber { get; set; }
        public string LastName { get; set; }
        public string FirstName { get; set; }
        public string Password { get; set; }
        public string Address { get; set; }
        /// <summary>
        /// Nullable, so a request without an area sends AreaId as JSON null rather than 0.
        /// </summary>
        public long? AreaId { get; set; }
        public string AreaName { get; set; }
        public string LicenseNumber { get; set; }
        public string VehicleType { get; set; }
        public string PlateNumber { get; set; }
        /// <summary>
        /// Images go as text inside the JSON; CameraHelper offers both bare Base64 and a data: URL
        /// form.
        /// </summary>
        public string SelfieImage { get; set; }
        public string LicenseImage { get; set; }
        public string VehicleImage { get; set; }
        public int IsMember { get; set; }
    }

    public class TotalBalanceRequest : BaseRequest
    {
        public long ProfileId { get; set; }
    }
}
