/*
 * Sets up the Tracker singleton once with fixed identity and product values, then reports four
 * events in a fixed order and prints for each whether it went out or was refused. The service
 * address comes from the first argument, or a loopback default when there is none. Each event is
 * awaited before the next starts, so they go out one at a time. Send catches every exception, so a
 * refused event is printed and the rest are still sent.
 */
using System;
using System.Threading.Tasks;
using CyneRex.AnalyticsNew;
using CyneRex.AnalyticsNew.Models;

namespace Example
{
    /// <summary>
    /// Sets the tracker up once, then reports a few events to the service whose base address
    /// (with no trailing slash) is the first argument.
    /// </summary>
    public static class Program
    {
        public static async Task Main(string[] args)
        {
            // InitAnalytics has to run before any TrackEvent call; the tests expect the overloads
            // that take only an event type to send these values.
            Tracker.Instance.InitAnalytics(new TrackerInitialModel
            {
                TrackerApiUrl = args.Length > 0 ? args[0] : "http://127.0.0.1:5080",
                UserId = "user-42",
                HardwareId = "hw-0001",
                ProductName = "Example",
                Variant = VariantType.Pro,
                ProductApp = "ExampleApp",
                ProductLanguage = LanguageType.En,
                ProductVersion = "1.0.0",
                TestName = "default",
                Ip = "127.0.0.1"
            });

            await Send("FirstLaunch", () => Tracker.Instance.TrackEvent(EventType.FirstLaunch));
            await Send("RepeatedLaunch under test \"new-menu\"",
                () => Tracker.Instance.TrackEvent(EventType.RepeatedLaunch, "new-menu"));
            // This overload sends an Event built whole here, which is why user and product fields
            // are set again; the tests expect fields left unset on it to arrive null rather than
            // be taken from the init values.
            await Send("NewPurchase of 9.5", () => Tracker.Instance.TrackEvent(new Event
            {
                UserId = "user-42",
                ProductName = "Example",
                ProductVariant = VariantType.Pro,
                ProductLanguage = LanguageType.En,
                EventName = EventType.NewPurchase,
                MoneyAmount = 9.5m
            }));
            await Send("Exit", () => Tracker.Instance.TrackEvent(EventType.Exit));
        }

        /// <summary>
        /// The delegate is invoked inside the try, so an exception thrown before the returned
        /// task's first await is caught and printed just like a failed send.
        /// </summary>
        private static async Task Send(string description, Func<Task> trackEvent)
        {
            try
            {
                await trackEvent();
                Console.WriteLine($"Sent {description}");
            }
            catch (Exception e)
            {
                Console.WriteLine($"Refused {description}: {e.GetType().Name}: {e.Message}");
            }
        }
    }
}
