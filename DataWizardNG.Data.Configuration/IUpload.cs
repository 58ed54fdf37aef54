/*
 * Describes one upload definition: its identity and enabled flag, product and upload kinds held as
 * strings, an auto-notification or contact payload, data source settings, start date and time,
 * credentials, header rows and schedule. ToUploadItem turns it into an UploadItem, optionally
 * given one to start from.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Collections.Generic;


namespace DataWizardNG.Data.Configuration
{
    public interface IUpload
    {
        Guid Id { get; set; }
        bool Enabled { get; set; }

        string Name { get; set; }

        string ProductType { get; set; }

        string UploadType { get; set; }
        
        AutoNotification AutoNotification { get; set; }

        Contacts Contacts { get; set; }

        IDictionary<string, string> DataSourceProperties { get; set; }

        DateTime StartDate { get; set; }
        DateTime StartTime { get; set; }
        /// <summary>
        /// The interface does not inherit INotifyPropertyChanged, so this event lets code holding
        /// an IUpload subscribe without a cast.
        /// </summary>
        event PropertyChangedEventHandler PropertyChanged;

        string Username { get; set; }

        string Password { get; set; }

        ObservableCollection<HeaderItem> Headers { get; set; }

        bool ContainsHeaderRow { get; set; }

        Schedule Schedule { get; set; }

        UploadItem ToUploadItem(UploadItem uploadItem = null);


        bool DataSourcePropertiesChanged { get; set; }

    }
}
