// Stand-in for Syncfusion's licence registration (not served): it keeps the key it is given and
// validates none; no stand-in control here asks for a licence.
namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        private static string licenseKey;

        public static void RegisterLicense(string key)
        {
            licenseKey = key;
        }
    }
}
