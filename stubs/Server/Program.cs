// Stand-in for the back end the app talks to (not to be had here): the API routes of
// Generic.Common's ApiConstants, the web pages the app shows (Pages.cs) and the SignalR hub
// /generichub, with real rules on its own state (Store.cs), seeded from seed.json. A customer asks
// for a delivery with POST /api/RequestDelivery; every hub client then gets ReceiveMessage.
// Settings (command line --name value, or environment): urls (default http://127.0.0.1:5080) and
// LatestVersion, the rider app's latest version (default 1.0.0, the example's own). The app's
// *.example addresses reach it through the proxy setting: Kestrel serves proxy-form requests as
// they are.
using System;
using System.IO;
using System.Text.Json;
using Generic.Common.Constants;
using Generic.Common.RequestResponse.Models;
using Generic.Common.RequestResponse.Requests;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace HaulageServer
{
    public class GenericHub : Hub
    {
    }

    public record DeliveryRequest(Party Sender, Party Receiver, long? MerchantId);

    public static class Program
    {
        public static void Main(string[] args) => Build(args).Run();

        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            if (builder.Configuration["urls"] == null)
            {
                builder.WebHost.UseUrls("http://127.0.0.1:5080");
            }
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            var seed = JsonSerializer.Deserialize<Seed>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")),
                new JsonSerializerOptions(JsonSerializerDefaults.Web) { ReadCommentHandling = JsonCommentHandling.Skip });
            var store = new Store(seed, builder.Configuration["LatestVersion"] ?? "1.0.0");
            builder.Services.AddSingleton(store);
            builder.Services.AddSignalR();

            var app = builder.Build();
            app.MapGet(PathOf(ApiConstants.GetVersion), () => new VersionControlModel { RiderApp = store.LatestVersion });
            app.MapPost(PathOf(ApiConstants.Authenticate), (AuthenticationRequest request) => store.Authenticate(request));
            app.MapPost(PathOf(ApiConstants.ValidateEmailAddress), (ValidateEmailRequest request) => store.ValidateEmail(request));
            app.MapPost(PathOf(ApiConstants.ValidateRegistration), (RegistrationRequest request) => store.ValidateRegistration(request));
            app.MapPost(PathOf(ApiConstants.PostData), async (HttpRequest request) => store.Post(await new StreamReader(request.Body).ReadToEndAsync()));
            app.MapGet(PathOf(ApiConstants.RetrieveAreas), () => store.Areas);
            app.MapGet(PathOf(ApiConstants.VerifyCode), (string code, string email) => store.Verify(code, email));
            app.MapPost(PathOf(ApiConstants.GetTotalBalance), (TotalBalanceRequest request) => store.Balance(request.ProfileId));
            app.MapGet(PathOf(ApiConstants.RetrieveDeliveryDetail), (string reference) => store.Detail(reference));
            app.MapPost("/api/RequestDelivery", async (DeliveryRequest request, IHubContext<GenericHub> hub) =>
            {
                var delivery = store.RequestDelivery(request.Sender, request.Receiver, request.MerchantId);
                await hub.Clients.All.SendAsync("ReceiveMessage", delivery.Sender.Name, $"{delivery.Reference} to {delivery.Receiver.Address}");
                return delivery;
            });
            app.MapHub<GenericHub>("/generichub");
            app.MapGet("/{page}", (string page) => Pages.Render(page, store) is string html ? Results.Content(html, "text/html") : Results.NotFound());
            return app;
        }

        private static string PathOf(string address) => new Uri(address).AbsolutePath;
    }
}
