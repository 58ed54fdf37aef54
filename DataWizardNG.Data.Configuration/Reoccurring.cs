/*
 * Holds a recurrence as an integer week count, nWeeks, plus one flag per weekday, the same data
 * Schedule carries, on a type that declares INotifyPropertyChanged for binding.
 */
namespace DataWizardNG.Data.Configuration
{
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Specifies how scheduling is to be done.
    /// </summary>
    public class Reoccurring : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets or sets the number of weeks.
        /// </summary>
        public int nWeeks { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether upload is to run on Sunday.
        /// Defaults to false.
        /// </summary>
        public bool Sunday { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether upload is to run on Monday.
        /// Defaults to false.
        /// </summary>
        public bool Monday { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether upload is to run on Tuesday.
        /// Defaults to false.
        /// </summary>
        public bool Tuesday { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether upload is to run on Wednesday.
        /// Defaults to false.
        /// </summary>
        public bool Wednesday { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether upload is to run on Thursday.
        /// Defaults to false.
        /// </summary>
        public bool Thursday { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether upload is to run on Friday.
        /// Defaults to false.
        /// </summary>
        public bool Friday { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether upload is to run on Saturday.
        /// Defaults to false.
        /// </summary>
        public bool Saturday { get; set; }

        /// <summary>
        /// Occurs when a property changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the PropertyChange event.
        /// </summary>
        /// <param name="propertyName">The property name.</param>
        private void OnPropertyChanged(string propertyName)
        {
            // Copy the delegate first so the check and the invocation use the same subscriber
            // list.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            // If no subscribers are attached the event is null, and nothing is raised.
            if (handler != null)
            {
                // The sender is this instance. The property name should match a declared property,
                // such as "Monday", so bound controls refresh.
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
