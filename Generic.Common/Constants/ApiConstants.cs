namespace Generic.Common.Constants
{
    /// <summary>
    /// Addresses of the back end. The app and its web pages are served from one host.
    /// </summary>
    public static class ApiConstants
    {
        public const string BaseAddress = "http://app.haulage.example/";
        public const string ApiAddress = BaseAddress + "api/";

        public const string GetVersion = ApiAddress + "Version";
        public const string Authenticate = ApiAddress + "Authenticate";
        public const string ValidateEmailAddress = ApiAddress + "ValidateEmailAddress";
        /// <summary>
        /// Takes every request that only posts data; the request names its own type.
        /// </summary>
        public const string PostData = ApiAddress + "PostData";
        public const string ValidateRegistration = ApiAddress + "ValidateRegistration";
        public const string RetrieveAreas = ApiAddress + "Areas";
        public const string VerifyCode = ApiAddress + "VerifyCode";
        public const string GetTotalBalance = ApiAddress + "TotalBalance";
        public const string RetrieveDeliveryDetail = ApiAddress + "DeliveryDetail";
        public const string TermsAndCondition = BaseAddress + "TermsAndCondition";
    }
}
