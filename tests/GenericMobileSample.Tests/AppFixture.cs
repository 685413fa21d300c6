using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using HaulageServer;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using PhoneHost;
using Xamarin.Essentials;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GenericMobileSample.Tests
{
    /// <summary>
    /// The server stand-in on a loopback port, reached through the proxy setting as the app's
    /// *.example addresses are, and the phone-platform stand-in that runs the real App.
    /// </summary>
    public sealed class AppFixture : IDisposable
    {
        public const string RiderEmail = "rider@haulage.example";
        public const string RiderPassword = "ride2024";

        private WebApplication server;
        private int port;

        public AppFixture()
        {
            StartServer();
            HttpClient.DefaultProxy = new WebProxy($"http://127.0.0.1:{port}");
            Host.Init();
        }

        public Store Store => server.Services.GetRequiredService<Store>();

        /// <summary>
        /// Opens the app; a fresh start has a new preferences file, as a new install.
        /// </summary>
        public string Start(bool fresh = true)
        {
            if (fresh)
            {
                Environment.SetEnvironmentVariable("ESSENTIALS_PREFERENCES", Path.Combine(Path.GetTempPath(), $"preferences-{Guid.NewGuid()}.json"));
            }
            Environment.SetEnvironmentVariable("ESSENTIALS_PHOTO", null);
            return Host.Start(() => new App());
        }

        /// <summary>
        /// From now on the camera and the gallery give a picture instead of being cancelled.
        /// </summary>
        public void HavePhoto()
        {
            var path = Path.Combine(Path.GetTempPath(), "photo.png");
            File.WriteAllBytes(path, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNk+M9QDwADhgGAWjR9awAAAABJRU5ErkJggg=="));
            Environment.SetEnvironmentVariable("ESSENTIALS_PHOTO", path);
        }

        /// <summary>
        /// Runs the action on the app's main thread; returns the screen after it.
        /// </summary>
        public string OnMainThread(Action action)
        {
            Xamarin.Forms.Device.BeginInvokeOnMainThread(action);
            return Do("show");
        }

        public string Do(string command) => Host.Do(command);

        /// <summary>
        /// Repeats the command until the screen shows the text, for what arrives from the network
        /// in its own time; returns the last screen.
        /// </summary>
        public string DoUntil(string command, string pattern)
        {
            var screen = Do(command);
            for (var tries = 0; tries < 50 && !Regex.IsMatch(screen, pattern); tries++)
            {
                screen = Do(command);
            }
            return screen;
        }

        public string SignIn()
        {
            Start();
            Do("tap Skip");
            Do($"type txtEmail {RiderEmail}");
            Do($"type txtPassword {RiderPassword}");
            return Do("tap Login");
        }

        /// <summary>
        /// Fills in step one of the sign-up; the form is open.
        /// </summary>
        public void FillStepOne(string email, string confirmPassword = "secret1")
        {
            Do("type txtLastName reyes");
            Do("type txtFirstName ana");
            Do("type txtMobileNo +10000000999");
            Do($"type txtEmail {email}");
            Do("type txtAddress 9 Palm Road");
            Do("type txtPassword secret1");
            Do($"type txtConfirmPassword {confirmPassword}");
            Do("pick pickArea Harbour");
        }

        /// <summary>
        /// Signs up with that email through both steps; ends on the verification page.
        /// </summary>
        public string SignUp(string email)
        {
            Start();
            Do("tap Skip");
            Do("tap REGISTER");
            FillStepOne(email);
            Do("check chkTerms");
            Do("tap Next");
            Do("type txtLicense L-123");
            Do("type txtVehicleType Motorcycle");
            Do("type txtPlateNumber ABC 123");
            return Do("tap Register");
        }

        public string LastCodeFor(string email) => Store.Outbox.Last(mail => mail.To == email).Text.Split(' ').Last();

        public void StopServer() => server.StopAsync().Wait();

        public void StartServer()
        {
            server = Program.Build(new[] { "--urls", $"http://127.0.0.1:{port}", "--LatestVersion", VersionTracking.CurrentVersion });
            server.StartAsync().Wait();
            port = new Uri(server.Urls.First()).Port;
        }

        public void Dispose() => StopServer();
    }

    [CollectionDefinition("app")]
    public class AppCollection : ICollectionFixture<AppFixture>
    {
    }
}
