/*
 * Product edition, sent by name; NotApplicable, the first member, is the default value.
 */
namespace CyneRex.AnalyticsNew.Models
{
    public enum VariantType
    {
        NotApplicable,
        Demo,
        Lite,
        Standard,
        Pro
    }
}
