/*
 * Sends analytics events as JSON over HTTP POST. One lazily created Tracker holds a single
 * HttpClient. InitAnalytics stores settings in a static property that CreateEvent copies into each
 * event, so it must run before any TrackEvent call. Every TrackEvent overload ends in
 * TrackEvent(Event), which maps enums to their names, checks the user id and URL, and posts to
 * "{TrackerApiUrl}/TrackEvent".
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using CyneRex.AnalyticsNew.Models;

namespace CyneRex.AnalyticsNew
{
    public class Tracker
    {
        private static Tracker _instance;

        public static Tracker Instance => _instance ?? (_instance = new Tracker());

        /// <summary>
        /// Null until InitAnalytics runs; every TrackEvent path reads it and would throw
        /// NullReferenceException before that.
        /// </summary>
        private static TrackerInitialModel InitialModel { get; set; }

        private readonly HttpClient _httpClient = new HttpClient();

        private Tracker() { }

        public void InitAnalytics(TrackerInitialModel initialModel)
        {
            InitialModel = initialModel;
        }

        public async Task TrackEvent(EventType eventType)
        {
            var eventItem = CreateEvent();
            eventItem.EventName = eventType;

            await TrackEvent(eventItem);
        }

        public async Task TrackEvent(EventType eventType, string testName)
        {
            var eventItem = CreateEvent();
            eventItem.EventName = eventType;
            // Replaces the TestName copied from the settings, for this event only.
            eventItem.TestName = testName;

            await TrackEvent(eventItem);
        }

        public async Task TrackEvent(Event eventItem)
        {
            var apiModel = MapToApiModel(eventItem);

            // Checked after mapping, so an empty UserId from the settings or from a caller-built
            // Event fails before any request is sent.
            if (string.IsNullOrEmpty(apiModel.UserId))
            {
                throw new ArgumentException("UserId is null");
            }

            if (string.IsNullOrEmpty(InitialModel.TrackerApiUrl))
            {
                throw new ArgumentException("TrackerApiUrl is not configured in app.config");
            }

            var content = new StringContent(JsonConvert.SerializeObject(apiModel), Encoding.UTF8, "application/json");

            // ConfigureAwait(false) lets the rest of the method resume without returning to the
            // caller's synchronization context.
            var response = await _httpClient.PostAsync($"{InitialModel.TrackerApiUrl}/TrackEvent", content).ConfigureAwait(false);

            // Any non-success status becomes an exception carrying only the reason phrase; the
            // response body is not read.
            if (!response.IsSuccessStatusCode)
            {
                throw new HttpRequestException(response.ReasonPhrase);
            }
        }

        private Event CreateEvent()
        {
            return new Event
            {
                UserId = InitialModel.UserId,
                HardwareId = InitialModel.HardwareId,
                ProductName = InitialModel.ProductName,
                ProductVariant = InitialModel.Variant,
                ProductApp = InitialModel.ProductApp,
                ProductLanguage = InitialModel.ProductLanguage,
                ProductVersion = InitialModel.ProductVersion,
                TestName = InitialModel.TestName,
                Ip = InitialModel.Ip
            };
        }

        /// <summary>
        /// Enum fields become their member names through ToString, so EventType.Refund is sent as
        /// "Refund". MoneyAmount is copied unchanged.
        /// </summary>
        private EventApiModel MapToApiModel(Event eventItem)
        {
            return new EventApiModel()
            {
                UserId = eventItem.UserId,
                HardwareId = eventItem.HardwareId,
                ProductName = eventItem.ProductName,
                ProductVariant = eventItem.ProductVariant.ToString(),
                ProductApp = eventItem.ProductApp,
                ProductLanguage = eventItem.ProductLanguage.ToString(),
                ProductVersion = eventItem.ProductVersion,
                MoneyAmount = eventItem.MoneyAmount,
                TestName = eventItem.TestName,
                EventName = eventItem.EventName.ToString(),
                Ip = eventItem.Ip
            };
        }
    }
}
