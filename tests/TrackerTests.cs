using System;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;
using CyneRex.AnalyticsNew;
using CyneRex.AnalyticsNew.Models;
using Newtonsoft.Json;
using TrackingServiceStub;
using Xunit;

namespace CyneRex.AnalyticsNew.Tests
{
    /// <summary>
    /// Every test of the Tracker singleton, against the stand-in service on a free loopback port.
    /// </summary>
    public class TrackerTests : IDisposable
    {
        private readonly string _baseUrl;
        private readonly TrackingService _service;

        public TrackerTests()
        {
            // Binding port 0 lets the system choose a free port; the listener is stopped again
            // right away so the HttpListener can take that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            _baseUrl = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}";
            listener.Stop();
            // HttpListener prefixes must end with "/", while _baseUrl has none because it is also
            // given to Tracker as TrackerApiUrl, which is written without a trailing slash.
            _service = new TrackingService(_baseUrl + "/");
        }

        public void Dispose()
        {
            // Closing the listener makes the service's Listen loop return and releases the port.
            _service.Dispose();
        }

        [Fact]
        public async Task TrackEventSendsTheInitialValuesWithEnumNames()
        {
            Tracker.Instance.InitAnalytics(Model());

            await Tracker.Instance.TrackEvent(EventType.FirstLaunch);

            // With strict set, every property of EventApiModel is compared, so one not set here,
            // such as MoneyAmount, must arrive at its default; the enums are expected as their
            // names, "Pro" and "En".
            Assert.Equivalent(new EventApiModel
            {
                UserId = "user-1",
                HardwareId = "hw-1",
                ProductName = "Product",
                ProductVariant = "Pro",
                ProductApp = "App",
                ProductLanguage = "En",
                ProductVersion = "1.2.3",
                TestName = "model-test",
                EventName = "FirstLaunch",
                Ip = "127.0.0.1"
            }, SingleReceived(), strict: true);
        }

        [Fact]
        public async Task TrackEventWithTestNameReplacesTheModelsTestName()
        {
            Tracker.Instance.InitAnalytics(Model());

            // The given test name is expected to replace "model-test" from the model.
            await Tracker.Instance.TrackEvent(EventType.RepeatedLaunch, "given-test");

            var received = SingleReceived();
            Assert.Equal("given-test", received.TestName);
            Assert.Equal("RepeatedLaunch", received.EventName);
        }

        [Fact]
        public async Task TrackEventSendsTheCallersEventWithItsAmount()
        {
            Tracker.Instance.InitAnalytics(Model());

            await Tracker.Instance.TrackEvent(new Event
            {
                UserId = "buyer",
                EventName = EventType.NewPurchase,
                MoneyAmount = 9.5m
            });

            var received = SingleReceived();
            Assert.Equal("buyer", received.UserId);
            // HardwareId is expected to be null rather than "hw-1", because the Event sent here
            // never sets it.
            Assert.Null(received.HardwareId);
            Assert.Equal("NewPurchase", received.EventName);
            Assert.Equal(9.5m, received.MoneyAmount);
        }

        [Fact]
        public async Task TrackEventRefusesWhatCannotBeSent()
        {
            var model = Model();
            model.UserId = "";
            Tracker.Instance.InitAnalytics(model);
            await Assert.ThrowsAsync<ArgumentException>(() => Tracker.Instance.TrackEvent(EventType.Exit));

            model = Model();
            model.TrackerApiUrl = "";
            Tracker.Instance.InitAnalytics(model);
            await Assert.ThrowsAsync<ArgumentException>(() => Tracker.Instance.TrackEvent(EventType.Exit));

            model.TrackerApiUrl = _baseUrl + "/";
            Tracker.Instance.InitAnalytics(model);
            var error = await Assert.ThrowsAsync<HttpRequestException>(() => Tracker.Instance.TrackEvent(EventType.Exit));
            Assert.Equal("Not Found", error.Message);

            // Nothing may be recorded: the first two calls are refused, and the 404 is answered
            // before anything is queued.
            Assert.Empty(_service.Received);
        }

        /// <summary>
        /// A new model on each call, so a test that changes one leaves the others untouched.
        /// </summary>
        private TrackerInitialModel Model()
        {
            return new TrackerInitialModel
            {
                TrackerApiUrl = _baseUrl,
                UserId = "user-1",
                HardwareId = "hw-1",
                ProductName = "Product",
                Variant = VariantType.Pro,
                ProductApp = "App",
                ProductLanguage = LanguageType.En,
                ProductVersion = "1.2.3",
                TestName = "model-test",
                Ip = "127.0.0.1"
            };
        }

        private EventApiModel SingleReceived()
        {
            // Assert.Single fails unless exactly one event arrived; the event's enum fields are
            // read as strings.
            return JsonConvert.DeserializeObject<EventApiModel>(Assert.Single(_service.Received));
        }
    }
}
