/*
 * Settings passed to Tracker.InitAnalytics. CreateEvent copies every field except TrackerApiUrl
 * into each new event, and TrackEvent uses TrackerApiUrl as the base of the post address.
 */
namespace CyneRex.AnalyticsNew.Models
{
    public class TrackerInitialModel
    {
        public string TrackerApiUrl { get; set; }
        public string UserId { get; set; }
        public string HardwareId { get; set; }
        public string ProductName { get; set; }
        public VariantType Variant { get; set; }
        public string ProductApp { get; set; }
        public LanguageType ProductLanguage { get; set; }
        public string ProductVersion { get; set; }
        public string TestName { get; set; }
        public string Ip { get; set; }
    }
}
