using Newtonsoft.Json;

namespace Generic.Common.RequestResponse.Requests
{
    public abstract class BaseRequest
    {
        /// <summary>
        /// Written with the data, so one address can tell the kinds of request apart.
        /// </summary>
        public string RequestType => GetType().Name;

        public string GetSerialize() => JsonConvert.SerializeObject(this);
    }
}
