/*
 * Kinds of contact; All has ordinal zero, so it is the default value.
 */
namespace DataWizardNG.Data.Configuration
{
    public enum ContactTypeEnum
    {
        All,
        Student,
        Faculty,
        Staff,
        Admin,
        Other,
        Resident,
        Business,
        Employee,
        Prospect
    }
}
