// Stand-in for Xamarin.Essentials (the served package throws on every device call off a phone):
// the members the app calls, done on this machine. Settings, read at each call:
//   ESSENTIALS_PREFERENCES  the file that keeps the preferences (default: preferences.json in the
//                           user's local application data folder)
//   ESSENTIALS_OFFLINE      set to 1 and the device has no network
//   ESSENTIALS_PHOTO        the picture file that the camera and the gallery give; unset, the user cancels
// What a phone would do with a call, a message, a map, a link or speech is printed on the console.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        private static readonly object gate = new object();

        private static string FilePath => Environment.GetEnvironmentVariable("ESSENTIALS_PREFERENCES")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "preferences.json");

        public static string Get(string key, string defaultValue) => Read().TryGetValue(key, out var value) ? value : defaultValue;

        public static bool Get(string key, bool defaultValue) => Read().TryGetValue(key, out var value) ? bool.Parse(value) : defaultValue;

        public static void Set(string key, string value) => Write(key, value);

        public static void Set(string key, bool value) => Write(key, value.ToString());

        private static Dictionary<string, string> Read()
        {
            lock (gate)
            {
                return File.Exists(FilePath)
                    ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath))
                    : new Dictionary<string, string>();
            }
        }

        private static void Write(string key, string value)
        {
            lock (gate)
            {
                var values = Read();
                values[key] = value;
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(values, Formatting.Indented));
            }
        }
    }

    public static class VersionTracking
    {
        public static void Track() { }

        /// <summary>
        /// The version of the running program, as a phone gives the installed app's.
        /// </summary>
        public static string CurrentVersion => (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Version.ToString(3);
    }

    public enum NetworkAccess { None, Internet }

    public enum ConnectionProfile { Ethernet }

    public static class Connectivity
    {
        private static bool Offline => Environment.GetEnvironmentVariable("ESSENTIALS_OFFLINE") == "1";

        public static NetworkAccess NetworkAccess => Offline ? NetworkAccess.None : NetworkAccess.Internet;

        public static IEnumerable<ConnectionProfile> ConnectionProfiles => Offline ? new ConnectionProfile[0] : new[] { ConnectionProfile.Ethernet };
    }

    public enum PermissionStatus { Denied, Granted }

    public static class Permissions
    {
        public abstract class BasePermission { }
        public class Camera : BasePermission { }
        public class Photos : BasePermission { }
        public class Media : BasePermission { }

        /// <summary>
        /// The user grants every permission asked for.
        /// </summary>
        public static Task<PermissionStatus> RequestAsync<T>() where T : BasePermission, new() => Task.FromResult(PermissionStatus.Granted);
    }

    internal static class Phone
    {
        /// <summary>
        /// Prints what the phone would do.
        /// </summary>
        internal static Task Print(string what, string text)
        {
            Console.WriteLine($"{what}: {text}");
            return Task.CompletedTask;
        }
    }

    public static class Launcher
    {
        public static Task OpenAsync(string uri) => Phone.Print("launcher", uri);
    }

    public static class TextToSpeech
    {
        public static Task SpeakAsync(string text) => Phone.Print("speech", text);
    }

    public static class PhoneDialer
    {
        public static void Open(string number) => Phone.Print("dialer", number);
    }

    public class SmsMessage
    {
        public SmsMessage(string body, string recipient)
        {
            Body = body;
            Recipient = recipient;
        }

        public string Body { get; }
        public string Recipient { get; }
    }

    public static class Sms
    {
        public static Task ComposeAsync(SmsMessage message) => Phone.Print("sms", $"{message.Recipient} {message.Body}".TrimEnd());
    }

    public class MapLaunchOptions
    {
        public string Name { get; set; }
    }

    public static class Map
    {
        public static Task OpenAsync(double latitude, double longitude, MapLaunchOptions options) =>
            Phone.Print("map", $"{options?.Name} ({latitude}, {longitude})");
    }

    public static class MainThread
    {
        /// <summary>
        /// Runs the action on the platform's main thread, where the screen is drawn.
        /// </summary>
        public static void BeginInvokeOnMainThread(Action action) => Xamarin.Forms.Device.BeginInvokeOnMainThread(action);
    }

    public class FileResult
    {
        public FileResult(string fullPath)
        {
            FullPath = fullPath;
        }

        public string FullPath { get; }
        public string ContentType => Path.GetExtension(FullPath).ToLowerInvariant() == ".png" ? "image/png" : "image/jpeg";

        // Read whole at once, so the picture is in hand when the call returns.
        public Task<Stream> OpenReadAsync() => Task.FromResult<Stream>(new MemoryStream(File.ReadAllBytes(FullPath)));
    }

    public static class MediaPicker
    {
        public static Task<FileResult> PickPhotoAsync() => Photo();

        public static Task<FileResult> CapturePhotoAsync() => Photo();

        private static Task<FileResult> Photo()
        {
            var path = Environment.GetEnvironmentVariable("ESSENTIALS_PHOTO");
            return Task.FromResult(string.IsNullOrEmpty(path) ? null : new FileResult(path));
        }
    }
}
