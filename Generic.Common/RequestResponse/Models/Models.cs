namespace Generic.Common.RequestResponse.Models
{
    /// <summary>
    /// The latest version of each app that the back end knows.
    /// </summary>
    public class VersionControlModel
    {
        public string RiderApp { get; set; }
    }

    public class AreaModel
    {
        public long AreaId { get; set; }
        public string AreaName { get; set; }
    }
}
