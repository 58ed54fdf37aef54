namespace DataWizardNG.Plugins.Target.DordeDex.BelveRelService
{
    using DataWizardNG.Plugins.Target.DordeDex.BelveRelService;
    using System;
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Xml.Serialization;
    
    
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [GeneratedCode("System.Xml", "4.0.30319.17929")]
    public class AddressbookRequest : INotifyPropertyChanged {
        
        private OverwriteType overwriteField;
        private AddressbookType addressbookField;
        
        public AddressbookRequest() {
            this.overwriteField = OverwriteType.@false;
            this.addressbookField = new AddressbookType();
        }
        
        [DefaultValue(OverwriteType.@false)]
        public OverwriteType Overwrite {
            get {
                return this.overwriteField;
            }
            set {
                this.overwriteField = value;
                this.RaisePropertyChanged("Overwrite");
            }
        }
        
        public AddressbookType Addressbook {
            get {
                return this.addressbookField;
            }
            set {
                this.addressbookField = value;
                this.RaisePropertyChanged("Addressbook");
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [GeneratedCodeAttribute("System.Xml", "4.0.30319.17929")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    public class AddressbookType : object, System.ComponentModel.INotifyPropertyChanged {
        
        private List<ContactType> contactField;
        
        private List<GroupType> groupField;
        
        public AddressbookType() {
            this.contactField = new List<ContactType>();
            this.groupField = new List<GroupType>();
        }
        
        public void AddContact(ContactType Contact) {
            this.contactField.Add(Contact);
        }

        public void AddGroup(GroupType Group)
        {
            this.groupField.Add(Group);
        }
        
        [XmlElement("Contact", Order=0)]
        public List<ContactType> Contact {
            get {
                return this.contactField;
            }
            set {
                this.contactField = value;
                this.RaisePropertyChanged("Contact");
            }
        }
        
        [XmlElement("Group", Order=1)]
        public List<GroupType> Group {
            get {
                return this.groupField;
            }
            set {
                this.groupField = value;
                this.RaisePropertyChanged("Group");
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
