/*
 * Holds a header title and a page URL as two settable properties.
 */
namespace GenericMobileSample.Models
{
    public class GenericFormDetail
    {
        #region Properties
        public string HeaderTitle { get; set; }
        public string PageUrl { get; set; }
        #endregion
    }
}
