/*
 * Stores the weekdays an upload runs on and the week interval NWeeks, which Upload sets to 1 and
 * GetFrequency turns into text.
 */
namespace DataWizardNG.Data.Configuration
{
    public class Schedule
    {
        public bool Sunday { get; set; }
        public bool Monday { get; set; }
        public bool Tuesday { get; set; }
        public bool Wednesday { get; set; }
        public bool Thursday { get; set; }
        public bool Friday { get; set; }
        public bool Saturday { get; set; }
        public int NWeeks { get; set; }
    }
}
