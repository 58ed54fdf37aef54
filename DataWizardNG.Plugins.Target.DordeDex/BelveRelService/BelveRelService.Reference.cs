namespace DataWizardNG.Plugins.Target.DordeDex.BelveRelService {
    using System.Xml.Serialization;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class AddressbookRequest : object, System.ComponentModel.INotifyPropertyChanged {
        
        private OverwriteType overwriteField;
        
        private AddressbookType addressbookField;
        
        public AddressbookRequest() {
            this.overwriteField = OverwriteType.@false;
            this.addressbookField = new AddressbookType();
        }
        
        [System.ComponentModel.DefaultValueAttribute(OverwriteType.@false)]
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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class AddressbookType : object, System.ComponentModel.INotifyPropertyChanged {
        
        private System.Collections.Generic.List<ContactType> contactField;
        
        private System.Collections.Generic.List<GroupType> groupField;
        
        public AddressbookType() {
            this.contactField = new System.Collections.Generic.List<ContactType>();
            this.groupField = new System.Collections.Generic.List<GroupType>();
        }

        public void AddContact(ContactType Contact)
        {
            this.contactField.Add(Contact);
        }

        public void AddGroup(GroupType Group)
        {
            this.groupField.Add(Group);
        }
        
        [System.Xml.Serialization.XmlElementAttribute("Contact", Order=0)]
        public System.Collections.Generic.List<ContactType> Contact {
            get {
                return this.contactField;
            }
            set {
                this.contactField = value;
                this.RaisePropertyChanged("Contact");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("Group", Order=1)]
        public System.Collections.Generic.List<GroupType> Group {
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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ContactType : object, System.ComponentModel.INotifyPropertyChanged {
        
        private bool removeField;
        
        private ContactDetailsType contactDetailsField;
        
        private System.Collections.Generic.List<GroupDetailsType> associatedGroupsField;
        
        private System.Collections.Generic.List<GroupDetailsType> disassociatedGroupsField;
        
        private System.Collections.Generic.List<ContactDetailsType> associatedParentsField;
        
        private System.Collections.Generic.List<ContactDetailsType> disassociatedParentsField;
        
        public ContactType() {
            this.removeField = false;
            this.contactDetailsField = new ContactDetailsType();
            this.associatedGroupsField = new System.Collections.Generic.List<GroupDetailsType>();
            this.disassociatedGroupsField = new System.Collections.Generic.List<GroupDetailsType>();
            this.associatedParentsField = new System.Collections.Generic.List<ContactDetailsType>();
            this.disassociatedParentsField = new System.Collections.Generic.List<ContactDetailsType>();
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool Remove {
            get {
                return this.removeField;
            }
            set {
                this.removeField = value;
                this.RaisePropertyChanged("Remove");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public ContactDetailsType ContactDetails {
            get {
                return this.contactDetailsField;
            }
            set {
                this.contactDetailsField = value;
                this.RaisePropertyChanged("ContactDetails");
            }
        }
        
        [System.Xml.Serialization.XmlArrayAttribute(Order=2)]
        [System.Xml.Serialization.XmlArrayItemAttribute("GroupDetails", IsNullable=false)]
        public System.Collections.Generic.List<GroupDetailsType> AssociatedGroups {
            get {
                return this.associatedGroupsField;
            }
            set {
                this.associatedGroupsField = value;
                this.RaisePropertyChanged("AssociatedGroups");
            }
        }
        
        [System.Xml.Serialization.XmlArrayAttribute(Order=3)]
        [System.Xml.Serialization.XmlArrayItemAttribute("GroupDetails", IsNullable=false)]
        public System.Collections.Generic.List<GroupDetailsType> DisassociatedGroups {
            get {
                return this.disassociatedGroupsField;
            }
            set {
                this.disassociatedGroupsField = value;
                this.RaisePropertyChanged("DisassociatedGroups");
            }
        }
        
        [System.Xml.Serialization.XmlArrayAttribute(Order=4)]
        [System.Xml.Serialization.XmlArrayItemAttribute("ContactDetails", IsNullable=false)]
        public System.Collections.Generic.List<ContactDetailsType> AssociatedParents {
            get {
                return this.associatedParentsField;
            }
            set {
                this.associatedParentsField = value;
                this.RaisePropertyChanged("AssociatedParents");
            }
        }
        
        [System.Xml.Serialization.XmlArrayAttribute(Order=5)]
        [System.Xml.Serialization.XmlArrayItemAttribute("ContactDetails", IsNullable=false)]
        public System.Collections.Generic.List<ContactDetailsType> DisassociatedParents {
            get {
                return this.disassociatedParentsField;
            }
            set {
                this.disassociatedParentsField = value;
                this.RaisePropertyChanged("DisassociatedParents");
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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ContactDetailsType : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string uniqueIdField;
        
        private string firstnameField;
        
        private string lastnameField;
        
        private string phonenumberField;
        
        private string emailField;
        
        private GenderType genderField;
        
        private bool genderFieldSpecified;
        
        private string houseNumberField;
        
        private string address1Field;
        
        private string address2Field;
        
        private string cityField;
        
        private string countyField;
        
        private string countryField;
        
        private string postcodeField;
        
        private System.DateTime dOBField;
        
        private bool dOBFieldSpecified;
        
        private string notesField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string UniqueId {
            get {
                return this.uniqueIdField;
            }
            set {
                this.uniqueIdField = value;
                this.RaisePropertyChanged("UniqueId");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string Firstname {
            get {
                return this.firstnameField;
            }
            set {
                this.firstnameField = value;
                this.RaisePropertyChanged("Firstname");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string Lastname {
            get {
                return this.lastnameField;
            }
            set {
                this.lastnameField = value;
                this.RaisePropertyChanged("Lastname");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string Phonenumber {
            get {
                return this.phonenumberField;
            }
            set {
                this.phonenumberField = value;
                this.RaisePropertyChanged("Phonenumber");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string Email {
            get {
                return this.emailField;
            }
            set {
                this.emailField = value;
                this.RaisePropertyChanged("Email");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public GenderType Gender {
            get {
                return this.genderField;
            }
            set {
                this.genderField = value;
                this.RaisePropertyChanged("Gender");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool GenderSpecified {
            get {
                return this.genderFieldSpecified;
            }
            set {
                this.genderFieldSpecified = value;
                this.RaisePropertyChanged("GenderSpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public string HouseNumber {
            get {
                return this.houseNumberField;
            }
            set {
                this.houseNumberField = value;
                this.RaisePropertyChanged("HouseNumber");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public string Address1 {
            get {
                return this.address1Field;
            }
            set {
                this.address1Field = value;
                this.RaisePropertyChanged("Address1");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public string Address2 {
            get {
                return this.address2Field;
            }
            set {
                this.address2Field = value;
                this.RaisePropertyChanged("Address2");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public string City {
            get {
                return this.cityField;
            }
            set {
                this.cityField = value;
                this.RaisePropertyChanged("City");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=10)]
        public string County {
            get {
                return this.countyField;
            }
            set {
                this.countyField = value;
                this.RaisePropertyChanged("County");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=11)]
        public string Country {
            get {
                return this.countryField;
            }
            set {
                this.countryField = value;
                this.RaisePropertyChanged("Country");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=12)]
        public string Postcode {
            get {
                return this.postcodeField;
            }
            set {
                this.postcodeField = value;
                this.RaisePropertyChanged("Postcode");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="date", Order=13)]
        public System.DateTime DOB {
            get {
                return this.dOBField;
            }
            set {
                this.dOBField = value;
                this.RaisePropertyChanged("DOB");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DOBSpecified {
            get {
                return this.dOBFieldSpecified;
            }
            set {
                this.dOBFieldSpecified = value;
                this.RaisePropertyChanged("DOBSpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=14)]
        public string Notes {
            get {
                return this.notesField;
            }
            set {
                this.notesField = value;
                this.RaisePropertyChanged("Notes");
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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class GroupType : object, System.ComponentModel.INotifyPropertyChanged {
        
        private bool removeField;
        
        private GroupDetailsType groupDetailsField;
        
        private System.Collections.Generic.List<ContactDetailsType> associatedContactsField;
        
        private System.Collections.Generic.List<ContactDetailsType> disassociatedContactsField;
        
        private System.Collections.Generic.List<GroupType> subGroupsField;
        
        private System.Collections.Generic.List<GroupType> disassociatedSubGroupsField;
        
        public GroupType() {
            this.removeField = false;
            this.groupDetailsField = new GroupDetailsType();
            this.associatedContactsField = new System.Collections.Generic.List<ContactDetailsType>();
            this.disassociatedContactsField = new System.Collections.Generic.List<ContactDetailsType>();
            this.subGroupsField = new System.Collections.Generic.List<GroupType>();
            this.disassociatedSubGroupsField = new System.Collections.Generic.List<GroupType>();
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool Remove {
            get {
                return this.removeField;
            }
            set {
                this.removeField = value;
                this.RaisePropertyChanged("Remove");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public GroupDetailsType GroupDetails {
            get {
                return this.groupDetailsField;
            }
            set {
                this.groupDetailsField = value;
                this.RaisePropertyChanged("GroupDetails");
            }
        }
        
        [System.Xml.Serialization.XmlArrayAttribute(Order=2)]
        [System.Xml.Serialization.XmlArrayItemAttribute("ContactDetails", IsNullable=false)]
        public System.Collections.Generic.List<ContactDetailsType> AssociatedContacts {
            get {
                return this.associatedContactsField;
            }
            set {
                this.associatedContactsField = value;
                this.RaisePropertyChanged("AssociatedContacts");
            }
        }
        
        [System.Xml.Serialization.XmlArrayAttribute(Order=3)]
        [System.Xml.Serialization.XmlArrayItemAttribute("ContactDetails", IsNullable=false)]
        public System.Collections.Generic.List<ContactDetailsType> DisassociatedContacts {
            get {
                return this.disassociatedContactsField;
            }
            set {
                this.disassociatedContactsField = value;
                this.RaisePropertyChanged("DisassociatedContacts");
            }
        }
        
        [System.Xml.Serialization.XmlArrayAttribute(Order=4)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Group", IsNullable=false)]
        public System.Collections.Generic.List<GroupType> SubGroups {
            get {
                return this.subGroupsField;
            }
            set {
                this.subGroupsField = value;
                this.RaisePropertyChanged("SubGroups");
            }
        }
        
        [System.Xml.Serialization.XmlArrayAttribute(Order=5)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Group", IsNullable=false)]
        public System.Collections.Generic.List<GroupType> DisassociatedSubGroups {
            get {
                return this.disassociatedSubGroupsField;
            }
            set {
                this.disassociatedSubGroupsField = value;
                this.RaisePropertyChanged("DisassociatedSubGroups");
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
