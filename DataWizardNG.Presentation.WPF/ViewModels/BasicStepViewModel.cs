/*
 * Drives the basic page of the upload wizard: the upload's name, credentials, target product, data
 * source and upload type. Text fields write straight through to the upload. The three choices are
 * option lists built from the plugins that PluginManager reports. The product and data-source
 * lists are built once, while the upload-type list is rebuilt whenever the product changes,
 * because its entries come from the selected target plugin. Choosing a product or an upload type
 * rebuilds the upload's column headers from the source plugin when a data source name is stored,
 * and each choice raises its own event for the host. IsValid marks every missing required field
 * "Required." through IDataErrorInfo.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using DataWizardNG.Data.Configuration;
using DataWizardNG.Plugin.Api.Interfaces;
using DataWizardNG.Plugins.Api.Interfaces;
using DataWizardNG.Plugins.Api;

namespace DataWizardNG.Presentation.WPF.ViewModels
{
    public class BasicStepViewModel : UploadWizardPageViewModelBase, IDataErrorInfo
    {
        /// <summary>
        /// Selected options. Each is null until the constructor finds a stored match or the user
        /// chooses one.
        /// </summary>
        private OptionViewModel<string> productType;
        private OptionViewModel<string> uploadType;

        private OptionViewModel<string> dataSource;

        private ReadOnlyCollection<OptionViewModel<string>> availableProductTypes;
        /// <summary>
        /// Replaced with a new collection each time the product changes, and the ProductType setter
        /// then announces AvailableUploadTypes so bindings pick up the new instance.
        /// </summary>
        private ObservableCollection<OptionViewModel<string>> availableUploadTypes;
        private ReadOnlyCollection<OptionViewModel<string>> availableDataSources;

        /// <summary>
        /// These events are invoked without a null check, so each needs a subscriber before the
        /// matching setter runs.
        /// </summary>
        public event EventHandler UploadTypeChanged;
        public event EventHandler DataSourceChanged;
        public event EventHandler ProductTypeChanged;

        /// <summary>
        /// Set only during IsValid, so the indexer reports errors only during a validation pass.
        /// </summary>
        private bool processingErrors;
        public BasicStepViewModel(IUpload upload) : base(upload)
        {
            // initialize selections from the current upload settings
            if (upload.ProductType != null)
            {
                // Reading AvailableProductTypes builds that list here. First throws if the stored
                // product matches no target plugin option.
                this.productType = this.AvailableProductTypes
                                       .Where(x => x.GetValue() == upload.ProductType)
                                       .First();
            }

            if (upload.UploadType != null )
            {
                // CreateAvailableUploadTypes reads Upload.ProductType rather than the productType
                // field, so this lookup works from the stored product alone. First throws if the
                // stored upload type is not among that product's types.
                this.uploadType = this.AvailableUploadTypes
                                      .Where(x => x.GetValue() == upload.UploadType)
                                      .First();
            }

            // Data sources are matched by DisplayName, because that is what the DataSource setter
            // stores under "Name".
            if (upload.DataSourceProperties["Name"] != string.Empty)
            {
                this.dataSource = this.AvailableDataSources
                                      .Where(x => x.DisplayName == upload.DataSourceProperties["Name"])
                                      .First();
            }
        }

        #region IDataErrorInfo Members

        public string Error
        {
            get { return null; }
        }

        public string this[string columnName]
        {
            get
            {
                string result = null;

                // Each recognised property name gets "Required." only while processingErrors is
                // set. Unknown names, and any query outside IsValid, yield null.
                if (columnName == "Name")
                {
                    if (string.IsNullOrEmpty(this.Name) && processingErrors)
                    {
                        result = "Required.";
                    }
                }
                if (columnName == "ProductType")
                {
                    if (this.ProductType == null && processingErrors)
                    {
                        result = "Required.";
                    }
                }
                if (columnName == "DataSource")
                {
                    // A data source counts as missing when it is unset or when its value is the
                    // empty string.
                    if ((this.DataSource == null || this.DataSource.GetValue() == string.Empty) && processingErrors)
                    {
                        result = "Required.";
                    }
                }
                if (columnName == "UploadType")
                {
                    if (this.UploadType == null && processingErrors)
                    {
                        result = "Required.";
                    }
                }

                if (columnName == "Username")
                {
                    if (string.IsNullOrEmpty(this.Username) && processingErrors)
                    {
                        result = "Required.";
                    }
                }

                if (columnName == "Password")
                {
                    if (string.IsNullOrEmpty(this.Password) && processingErrors)
                    { 
                        result = "Required.";
                    }
                }

                return result;
            }
        }

        #endregion

        #region Binding properties

        public string Name
        {
            get { return this.Upload.Name; }
            // The setter also announces NameLabelVisible, because the placeholder label depends on
            // whether Name is empty.
            set
            {
                if (value == this.Upload.Name) return;

                this.Upload.Name = value;
                this.OnPropertyChanged("Name");
                this.OnPropertyChanged("NameLabelVisible");
            }
        }

        public Visibility NameLabelVisible
        {
            get
            {
                // A null or empty name shows the placeholder.
                if (this.Name != null && this.Name.Length > 0)
                {
                    return Visibility.Hidden;
                }
                return Visibility.Visible;
            }
        }

        public string Username
        {
            get { return this.Upload.Username; }
            set
            {
                if (value == this.Upload.Username) return;

                this.Upload.Username = value;
                this.OnPropertyChanged("Username");
                this.OnPropertyChanged("UsernameLabelVisible");
            }
        }

        public Visibility UsernameLabelVisible
        {
            get
            {
                // Length is read without a null check, so this getter, and PasswordLabelVisible
                // likewise, expect the stored value to be non-null.
                if (this.Username.Length > 0)
                {
                    return Visibility.Hidden;
                }
                return Visibility.Visible;
            }
        }

        public string Password
        {
            get { return this.Upload.Password; }
            set
            {
                if (value == this.Upload.Password) return;

                this.Upload.Password = value;

                this.OnPropertyChanged("Password");
                this.OnPropertyChanged("PasswordLabelVisible");
            }
        }

        public Visibility PasswordLabelVisible
        {
            get
            {
                if (this.Password.Length > 0)
                {
                    return Visibility.Hidden;
                }
                return Visibility.Visible;
            }
        }

        public OptionViewModel<string> ProductType
        {
            get { return this.productType; }
            // The value must be non-null, since GetValue is called on it. Order matters here:
            // Upload.ProductType is written before CreateAvailableUploadTypes, which reads it to
            // find the target plugin's upload types.
            set
            {
                if (value == this.productType) return;

                this.productType = value;

                this.Upload.ProductType = value.GetValue();

                // reinitialize Upload Type options based on Product Type
                this.CreateAvailableUploadTypes();

                // add headers
                if (this.Upload.DataSourceProperties.Keys.Contains("Name") &&
                   !string.IsNullOrWhiteSpace(this.Upload.DataSourceProperties["Name"]))

                    AddHeaders(this.Upload, PluginManager.GetTargetPluginByName(value.GetValue()), PluginManager.GetSourcePluginByName(this.Upload.DataSourceProperties["Name"]));

                // UsernameLabel and PasswordLabel embed the product's display name, and
                // AvailableUploadTypes now refers to a new collection, so all of them are
                // re-announced.
                this.OnPropertyChanged("ProductTypeLabelVisible");
                this.OnPropertyChanged("UsernameLabel");
                this.OnPropertyChanged("PasswordLabel");
                this.OnPropertyChanged("AvailableUploadTypes");

                // notify the host object we have succesfully changed the product type
                ProductTypeChanged(this, null);
            }
        }

        /// <summary>
        /// Rebuilds upload.Headers only when DataSourcePropertiesChanged is true. It clears them,
        /// then adds one HeaderItem per entry in the first row of the source data, along with its
        /// column index and the target plugin's headers. A first row of "Id","Email" yields
        /// HeaderItem("Id", 0, ...) and HeaderItem("Email", 1, ...).
        /// </summary>
        private void AddHeaders(IUpload upload, ITargetPlugin targetPlugin, ISourcePlugin sourcePlugin)
        {
            if (upload == null || !upload.DataSourcePropertiesChanged) return;

            upload.Headers.Clear();

            try
            {
                // GetData and GetHeaders are called again on every iteration. Any exception,
                // including one from a null plugin, is swallowed, which leaves Headers empty or
                // partly filled.
                for (int i = 0; i < sourcePlugin.GetData(upload)[0].Count; i++)
                {
                    upload.Headers.Add(new HeaderItem(sourcePlugin.GetData(upload)[0][i], i, targetPlugin.GetHeaders(upload)));
                }
            }
            catch { }
        }

        public Visibility ProductTypeLabelVisible
        {
            get
            {
                if (this.ProductType == null) return Visibility.Visible;
                return Visibility.Hidden;
            }
        }

        public ReadOnlyCollection<OptionViewModel<string>> AvailableProductTypes
        {
            get
            {
                if (this.availableProductTypes == null)
                    this.CreateAvailableProductTypes();

                return this.availableProductTypes;
            }
        }

        /// <summary>
        /// Creates one option per target plugin, shown by DisplayName and keyed by Name, which is
        /// the form Upload.ProductType stores.
        /// </summary>
        private void CreateAvailableProductTypes()
        {
            var targetPlugins = PluginManager.GetTargetPlugins();

            var types = new List<OptionViewModel<string>>();

            foreach (ITargetPlugin plugin in targetPlugins)
            {
                types.Add(new OptionViewModel<string>(plugin.DisplayName, plugin.Name));
            }

            types.Sort();
            // After sorting, the items at index 2 and 3 swap places when there are four or more.
            if (types.Count >= 4)
                types.Reverse(2, 2);

            this.availableProductTypes =
                new ReadOnlyCollection<OptionViewModel<string>>(types);
        }

        public string UsernameLabel
        {
            get
            {
                // For a product shown as "Target" this gives "Target Username"; with no product it
                // is just "Username". PasswordLabel builds its text the same way.
                return ( this.ProductType != null ? this.ProductType.DisplayName + " " : string.Empty ) + "Username";   
            }
        }

        public bool NameHasError { get; set; }

        public string PasswordLabel
        {
            get
            {
                return ( this.ProductType != null ? this.ProductType.DisplayName + " " : string.Empty) + "Password";
            }
        }

        public OptionViewModel<string> DataSource
        {
            get { return this.dataSource; }
            // The value must be non-null, since its DisplayName is stored. DataSourceLabelVisible
            // is announced only when the stored name was empty before this change, that is, on the
            // first choice from nothing.
            set
            {
                if (value == this.dataSource) return;

                this.dataSource = value;

                if (this.Upload.DataSourceProperties["Name"] == string.Empty)
                    this.OnPropertyChanged("DataSourceLabelVisible");

                // DisplayName is stored, not GetValue. The constructor lookup and the IsSelected
                // check in CreateAvailableDataSources rely on this.
                this.Upload.DataSourceProperties["Name"] = this.dataSource.DisplayName;

                // raise DataSourceChanged
                this.DataSourceChanged(this, null);
            }
        }

        public Visibility DataSourceLabelVisible
        {
            get
            {
                if (this.DataSource == null) return Visibility.Visible;
                return Visibility.Hidden;
            }
        }

        public ReadOnlyCollection<OptionViewModel<string>> AvailableDataSources
        {
            get
            {
                if (this.availableDataSources == null)
                    this.CreateAvailableDataSources();

                return this.availableDataSources;
            }
        }

        /// <summary>
        /// Creates one option per source plugin. The option whose DisplayName equals the stored
        /// "Name" starts selected, matching the way the DataSource setter stores it.
        /// </summary>
        private void CreateAvailableDataSources()
        {
            var types = new List<OptionViewModel<string>>();

            var sourcePlugins = PluginManager.GetSourcePlugins();

            foreach (ISourcePlugin plugin in sourcePlugins)
            {
                types.Add(new OptionViewModel<string>(plugin.DisplayName, plugin.Name));
            }

            foreach (var type in types)
            {
                if (type.DisplayName == this.Upload.DataSourceProperties["Name"])
                    type.IsSelected = true;
            }

            types.Sort();

            this.availableDataSources =
                new ReadOnlyCollection<OptionViewModel<string>>(types);
        }

        public OptionViewModel<string> UploadType
        {
            get { return this.uploadType; }
            // The value must be non-null. Headers are rebuilt only when a data source name is
            // stored, and UploadTypeChanged is then raised for the host.
            set
            {
                if (value == this.uploadType) return;

                this.uploadType = value;
                this.Upload.UploadType = value.GetValue();

                // add headers
                if (this.Upload.DataSourceProperties.Keys.Contains("Name") &&
                   !string.IsNullOrWhiteSpace(this.Upload.DataSourceProperties["Name"]))
                    AddHeaders(this.Upload, PluginManager.GetTargetPluginByName(this.Upload.ProductType), PluginManager.GetSourcePluginByName(this.Upload.DataSourceProperties["Name"]));

                this.OnPropertyChanged("UploadTypeLabelVisible");

                // fire property changed event
                this.UploadTypeChanged(this, null);
            }
        }

        public Visibility UploadTypeLabelVisible
        {
            get
            {
                if (this.UploadType == null) return Visibility.Visible;
                return Visibility.Hidden;
            }
        }

        public ObservableCollection<OptionViewModel<string>> AvailableUploadTypes
        {
            get
            {
                if (this.availableUploadTypes == null)
                    this.CreateAvailableUploadTypes();

                return this.availableUploadTypes;
            }
        }
        /// <summary>
        /// Asks the plugin named by Upload.ProductType for its upload types; if no plugin is found,
        /// the list is empty. Each string serves as both display text and value, and the one equal
        /// to the stored upload type starts selected.
        /// </summary>
        private void CreateAvailableUploadTypes()
        {
            var types = new List<OptionViewModel<string>>();

            ITargetPlugin selectedProductType = PluginManager.GetTargetPluginByName(this.Upload.ProductType);

            if (selectedProductType != null)
            {
                foreach (string type in selectedProductType.UploadTypes)
                {
                    types.Add(new OptionViewModel<string>(type, type));
                }
            }

            foreach (var type in types)
            {
                if (type.GetValue() == this.Upload.UploadType)
                    type.IsSelected = true;

                type.PropertyChanged += this.OnPropertyTypeOptionPropertyChanged;
            }

            types.Sort();

            // A new collection is created on every call, which is why the ProductType setter
            // announces AvailableUploadTypes.
            this.availableUploadTypes = new ObservableCollection<OptionViewModel<string>>(types);
        }

        void OnPropertyTypeOptionPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        #endregion

        public override string DisplayName
        {
            get
            {
                return "Basic";
            }
        }

        /// <summary>
        /// Checks every required field without stopping at the first failure. It raises
        /// PropertyChanged for each missing field while processingErrors is set, so all errors
        /// appear together.
        /// </summary>
        public override bool IsValid()
        {
            bool hasErrors = false;

            processingErrors = true;

            // validate required fields

            if (this.Name == string.Empty)
            {
                hasErrors = true;
                this.OnPropertyChanged("Name");
            }
            if (this.ProductType == null)
            {
                hasErrors = true;
                this.OnPropertyChanged("ProductType");
            }
            if (this.DataSource == null)
            {
                hasErrors = true;
                this.OnPropertyChanged("DataSource");
            }
            if (this.UploadType == null)
            {
                hasErrors = true;
                this.OnPropertyChanged("UploadType");
            }
            // Name, Username and Password count as missing here only when they equal the empty
            // string; a null value passes this check.
            if (this.Username == string.Empty)
            {
                hasErrors = true;
                this.OnPropertyChanged("Username");
            }
            if (this.Password == string.Empty)
            {
                hasErrors = true;
                this.OnPropertyChanged("Password");
            }

            // Cleared again, so the indexer returns null on later re-reads until the next IsValid.
            processingErrors = false;

            // invert to return a boolean indicating whether the control is valid or not.
            return !hasErrors;
        }
    }
}
