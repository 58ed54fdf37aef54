/*
 * Turns processed rows into a DataTable for the preview grid: row 0 supplies the column names and
 * each later row becomes a data row, filled by position. Repeated header names are made unique by
 * appending a fixed suffix once per earlier occurrence. Title reports the number of data rows,
 * without the header.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;

namespace DataWizardNG.Presentation.WPF.ViewModels
{
    public class PreviewViewModel : INotifyPropertyChanged
    {
        private readonly IList<IList<string>> data;
        private readonly DataTable dataTable;
        /// <summary>
        /// Counts how often each header name has appeared so far.
        /// </summary>
        private readonly IDictionary<string, int> columnCount = new Dictionary<string, int>();

        public PreviewViewModel(IList<IList<string>> data)
        {
            this.data = data;
            dataTable = new DataTable();

            // The list must hold at least a header row; an empty list throws here.
            foreach (var header in data[0])
            {
                if (columnCount.ContainsKey(header))
                {
                    columnCount[header]++;
                    // Headers "A", "B", "A", "A" give columns "A", "B", "A----!@#" and
                    // "A----!@#----!@#".
                    dataTable.Columns.Add(AddDuplicateColumn(header, columnCount[header]));
                }
                else
                {
                    dataTable.Columns.Add(header);
                    columnCount.Add(header, 1);
                }
            }

            for (int i = 1; i < data.Count; i++)
                dataTable.Rows.Add(data[i].ToArray());

            OnPropertyChanged("Title");
        }

        private string AddDuplicateColumn(string column, int number)
        {
            for (int i = 1; i < number; i++)
                column += "----!@#";   // This guarantees an impossible column name in the target system and forces recognition of unique columns here

            return column;
        }

        public DataTable Data
        {
            get
            {
                return dataTable;
            }
        }

        public string Title
        {
            get
            {
                // Eleven rows in data, one being the header, give "Preview - 10 Rows".
                return "Preview - " + ((data == null) ? 0 : data.Count - 1) + " Rows";
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
