namespace DataWizardNG.Plugins.Target.DordeDex.BelveRelService {
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class GroupDetailsType : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string nameField;
        
        private string descriptionField;
        
        private string typeField;
        
        public GroupDetailsType() {
            this.typeField = "Group";
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
                this.RaisePropertyChanged("Name");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
                this.RaisePropertyChanged("Description");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        [System.ComponentModel.DefaultValueAttribute("Group")]
        public string Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
                this.RaisePropertyChanged("Type");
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

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class AddressbookResponse : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string responseField;
        
        /// <remarks/>
        public string Response {
            get {
                return this.responseField;
            }
            set {
                this.responseField = value;
                this.RaisePropertyChanged("Response");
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
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum GenderType {
        
        /// <remarks/>
        Male,
        
        /// <remarks/>
        Female,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("#NULL#")]
        NULL,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(IncludeInSchema=false)]
    public enum OverwriteType {
        
        /// <remarks/>
        @true,
        
        /// <remarks/>
        @false,
        
        /// <remarks/>
        all,
        
        /// <remarks/>
        contacts,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("1")]
        Item1,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("0")]
        Item0,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="https://api.veldavan.net")]
    public interface VeldavanAddressbookService {
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(AddressbookRequest))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(AddressbookResponse))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(GroupDetailsType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(GenderType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(OverwriteType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ContactType))]
        AddressbookResponse1 Addressbook(AddressbookRequest1 request);
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class AddressbookRequest1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://api.veldavan.net", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="")]
        public DataWizardNG.Plugins.Target.DordeDex.BelveRelService.AddressbookRequest AddressbookRequest;
        
        public AddressbookRequest1() {
        }
        
        public AddressbookRequest1(DataWizardNG.Plugins.Target.DordeDex.BelveRelService.AddressbookRequest AddressbookRequest) {
            this.AddressbookRequest = AddressbookRequest;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class AddressbookResponse1 {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://api.veldavan.net", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="")]
        public DataWizardNG.Plugins.Target.DordeDex.BelveRelService.AddressbookResponse AddressbookResponse;
        
        public AddressbookResponse1() {
        }
        
        public AddressbookResponse1(DataWizardNG.Plugins.Target.DordeDex.BelveRelService.AddressbookResponse AddressbookResponse) {
            this.AddressbookResponse = AddressbookResponse;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class VeldavanAddressbookServiceClient : System.ServiceModel.ClientBase<VeldavanAddressbookService>, VeldavanAddressbookService {
        public VeldavanAddressbookServiceClient() {
        }
        
        public VeldavanAddressbookServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public VeldavanAddressbookServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public VeldavanAddressbookServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public VeldavanAddressbookServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DataWizardNG.Plugins.Target.DordeDex.BelveRelService.AddressbookResponse1 DataWizardNG.Plugins.Target.DordeDex.BelveRelService.VeldavanAddressbookService.Addressbook(DataWizardNG.Plugins.Target.DordeDex.BelveRelService.AddressbookRequest1 request) {
            return base.Channel.Addressbook(request);
        }
        
        public DataWizardNG.Plugins.Target.DordeDex.BelveRelService.AddressbookResponse Addressbook(DataWizardNG.Plugins.Target.DordeDex.BelveRelService.AddressbookRequest AddressbookRequest) {
            DataWizardNG.Plugins.Target.DordeDex.BelveRelService.AddressbookRequest1 inValue = new DataWizardNG.Plugins.Target.DordeDex.BelveRelService.AddressbookRequest1();
            inValue.AddressbookRequest = AddressbookRequest;
            DataWizardNG.Plugins.Target.DordeDex.BelveRelService.AddressbookResponse1 retVal = ((DataWizardNG.Plugins.Target.DordeDex.BelveRelService.VeldavanAddressbookService)(this)).Addressbook(inValue);
            return retVal.AddressbookResponse;
        }
    }
}
