namespace NBioServicex32.NBio32Enroll {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="NBioEnrolledFP", Namespace="http://schemas.datacontract.org/2004/07/NBiox32EnrollSrv")]
    [System.SerializableAttribute()]
    public class NBioEnrolledFP : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte[] ByteFirField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ErrorField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int FingerCountField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TextEncodedFirField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] ByteFir {
            get {
                return this.ByteFirField;
            }
            set {
                if ((object.ReferenceEquals(this.ByteFirField, value) != true)) {
                    this.ByteFirField = value;
                    this.RaisePropertyChanged("ByteFir");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Error {
            get {
                return this.ErrorField;
            }
            set {
                if ((this.ErrorField.Equals(value) != true)) {
                    this.ErrorField = value;
                    this.RaisePropertyChanged("Error");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int FingerCount {
            get {
                return this.FingerCountField;
            }
            set {
                if ((this.FingerCountField.Equals(value) != true)) {
                    this.FingerCountField = value;
                    this.RaisePropertyChanged("FingerCount");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TextEncodedFir {
            get {
                return this.TextEncodedFirField;
            }
            set {
                if ((object.ReferenceEquals(this.TextEncodedFirField, value) != true)) {
                    this.TextEncodedFirField = value;
                    this.RaisePropertyChanged("TextEncodedFir");
                }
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


namespace NBioServicex32.NBio32Enroll {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class NBio32EnrollClient : System.ServiceModel.ClientBase<NBioServicex32.NBio32Enroll.INBio32Enroll>, NBioServicex32.NBio32Enroll.INBio32Enroll {
        
        public NBio32EnrollClient() {
        }
        
        public NBio32EnrollClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public NBio32EnrollClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public NBio32EnrollClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public NBio32EnrollClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public NBioServicex32.NBio32Enroll.NBioEnrolledFP EnrollFP(int DeviceID, string StoredTextFIR, int MaxFingerCount, int SecurityLevel, int ParentWindowHandle) {
            return base.Channel.EnrollFP(DeviceID, StoredTextFIR, MaxFingerCount, SecurityLevel, ParentWindowHandle);
        }
    }
}
