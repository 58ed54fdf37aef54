/*
 * Field separator choices; Comma has ordinal zero, so it is the default.
 */
namespace DataWizardNG.Data.Configuration
{
    public enum DelimiterTypeEnum
    {
        Comma,
        Tab,
        Other
    }
}
