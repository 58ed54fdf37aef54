/*
 * Two product kinds; ConnectNG has ordinal zero, so it is the default.
 */
namespace DataWizardNG.Data.Configuration
{
    public enum ProductTypeEnum
    {
        ConnectNG
        ,
        Teacher
    }
}
