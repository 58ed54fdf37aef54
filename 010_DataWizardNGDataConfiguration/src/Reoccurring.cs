/*
 * Holds a recurrence as an integer week count, nWeeks, plus one flag per weekday, the same data
 * Schedule carries, on a type that declares INotifyPropertyChanged for binding.
 */
using System.ComponentModel;

namespace DataWizardNG.Data.Configuration
{
    public class Reoccurring : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Stays 0 unless set, and nothing here forces it to be positive.
        /// </summary>
        public int nWeeks { get; set; }

        public bool Sunday { get; set; }
        public bool Monday { get; set; }
        public bool Tuesday { get; set; }
        public bool Wednesday { get; set; }
        public bool Thursday { get; set; }
        public bool Friday { get; set; }
        public bool Saturday { get; set; }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
