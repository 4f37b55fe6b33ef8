/*
 * Event and EventApiModel share the BaseEvent fields and differ only in whether variant, language
 * and event name are enums or strings. Tracker builds an Event and maps it to the string form
 * before sending.
 */
namespace CyneRex.AnalyticsNew.Models
{
    public class Event : BaseEvent
    {
        public VariantType ProductVariant { get; set; }
        public LanguageType ProductLanguage { get; set; }
        public EventType EventName { get; set; }
    }

    public class EventApiModel : BaseEvent
    {
        public string ProductVariant { get; set; }
        public string ProductLanguage { get; set; }
        public string EventName { get; set; }
    }

    public class BaseEvent
    {
        public string UserId { get; set; }
        public string HardwareId { get; set; }
        public string ProductName { get; set; }
        public string ProductApp { get; set; }
        public string ProductVersion { get; set; }
        /// <summary>
        /// Tracker's CreateEvent never sets this, so it stays 0 unless a caller fills it on an
        /// Event passed to TrackEvent(Event).
        /// </summary>
        public decimal MoneyAmount { get; set; }
        public string TestName { get; set; }
        public string Ip { get; set; }
    }
}
