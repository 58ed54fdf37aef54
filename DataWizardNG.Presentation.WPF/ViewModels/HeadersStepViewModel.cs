/*
 * Drives the wizard's headers step, where the user chooses whether the source has a header row and
 * steps through the source data rows to preview each column's cell value. The next and previous
 * commands change CurrentRow, then call SwapHeaderRow, which reloads the data through the source
 * plugin named in the upload's properties and copies that row's cells onto the upload's header
 * items. SwapHeaderRow also resets the two enabled flags from the new position, and every change
 * is announced through property-change notifications so bound controls refresh.
 */
using System.Collections.ObjectModel;
using System.Data;
using System.Windows;
using System.Windows.Input;
using DataWizardNG.Data.Configuration;
using DataWizardNG.Plugin.Api.Interfaces;
using DataWizardNG.Plugin.Api.Interfaces.Command;

namespace DataWizardNG.Presentation.WPF.ViewModels
{
    public class HeadersStepViewModel : UploadWizardPageViewModelBase
    {
        /// <summary>
        /// Both commands are created lazily on first access and then reused, so bindings always
        /// receive the same instance.
        /// </summary>
        private RelayCommand moveNextRowCommand;
        private RelayCommand movePreviousRowCommand;
        /// <summary>
        /// The preview starts on the first row, so only forward movement is enabled at first.
        /// </summary>
        private bool enabledNextRow = true;
        private bool enabledPreviousRow;
        private int currentRow;

        /// <summary>
        /// Zero-based index of the data row being previewed; setting it also refreshes RowText,
        /// which depends on it.
        /// </summary>
        public int CurrentRow
        {
            get { return currentRow; }
            set
            {
                currentRow = value;
                OnPropertyChanged("RowText");
            }
        }

        public string RowText
        {
            get
            {
                // Converts the zero-based index to a one-based label, so CurrentRow 0 shows "Row
                // 1".
                return "Row " + (CurrentRow + 1);
            }
        }

        public HeadersStepViewModel(IUpload upload) : base(upload)
        {
            OnPropertyChanged("HeaderItems");
        }

        public bool ContainsHeaderRow
        {
            get
            {
                return Upload.ContainsHeaderRow;
            }
            set
            {
                // Ignoring an unchanged value avoids a redundant notification.
                if(value == Upload.ContainsHeaderRow) return;
                Upload.ContainsHeaderRow = value;
                OnPropertyChanged("ContainsHeaderRow");
            }
        }

        public ObservableCollection<HeaderItem> HeaderItems
        {
            get
            {
                return Upload.Headers;
            }
            set
            {
                Upload.Headers = value;

                OnPropertyChanged("HeaderItems");
            }
        }

        /// <summary>
        /// Lets outside code make bindings re-read HeaderItems after the header collection has been
        /// changed elsewhere.
        /// </summary>
        public void HeadersChanged()
        {
            OnPropertyChanged("HeaderItems");
        }

        public override string DisplayName
        {
            get { return "Headers"; }
        }

        public override bool IsValid()
        {
            return true;
        }

        public ICommand MoveNextRowCommand
        {
            get
            {
                return moveNextRowCommand ??
                       (moveNextRowCommand =
                        new RelayCommand(() =>
                                             {
                                                 // The index is advanced before SwapHeaderRow because
                                                 // that method reads CurrentRow to pick the row to
                                                 // load.
                                                 CurrentRow++;
                                                 try
                                                 {
                                                     SwapHeaderRow();
                                                 }
                                                 catch
                                                 {
                                                     // If loading or indexing the row throws, the index
                                                     // is restored and forward movement is disabled,
                                                     // treating the failure as the end of the data.
                                                     CurrentRow--;
                                                     enabledNextRow = false;
                                                     OnPropertyChanged("MoveNextEnabled");
                                                 }
                                                 OnPropertyChanged("HeaderItems");
                                                 OnPropertyChanged("RowText");
                                             }));
            }
        }

        public ICommand MovePreviousRowCommand
        {
            get
            {
                return movePreviousRowCommand ??
                       (movePreviousRowCommand =
                        new RelayCommand(() =>
                                             {
                                                 // Same pattern as the next command, but a failure
                                                 // only restores the index and leaves the enabled
                                                 // flags as they were.
                                                 CurrentRow--;
                                                 try
                                                 {
                                                     SwapHeaderRow();
                                                 }
                                                 catch
                                                 {
                                                     CurrentRow++;
                                                 }
                                                 OnPropertyChanged("HeaderItems");
                                                 OnPropertyChanged("RowText");
                                             }));
            }
        }

        public bool MoveNextEnabled
        {
            get { return enabledNextRow; }
            set
            {
                enabledNextRow = value;
                OnPropertyChanged("MoveNextEnabled");
            }
        }

        public bool MovePreviousEnabled
        {
            get { return enabledPreviousRow; }
            set { 
                enabledPreviousRow = value;
                OnPropertyChanged("MovePreviousEnabled");
            }
        }

        /// <summary>
        /// Copies the current header items into a temporary list first, because Upload.Headers is
        /// cleared below and the same items are then refilled in their original order with new cell
        /// values.
        /// </summary>
        private void SwapHeaderRow()
        {
            var currentHeaders = new ObservableCollection<HeaderItem>();
            foreach (var header in Upload.Headers)
            {
                currentHeaders.Add(header);
            }
            // The whole data set is fetched again on each move, using the plugin whose name is
            // stored under "Name" in the upload's data source properties.
            var dataSource = PluginManager.GetSourcePluginByName(Upload.DataSourceProperties["Name"]).GetData(Upload);
            var row = dataSource[CurrentRow];

            Upload.Headers.Clear();
            foreach (var header in currentHeaders)
            {
                // Each header takes the value from its own column of the selected row.
                header.Cell = row[header.Column];
                Upload.Headers.Add(header);
            }

            // Forward movement is disabled only on the last row, for example index 9 of 10 rows.
            if (CurrentRow == dataSource.Count - 1)
            {
                enabledNextRow = false;
            }
            else
            {
                enabledNextRow = true;
            }

            // Backward movement is disabled only on the first row.
            if (CurrentRow == 0)
            {
                enabledPreviousRow = false;
            }
            else
            {
                enabledPreviousRow = true;
            }

            OnPropertyChanged("MovePreviousEnabled");
            OnPropertyChanged("MoveNextEnabled");
        }
    }
}
