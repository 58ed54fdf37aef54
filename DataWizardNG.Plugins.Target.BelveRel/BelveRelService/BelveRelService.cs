using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceModel;
using System.Xml.Serialization;

namespace DataWizardNG.Plugins.Target.BelveRel.BelveRelService
{
    [GeneratedCodeAttribute("System.Xml", "4.0.30319.17929")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(Namespace = "http://www.veldavan.co.uk/connectors/soap/addressbook/schemas")]
    public class GroupDetailsType : object, INotifyPropertyChanged
    {

        private string nameField;

        private string descriptionField;

        private string typeField;

        public GroupDetailsType()
        {
            this.typeField = "Group";
        }

        [XmlElementAttribute(Order = 0)]
        public string Name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
                this.RaisePropertyChanged("Name");
            }
        }

        [XmlElementAttribute(Order = 1)]
        public string Description
        {
            get
            {
                return this.descriptionField;
            }
            set
            {
                this.descriptionField = value;
                this.RaisePropertyChanged("Description");
            }
        }

        [DefaultValueAttribute("Group")]
        [XmlElementAttribute(Order = 2)]
        public string Type
        {
            get
            {
                return this.typeField;
            }
            set
            {
                this.typeField = value;
                this.RaisePropertyChanged("Type");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [GeneratedCodeAttribute("System.Xml", "4.0.30319.17929")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.veldavan.co.uk/connectors/soap/addressbook/schemas")]
    public class AddressbookResponse : object, INotifyPropertyChanged
    {

        private string responseField;

        public string Response
        {
            get
            {
                return this.responseField;
            }
            set
            {
                this.responseField = value;
                this.RaisePropertyChanged("Response");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
    [GeneratedCodeAttribute("System.Xml", "4.0.30319.17929")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace = "http://www.veldavan.co.uk/connectors/soap/addressbook/schemas")]
    public enum GenderType
    {

        Male,

        Female,

        [XmlEnumAttribute("#NULL#")]
        NULL,
    }
    [GeneratedCodeAttribute("System.Xml", "4.0.30319.17929")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace = "http://www.veldavan.co.uk/connectors/soap/addressbook/schemas")]
    public enum OverwriteType
    {

        @true,

        @false,

        all,

        contacts,

        [XmlEnumAttribute("1")]
        Item1,

        [XmlEnumAttribute("0")]
        Item0,
    }
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace = "http://www.veldavan.co.uk/connectors/soap/addressbook/definitions", ConfigurationName = "BelveRelService.VeldavanAddressbookService")]
    public interface VeldavanAddressbookService
    {

        [System.ServiceModel.OperationContractAttribute(Action = "", ReplyAction = "*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        DataWizardNG.Plugins.Target.BelveRel.BelveRelService.AddressbookResponse1 Addressbook(DataWizardNG.Plugins.Target.BelveRel.BelveRelService.AddressbookRequest1 request);
    }


    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [DebuggerStepThroughAttribute()]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [MessageContractAttribute(IsWrapped = false)]
    public class AddressbookRequest1
    {

        [MessageBodyMemberAttribute(Namespace = "http://www.veldavan.co.uk/connectors/soap/addressbook/schemas", Order = 0)]
        public DataWizardNG.Plugins.Target.DordeDex.BelveRelService.AddressbookRequest AddressbookRequest;

        public AddressbookRequest1()
        {
        }

        public AddressbookRequest1(DataWizardNG.Plugins.Target.DordeDex.BelveRelService.AddressbookRequest AddressbookRequest)
        {
            this.AddressbookRequest = AddressbookRequest;
        }
    }

    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [DebuggerStepThroughAttribute()]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [MessageContractAttribute(IsWrapped = false)]
    public class AddressbookResponse1
    {

        [MessageBodyMemberAttribute(Namespace = "http://www.veldavan.co.uk/connectors/soap/addressbook/schemas", Order = 0)]
        public DataWizardNG.Plugins.Target.BelveRel.BelveRelService.AddressbookResponse AddressbookResponse;

        public AddressbookResponse1()
        {
        }

        public AddressbookResponse1(DataWizardNG.Plugins.Target.BelveRel.BelveRelService.AddressbookResponse AddressbookResponse)
        {
            this.AddressbookResponse = AddressbookResponse;
        }
    }
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [DebuggerStepThroughAttribute()]
    public class VeldavanAddressbookServiceClient : System.ServiceModel.ClientBase<DataWizardNG.Plugins.Target.BelveRel.BelveRelService.VeldavanAddressbookService>, DataWizardNG.Plugins.Target.BelveRel.BelveRelService.VeldavanAddressbookService
    {

        public VeldavanAddressbookServiceClient()
        {
        }

        public VeldavanAddressbookServiceClient(string endpointConfigurationName) :
                base(endpointConfigurationName)
        {
        }

        public VeldavanAddressbookServiceClient(string endpointConfigurationName, string remoteAddress) :
                base(endpointConfigurationName, remoteAddress)
        {
        }

        public VeldavanAddressbookServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) :
                base(endpointConfigurationName, remoteAddress)
        {
        }

        public VeldavanAddressbookServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
                base(binding, remoteAddress)
        {
        }

        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        DataWizardNG.Plugins.Target.BelveRel.BelveRelService.AddressbookResponse1 DataWizardNG.Plugins.Target.BelveRel.BelveRelService.VeldavanAddressbookService.Addressbook(DataWizardNG.Plugins.Target.BelveRel.BelveRelService.AddressbookRequest1 request)
        {
            return base.Channel.Addressbook(request);
        }

        public DataWizardNG.Plugins.Target.BelveRel.BelveRelService.AddressbookResponse Addressbook(DataWizardNG.Plugins.Target.DordeDex.BelveRelService.AddressbookRequest AddressbookRequest)
        {
            DataWizardNG.Plugins.Target.BelveRel.BelveRelService.AddressbookRequest1 inValue = new DataWizardNG.Plugins.Target.BelveRel.BelveRelService.AddressbookRequest1();
            inValue.AddressbookRequest = AddressbookRequest;
            DataWizardNG.Plugins.Target.BelveRel.BelveRelService.AddressbookResponse1 retVal = ((DataWizardNG.Plugins.Target.BelveRel.BelveRelService.VeldavanAddressbookService)(this)).Addressbook(inValue);
            return retVal.AddressbookResponse;
        }
    }
}
