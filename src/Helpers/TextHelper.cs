/*
 * Adds a string extension that title-cases text using the current thread's culture.
 */
using System.Threading;

namespace GenericMobileSample.Helpers
{
    public static class TextHelper
    {
        public static string ToProperCase(this string text)
        {
            return Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(text);
        }
    }
}
