/*
 * Fixed outcome colours; EmptyValidationColorConverter paints failing entries with ErrorColor.
 */
using Xamarin.Forms;

namespace GMobileLibrary.XamarinForms.Constants
{
    public static class CustomColors
    {
        public static readonly Color SuccessColor = Color.FromHex("#2E7D32");
        public static readonly Color ErrorColor = Color.FromHex("#C62828");
    }
}
