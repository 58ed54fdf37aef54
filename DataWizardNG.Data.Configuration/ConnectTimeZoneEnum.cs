/*
 * Lists the fourteen supported time zones as short codes, with default ordinals 0 to 13 that match
 * the Time Zone numbers in the member comments.
 */
namespace DataWizardNG.Data.Configuration
{
    /// <summary>
    /// Inserting or reordering members shifts those ordinals, so a numeric value saved earlier
    /// would then name a different zone.
    /// </summary>
    public enum ConnectTimeZoneEnum
    {
        ET, // Time Zone 0 Eastern Time (ET) GMT -0500 (-0400) United States & Canada
        CT, // Time Zone 1 Central Time (CT) GMT -0600 (-0500) United States & Canada
        MT, // Time Zone 2 Mountain Time (MT) GMT -0700 (-0600) United States & Canada
        PT, // Time Zone 3 Pacific Time (PT) GMT -0800 (-0700) United States & Canada
        AK, // Time Zone 4 Alaska Time (AK) GMT -0900 (-0800) United States & Canada
        HT, // Time Zone 5 Hawaii Time (HT) GMT -1000 United States & Canada
        AT, // Time Zone 6 Atlantic Time (AT) GMT -0400 United States & Canada (includes Puerto Rico)
        AZ, // Time Zone 7 Arizona Time (no observance of Daylight Saving Time) GMT -0700 United States & Canada
        GMT, // Time Zone 8 Greenwich Mean Time (GMT) UK
        /// <summary>
        /// Each North American member covers both its standard and daylight offsets, but Australian
        /// standard and daylight times are separate members.
        /// </summary>
        AWST, // Time Zone 9 Australia Western Standard Time (AWST) GMT +0800 Australasia & Asia-Pacific
        ACDT, // TimeZone 10 Australia Central Daylight Time (ACDT) GMT +1030 Australasia & Asia-Pacific
        ACST, // Time Zone 11 Australia Central Standard Time (ACST) GMT +0930 Australasia & Asia-Pacific
        AEST, // Time Zone 12 Australia Eastern Standard Time (AEST) GMT +1000 Australasia & Asia-Pacific
        AEDT, // Time Zone 13 Australia Eastern Daylight Time (AEDT) GMT +1100 Australasia & Asia-Pacific
    }
}
