/*
 * One static HttpClient serves every instance, so connections are reused across calls. Each reply
 * is checked before its body is read: a non-success status faults the task with
 * HttpRequestException, and otherwise the body text is deserialized into T with Newtonsoft.
 */
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Generic.Common.Services
{
    public interface IGenericRepository
    {
        Task<T> GetAsync<T>(string uri);
        Task<T> PostAsync<T>(string uri, string json);
    }

    /// <summary>
    /// JSON over HTTP. The client takes the system's proxy setting.
    /// </summary>
    public class GenericRepository : IGenericRepository
    {
        private static readonly HttpClient client = new HttpClient();

        public async Task<T> GetAsync<T>(string uri)
        {
            return await ReadAsync<T>(await client.GetAsync(uri));
        }

        public async Task<T> PostAsync<T>(string uri, string json)
        {
            // The caller passes JSON already serialized, and it is sent as is in UTF-8.
            return await ReadAsync<T>(await client.PostAsync(uri, new StringContent(json, Encoding.UTF8, "application/json")));
        }

        private static async Task<T> ReadAsync<T>(HttpResponseMessage response)
        {
            response.EnsureSuccessStatusCode();
            return JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync());
        }
    }
}
