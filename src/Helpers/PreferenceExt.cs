/*
 * Persists and restores small pieces of app state through Xamarin.Essentials Preferences: the
 * authentication response and the registration request as JSON strings, a registration success
 * flag, and the last active page name. Each item has a setter overload and a getter overload that
 * share one key, so a getter returns its default until the matching setter has run. A separate
 * helper asks for the camera, photos and media permissions.
 */
using Generic.Common.RequestResponse.Requests;
using Generic.Common.RequestResponse.Responses;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace GenericMobileSample.Helpers
{
    public static class PreferenceExt
    {
        public static void ProfileDetail(AuthenticationResponse response)
        {
            // The getter below must read the same key string, or it will keep returning a blank
            // response.
            Preferences.Set("ProfileDetail", JsonConvert.SerializeObject(response));
        }
        public static AuthenticationResponse ProfileDetail()
        {
            // An unset key yields an empty string, which takes the else branch and returns a new
            // default object rather than null.
            string value = Preferences.Get("ProfileDetail", string.Empty);
            if (!string.IsNullOrEmpty(value))
            {
                return JsonConvert.DeserializeObject<AuthenticationResponse>(value);
            }
            else
            {
                return new AuthenticationResponse();
            }
        }
        public static void RegistrationDetail(RegistrationRequest response)
        {
            Preferences.Set("RegistrationDetail", JsonConvert.SerializeObject(response));
        }
        public static RegistrationRequest RegistrationDetail()
        {
            string value = Preferences.Get("RegistrationDetail", string.Empty);
            if (!string.IsNullOrEmpty(value))
            {
                return JsonConvert.DeserializeObject<RegistrationRequest>(value);
            }
            else
            {
                return new RegistrationRequest();
            }
        }
        public static void IsSuccess(bool isSuccess)
        {
            Preferences.Set("RegistrationSuccess", isSuccess);
        }
        public static bool IsSuccess()
        {
            // Returns false when the flag has never been stored.
            return Preferences.Get("RegistrationSuccess", false);
        }

        public static void LastActivePage(string Page)
        {
            Preferences.Set("LastActivePage", Page);
        }
        public static string LastActivePage()
        {
            // Returns an empty string when no page has been recorded yet.
            return Preferences.Get("LastActivePage", string.Empty);
        }

        public static async Task<bool> CheckPermissions()
        {
            bool retValue = false;
            // The three requests are awaited one after another, so each prompt is shown even if an
            // earlier one was denied, and the result is true only when all three come back
            // Granted.
            var cameraStatus = await Permissions.RequestAsync<Permissions.Camera>();
            var photosStatus = await Permissions.RequestAsync<Permissions.Photos>();
            var mediaStatus = await Permissions.RequestAsync<Permissions.Media>();
            if (cameraStatus == PermissionStatus.Granted && photosStatus == PermissionStatus.Granted && mediaStatus == PermissionStatus.Granted)
            {
                retValue = true;
            }
            return retValue;
        }
    }
}
