/*
 * Two upload kinds named like IUpload's AutoNotification and Contacts properties.
 */
namespace DataWizardNG.Data.Configuration
{
    public enum UploadTypeEnum
    {
        AutoNotification,
        Contacts,

    }
}
