/*
 * Product language; Tracker sends the member name, such as "Ru", as text.
 */
namespace CyneRex.AnalyticsNew.Models
{
    public enum LanguageType
    {
        Ru,
        En,
        Cn
    }
}
