/*
 * Exposes a fingerprint reader and matcher through INBioSrvx32: it lists readers, captures
 * fingerprints as FIR text, imports raw data into a FIR and compares FIRs. Enrollment is forwarded
 * over a named pipe to a separate enrollment service. Callers first register stored FIRs per
 * client with AppendFPForVerify, and then VerifyMatchUsingHamster or VerifyMatchUsingFir search
 * that client's entries and report the matched ID in MatchKey. One service object owns the SDK
 * objects and the in-memory list, so registered FIRs last only as long as the process and are
 * shared by all callers.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.Serialization;
using NBioBSPCOMLib;
using System.ServiceModel;
using NBioServicex32.NBio32Enroll;

namespace NBioServicex32
{
    /// <summary>
    /// The default constructor leaves TextEncodedFir empty, ByteFir as 8080 zero bytes and
    /// FingerCount 0, and EnrollFP returns exactly that, with Error set, when the enrollment call
    /// fails.
    /// </summary>
    [DataContract]
    public class NBioEnrolledFP
    {
        private string m_TextEncodedFir = "";
        private byte[] m_ByteFir = new byte[8080];

        [DataMember]
        public string TextEncodedFir
        {
            get { return m_TextEncodedFir; }
            set { m_TextEncodedFir = value; }
        }
        [DataMember]
        public byte[] ByteFir
        {
            get { return m_ByteFir; }
            set { m_ByteFir = value; }
        }
        [DataMember]
        public int FingerCount { get; set; }
        [DataMember]
        public bool Error { get; set; }
        
        public NBioEnrolledFP() { }

        public NBioEnrolledFP(string iTextEncodedFir, byte[] iByteFir, int iFingerCount)
        {
            this.TextEncodedFir = iTextEncodedFir;
            this.ByteFir = iByteFir;
            this.FingerCount = iFingerCount;
        }
    }

    /// <summary>
    /// MatchKey carries the matched FirID in the verify methods but the captured FIR text in
    /// ExtractOnly. ErrorCode -100 with Error still false marks a fingerprint that matched more
    /// than one ID.
    /// </summary>
    [DataContract]
    public class NBioReturnType
    {
        private string m_MatchKey = "";
        private string m_ErrorDesc = "";

        [DataMember]
        public bool Result { set; get; }
        [DataMember]
        public string MatchKey
        {
            set { m_MatchKey = value; }
            get { return m_MatchKey; }
        }
        [DataMember]
        public bool Error { set; get; }
        [DataMember]
        public int ErrorCode { set; get; }
        [DataMember]
        public string ErrorDesc
        {
            set { m_ErrorDesc = value; }
            get { return m_ErrorDesc; }
        }

        public NBioReturnType() { }

        public NBioReturnType(bool iResult, string iMatchKey, bool iError, int iErrorCode, string iErrorDesc)
        {
            this.Result = iResult;
            this.MatchKey = iMatchKey;
            this.Error = iError;
            this.ErrorCode = iErrorCode;
            this.ErrorDesc = iErrorDesc;
        }
    }

    [DataContract]
    public class NBioDevice
    {
        [DataMember]
        public int DeviceId { set; get; }
        [DataMember]
        public bool AllowAutoOn { set; get; }
        [DataMember]
        public string DeviceDescricption { set; get; }

        public NBioDevice() { }

        public NBioDevice(int iDevId, bool iDevAllowAutoOn, string iDevDesc)
        {
            this.DeviceId = iDevId;
            this.AllowAutoOn = iDevAllowAutoOn;
            this.DeviceDescricption = iDevDesc;
        }
    }

    /// <summary>
    /// One stored FIR registered for a client; AppendFPForVerify keeps each ClientId and FirID pair
    /// unique in m_MatchList.
    /// </summary>
    class Match
    { 
        private string m_ClientId = "";
        private string m_FirID = "";
        private string m_Fir = "";

        public Match(string iClientId, string iFirId, string iFir)
        {
            this.m_ClientId = iClientId;
            this.m_FirID = iFirId;
            this.m_Fir = iFir;
        }

        public string ClientId
        {
            set { m_ClientId = value; }
            get { return m_ClientId; }
        }

        public string FirID
        {
            set { m_FirID = value; }
            get { return m_FirID; }
        }

        public string Fir
        {
            set { m_Fir = value; }
            get { return m_Fir; }
        }
    }

    /// <summary>
    /// InstanceContextMode.Single makes one object serve every call, which keeps m_MatchList
    /// between calls and is required when the host is given an existing instance, as Program.Main
    /// does.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class NBioSrvx32 : INBioSrvx32
    {
        NBioBSPCOMLib.NBioBSP objNBioBSP;
        NBioBSPCOMLib.IDevice objDevice;
        NBioBSPCOMLib.IExtraction objExtraction;
        NBioBSPCOMLib.IMatching objMatching;
        NBioBSPCOMLib.IFPData objFPData;

        Dictionary<int, NBioDevice> m_devices;
        List<NBioDevice> m_devlist;
        /// <summary>
        /// Holds the registered FIRs of all clients in insertion order; the verify methods search
        /// it in both directions, so order decides which ID is reported first.
        /// </summary>
        List<Match> m_MatchList;
        int m_securitylevel = 5;

        public NBioSrvx32()
        {
            objNBioBSP = new NBioBSPCOMLib.NBioBSP();
            objDevice = (NBioBSPCOMLib.IDevice)objNBioBSP.Device;
            objExtraction = (NBioBSPCOMLib.IExtraction)objNBioBSP.Extraction;
            objMatching = (NBioBSPCOMLib.IMatching)objNBioBSP.Matching;
            objFPData = (NBioBSPCOMLib.IFPData)objNBioBSP.FPData;
            m_MatchList = new List<Match>();
        }

        /// <summary>
        /// Rebuilds the reader list from a fresh enumeration on each call and returns the field
        /// itself, so the next call empties and refills a list an in-process caller still holds.
        /// </summary>
        public List<NBioDevice> CheckDevice(int DeviceID)
        {
            if (m_devices == null)
            {
                m_devices = new Dictionary<int, NBioDevice>();
            }

            if (m_devlist == null)
            {
                m_devlist = new List<NBioDevice>();
            }

            m_devices.Clear();
            m_devlist.Clear();

            objDevice.Enumerate();

            for (int i = 0; i < objDevice.EnumCount; i++)
            {
                bool mAllowAutoOn = false;
                // Only an indexer value of exactly 4 sets AllowAutoOn; a reader whose value is
                // 258, for example, gets false.
                if (objDevice[i] == 4)
                {
                    mAllowAutoOn = true;
                }

                NBioDevice mDevice = new NBioDevice(objDevice.get_EnumDeviceNameID(i), mAllowAutoOn, objDevice.get_EnumDeviceName(i));

                m_devices[mDevice.DeviceId] = mDevice;
                m_devlist.Add(mDevice);
            }

            return m_devlist;
        }

        /// <summary>
        /// Hands the whole enrollment to the service on the local pipe NBioEnrollService and copies
        /// its reply field by field, because the proxy's NBioEnrolledFP is a separate type from
        /// this file's class.
        /// </summary>
        public NBioEnrolledFP EnrollFP(int DeviceID, string StoredTextFIR, int MaxFingerCount, int SecurityLevel, int ParentWindowHandle)
        {
            NetNamedPipeBinding binding = new NetNamedPipeBinding(NetNamedPipeSecurityMode.None);
            binding.Name = "NBioEnroll_NP";

            Uri uri = new Uri("net.pipe://localhost/NBioEnrollService");
            EndpointAddress endPoint = new EndpointAddress(uri);
            NBio32EnrollClient enrollClient = new NBio32EnrollClient(binding, endPoint);
            try
            {
                NBioServicex32.NBio32Enroll.NBioEnrolledFP enrollReply = enrollClient.EnrollFP(DeviceID, StoredTextFIR, MaxFingerCount, SecurityLevel, ParentWindowHandle);

                NBioEnrolledFP enrolledfir = new NBioEnrolledFP(enrollReply.TextEncodedFir, enrollReply.ByteFir, enrollReply.FingerCount);
                enrolledfir.Error = enrollReply.Error;
                enrollClient.Close();
                return enrolledfir;
            }
            catch (System.Exception)
            {
                // Any failure, including nothing listening on the pipe, lands here; Abort is used
                // because Close throws on a faulted channel.
                enrollClient.ChannelFactory.Abort();
                NBioEnrolledFP enrolledfir = new NBioEnrolledFP();
                enrolledfir.Error = true;

                return enrolledfir;
            }
        }

        /// <summary>
        /// Upserts by ClientID and FirID: an existing pair gets the new FIR in place and keeps its
        /// position, otherwise the entry is appended. Appending c1/10 with FIR b and then with a
        /// leaves one c1/10 entry holding a.
        /// </summary>
        public void AppendFPForVerify(string ClientID, string FirID, string StoredFIR)
        {
            for (int i = 0; i < m_MatchList.Count; i++ )
            {
                if (m_MatchList[i].ClientId == ClientID && m_MatchList[i].FirID == FirID)
                {
                    m_MatchList[i].Fir = StoredFIR;
                    return;
                }
            }

            m_MatchList.Add(new Match(ClientID, FirID, StoredFIR));
        }

        /// <summary>
        /// Walks from the end so that a removal does not shift entries still to be visited; Remove
        /// finds the entry by reference, because Match keeps the default Equals.
        /// </summary>
        public void ClearFPForVerify(string ClientID)
        {
            for (int i = m_MatchList.Count - 1; i >= 0; i--)
            {
                if (m_MatchList[i].ClientId == ClientID)
                {
                    m_MatchList.Remove(m_MatchList[i]);
                }
            }
        }

        /// <summary>
        /// Stopping after one removal is enough because AppendFPForVerify never stores a pair
        /// twice; a pair that is absent leaves the list unchanged.
        /// </summary>
        public void RemoveFPByID(string ClientID, string FirId)
        {
            for (int i = m_MatchList.Count - 1; i >= 0; i--)
            {
                if (m_MatchList[i].ClientId == ClientID && m_MatchList[i].FirID == FirId) 
                {
                    m_MatchList.Remove(m_MatchList[i]);
                    return;
                }
            }
        }

        /// <summary>
        /// Error separates an open failure (Error true, with the reader's code) from a capture that
        /// gave no FIR (Error false, empty MatchKey). DeviceId 0 is replaced by 255 here, as in
        /// CheckFinger and ExtractOnly.
        /// </summary>
        public NBioReturnType VerifyMatchUsingHamster(string ClientID, int DeviceId, int SecurityLevel)
        {
            NBioReturnType result = new NBioReturnType();

            if (DeviceId == 0)
            {
                DeviceId = 255;
            }

            objDevice.Open(DeviceId);

            if (objDevice.ErrorCode != 0)
            {
                result.Result = false;
                result.Error = true;
                result.ErrorCode = objDevice.ErrorCode;
                result.ErrorDesc = objDevice.ErrorDescription;

                return result;
            }

            objExtraction.WindowStyle = 1;
            objExtraction.DefaultTimeout = 10000;
            objExtraction.Capture(1);

            objDevice.Close(DeviceId);

            string capturedFp = objExtraction.TextEncodeFIR;

            // The capture is judged only by this text; an empty or null FIR counts as no finger.
            if (capturedFp == null) { capturedFp = ""; }

            if (capturedFp == "")
            {
                result.Result = false;
                result.MatchKey = "";
                result.Error = false;
                result.ErrorCode = 0;
                result.ErrorDesc = "";

                return result;
            }

            objMatching.SecurityLevel = SecurityLevel;
            int matchingcount = 0;
            StringBuilder strmatchlst = new StringBuilder();

            // First pass, front to back: the earliest matching entry of this client sets MatchKey
            // and a count of 1. Only MatchingResult is read here, and the matcher's ErrorCode is
            // not checked.
            for (int i = 0; i < m_MatchList.Count; i++)
            {
                if (m_MatchList[i].ClientId == ClientID)
                {
                    objMatching.VerifyMatch(capturedFp, m_MatchList[i].Fir);
                    if (objMatching.MatchingResult == 1)
                    {
                        result.MatchKey = m_MatchList[i].FirID;
                        matchingcount = matchingcount + 1;
                        strmatchlst.AppendFormat("Id: {0} \r\n", m_MatchList[i].FirID);
                        break;
                    }
                }
            }

            // Second pass, back to front: the latest matching entry with a different FirID raises
            // the count to 2. The count is therefore 0, 1 or 2, at most two IDs are listed, and
            // with no match every entry of the client is compared twice.
            for (int i = m_MatchList.Count - 1; i > -1; i--)
            {
                if (m_MatchList[i].ClientId == ClientID)
                {
                    objMatching.VerifyMatch(capturedFp, m_MatchList[i].Fir);
                    if (objMatching.MatchingResult == 1 && result.MatchKey != m_MatchList[i].FirID)
                    {
                        strmatchlst.AppendFormat("Id: {0} \r\n", m_MatchList[i].FirID);
                        matchingcount = matchingcount + 1;
                        break;
                    }
                }
            }

            // Example: entries c1/10 and c1/11 both match, so the count is 2. Result and Error
            // stay false, ErrorCode becomes -100 and ErrorDesc lists Id: 10 and then Id: 11, while
            // MatchKey still holds 10.
            if (matchingcount == 0)
            {
                result.Result = false;
                result.Error = false;
            }
            else if (matchingcount == 1)
            {
                result.Result = true;
            }
            else if (matchingcount > 1)
            {
                result.ErrorCode = -100;
                result.ErrorDesc = string.Format("Detectadas vários resultados possíveis \r\n{0}!", strmatchlst.ToString());
            }

            return result;
        }

        /// <summary>
        /// Runs the same two passes and result rules as VerifyMatchUsingHamster, but on the
        /// caller's FIR and with no reader involved.
        /// </summary>
        public NBioReturnType VerifyMatchUsingFir(string ClientID, string ExtractedFir, int SecurityLevel)
        {
            NBioReturnType result = new NBioReturnType();

            if (ExtractedFir == null) { ExtractedFir = ""; }

            if (ExtractedFir == "")
            {
                result.MatchKey = "";
                result.Result = false;
                result.Error = false;
                result.ErrorCode = 0;
                result.ErrorDesc = "";

                return result;
            }

            objMatching.SecurityLevel = SecurityLevel;
            int matchingcount = 0;
            StringBuilder strmatchlst = new StringBuilder();

            for (int i = 0; i < m_MatchList.Count; i++)
            {
                if (m_MatchList[i].ClientId == ClientID)
                {
                    objMatching.VerifyMatch(ExtractedFir, m_MatchList[i].Fir);
                    if (objMatching.MatchingResult == 1)
                    {
                        result.MatchKey = m_MatchList[i].FirID;
                        matchingcount = matchingcount + 1;
                        strmatchlst.AppendFormat("Id: {0} \r\n", m_MatchList[i].FirID);
                        break;
                    }
                }
            }

            for (int i = m_MatchList.Count - 1; i > -1; i--)
            {
                if (m_MatchList[i].ClientId == ClientID)
                {
                    objMatching.VerifyMatch(ExtractedFir, m_MatchList[i].Fir);
                    if (objMatching.MatchingResult == 1 && result.MatchKey != m_MatchList[i].FirID)
                    {
                        strmatchlst.AppendFormat("Id: {0} \r\n", m_MatchList[i].FirID);
                        matchingcount = matchingcount + 1;
                        break;
                    }
                }
            }

            if (matchingcount == 0)
            {
                result.Result = false;
                result.Error = false;
            }
            else if (matchingcount == 1)
            {
                result.Result = true;
            }
            else if (matchingcount > 1)
            {
                result.ErrorCode = -100;
                result.ErrorDesc = string.Format("Detectadas vários resultados possíveis \r\n{0}!", strmatchlst.ToString());
            }

            return result;
        }

        /// <summary>
        /// Open's ErrorCode is not checked here, so the answer rests only on the CheckFinger value
        /// read after it; any nonzero value means a finger.
        /// </summary>
        public bool CheckFinger(int DeviceId)
        {
            bool isfingerdetected = false;

            if (DeviceId == 0)
            {
                DeviceId = 255;
            }

            objDevice.Open(DeviceId);

            int nckfin = objDevice.CheckFinger;

            objDevice.Close(DeviceId);

            if (nckfin != 0)
            {
                isfingerdetected = true;
            }

            return isfingerdetected;
        }

        /// <summary>
        /// Result is true whenever the reader opened, even if the capture gave no FIR, so callers
        /// must check MatchKey for emptiness. Unlike VerifyMatchUsingHamster, this method does not
        /// set DefaultTimeout.
        /// </summary>
        public NBioReturnType ExtractOnly(int DeviceId)
        {
            NBioReturnType result = new NBioReturnType();

            if (DeviceId == 0)
            {
                DeviceId = 255;
            }

            objDevice.Open(DeviceId);

            if (objDevice.ErrorCode != 0)
            {
                result.Result = false;
                result.Error = true;
                result.ErrorCode = objDevice.ErrorCode;
                result.ErrorDesc = objDevice.ErrorDescription;

                return result;
            }

            objExtraction.WindowStyle = 1;
            objExtraction.Capture(1);

            objDevice.Close(DeviceId);

            result.MatchKey = objExtraction.TextEncodeFIR;
            result.Result = true;

            return result;
        }

        /// <summary>
        /// Does no work; getting an answer only shows that the service is reachable.
        /// </summary>
        public bool CheckService()
        {
            return true;
        }

        /// <summary>
        /// Passes the whole array and its length to the SDK import; a nonzero ErrorCode gives an
        /// empty string, and a null array throws at FPData.Length.
        /// </summary>
        public string FPDataImport(byte[] FPData)
        {
            objFPData.Import(1, 0, 2, 5, FPData.Length, FPData, null);
            if (objFPData.ErrorCode == 0)
            {
                return objFPData.TextEncodeFIR;
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Compares one extracted FIR with one stored FIR without touching m_MatchList. Unlike the
        /// list searches, this method copies any nonzero matcher ErrorCode and its description into
        /// the result.
        /// </summary>
        public NBioReturnType VerifySingleMatch(string StoredFP, string ExtractedFP, int SecurityLevel)
        {
            NBioReturnType result = new NBioReturnType();

            if (StoredFP == null) { StoredFP = ""; }
            if (ExtractedFP == null) { ExtractedFP = ""; }

            if (StoredFP == "" || ExtractedFP == "")
            {
                result.Result = false;
                result.MatchKey = "";
                result.Error = false;
                result.ErrorCode = 0;
                result.ErrorDesc = "";

                return result;
            }

            objMatching.SecurityLevel = SecurityLevel;

            objMatching.VerifyMatch(ExtractedFP, StoredFP);
            if (objMatching.MatchingResult == 1)
            {
                result.MatchKey = "";
                result.Result = true;
            }

            if (objMatching.ErrorCode != 0)
            {
                result.Error = true;
                result.ErrorCode = objMatching.ErrorCode;
                result.ErrorDesc = objMatching.ErrorDescription;
            }

            return result;
        }
    }
}
