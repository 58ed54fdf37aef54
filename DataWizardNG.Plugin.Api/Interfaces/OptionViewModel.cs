using System;
using System.ComponentModel;

namespace DataWizardNG.Plugin.Api.Interfaces
{
    /// <summary>
    /// One choice of a list shown in the wizard: its text, its value and whether it is selected.
    /// Choices sort by their sort value, then by their text.
    /// </summary>
    public class OptionViewModel<T> : INotifyPropertyChanged, IComparable<OptionViewModel<T>>
    {
        private readonly T value;
        private readonly int sortValue;
        private bool isSelected;

        public OptionViewModel(string displayName, T value, int sortValue = 0)
        {
            this.DisplayName = displayName;
            this.value = value;
            this.sortValue = sortValue;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string DisplayName { get; private set; }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                if (value == isSelected)
                    return;

                isSelected = value;
                PropertyChangedEventHandler handler = this.PropertyChanged;
                if (handler != null)
                {
                    handler(this, new PropertyChangedEventArgs("IsSelected"));
                }
            }
        }

        public T GetValue()
        {
            return value;
        }

        public int CompareTo(OptionViewModel<T> other)
        {
            int result = sortValue.CompareTo(other.sortValue);
            return result != 0 ? result : string.Compare(DisplayName, other.DisplayName, StringComparison.CurrentCulture);
        }
    }
}
