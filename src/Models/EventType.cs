/*
 * Kinds of event that Tracker reports; the member name, not its number, is what gets sent.
 */
namespace CyneRex.AnalyticsNew.Models
{
    public enum EventType
    {
        // Покупки
        NewPurchase,
        AdjacentPurchase,
        RepeatedPurchase,
        Refund,
        InternalPurchase,
        // Запуски
        FirstLaunch,
        RepeatedLaunch,
        Exit
    }
}
