namespace GMobileLibrary.XamarinForms.Enums
{
    /// <summary>
    /// How a page opens: Popup over everything, Home on the Home tab, Top and LoginPage as the new
    /// root that back can't leave.
    /// </summary>
    public enum PageTypes
    {
        Popup,
        Home,
        Top,
        LoginPage
    }
}
