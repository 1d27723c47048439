/*
 * WCF service contract for a fingerprint service covering device checks, enrollment, single and
 * client-scoped verification, extraction and raw data import. No Name or Namespace is set, so WCF
 * takes the contract name from the interface and uses its default namespace.
 */
using System.Collections.Generic;
using System.ServiceModel;

namespace NBioServicex32
{
    [ServiceContractAttribute()]
    public interface INBioSrvx32
    {
        [OperationContractAttribute()]
        List<NBioDevice> CheckDevice(int DeviceID);
        /// <summary>
        /// EnrollFP carries the parent window handle as a 32-bit int.
        /// </summary>
        [OperationContractAttribute()]
        NBioEnrolledFP EnrollFP(int DeviceID, string StoredTextFIR, int MaxFingerCount, int SecurityLevel, int ParentWindowHandle);
        /// <summary>
        /// The next five operations each take a client identifier as their first argument, while
        /// CheckFinger and the operations after it take none.
        /// </summary>
        [OperationContractAttribute()]
        void AppendFPForVerify(string ClientID, string FirID, string StoredFIR);
        [OperationContractAttribute()]
        void ClearFPForVerify(string ClientID);
        [OperationContractAttribute()]
        void RemoveFPByID(string ClientID, string FirId);
        [OperationContractAttribute()]
        NBioReturnType VerifyMatchUsingHamster(string ClientID, int DeviceId, int SecurityLevel);
        [OperationContractAttribute()]
        NBioReturnType VerifyMatchUsingFir(string ClientId, string ExtractedFir, int SecurityLevel);
        [OperationContractAttribute()]
        bool CheckFinger(int DeviceId);
        [OperationContractAttribute()]
        NBioReturnType ExtractOnly(int DeviceId);
        [OperationContractAttribute()]
        bool CheckService();
        [OperationContractAttribute()]
        string FPDataImport(byte[] FPData);
        [OperationContractAttribute()]
        NBioReturnType VerifySingleMatch(string StoredFP, string ExtractedFP, int SecurityLevel);
    }
}
