using System.CodeDom.Compiler;
using System.ServiceModel;

namespace NBioServicex32.NBio32Enroll {
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [ServiceContractAttribute(ConfigurationName="NBio32Enroll.INBio32Enroll")]
    public interface INBio32Enroll {
        
        [OperationContractAttribute(Action="http://tempuri.org/INBio32Enroll/EnrollFP", ReplyAction="http://tempuri.org/INBio32Enroll/EnrollFPResponse")]
        NBioEnrolledFP EnrollFP(int DeviceID, string StoredTextFIR, int MaxFingerCount, int SecurityLevel, int ParentWindowHandle);
    }
}
