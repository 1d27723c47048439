// Stand-in for the NBioBSP fingerprint SDK's COM class and its reader: it drives no device.
// NBIOBSP_DEVICES lists the attached readers as "id:name" pairs, e.g. "4:ReaderA,2:ReaderB".
// While the file at NBIOBSP_FINGER exists, a finger is on the sensor and its bytes are that fingerprint.
// Both are read at each call. A FIR text is "FIR:" followed by the Base64 of the fingerprint's bytes.
using System;
using System.IO;
using System.Linq;

namespace NBioBSPCOMLib
{
    public class NBioBSP
    {
        const string FirPrefix = "FIR:";

        bool m_open;

        public object Device { get; private set; }
        public object Extraction { get; private set; }
        public object Matching { get; private set; }
        public object FPData { get; private set; }

        public NBioBSP()
        {
            Device = new BSPDevice(this);
            Extraction = new BSPExtraction(this);
            Matching = new BSPMatching();
            FPData = new BSPFPData();
        }

        static string[][] Attached()
        {
            string list = Environment.GetEnvironmentVariable("NBIOBSP_DEVICES") ?? "";
            return list.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(d => d.Split(new[] { ':' }, 2)).ToArray();
        }

        static string ToFir(byte[] bytes)
        {
            return FirPrefix + Convert.ToBase64String(bytes);
        }

        internal static byte[] FromFir(object fir)
        {
            string text = fir as string;
            if (text == null || !text.StartsWith(FirPrefix))
            {
                return null;
            }
            try
            {
                return Convert.FromBase64String(text.Substring(FirPrefix.Length));
            }
            catch (FormatException)
            {
                return null;
            }
        }

        byte[] Finger()
        {
            string path = Environment.GetEnvironmentVariable("NBIOBSP_FINGER");
            return m_open && !string.IsNullOrEmpty(path) && File.Exists(path) ? File.ReadAllBytes(path) : null;
        }

        class BSPDevice : IDevice
        {
            readonly NBioBSP m_bsp;
            string[][] m_list = new string[0][];

            public BSPDevice(NBioBSP bsp) { m_bsp = bsp; }

            public int ErrorCode { get; private set; }
            public string ErrorDescription { get; private set; }
            public int EnumCount { get { return m_list.Length; } }
            public int this[int nIndex] { get { return int.Parse(m_list[nIndex][0]); } }

            public void Enumerate() { m_list = Attached(); }

            public int get_EnumDeviceNameID(int nIndex) { return this[nIndex] & 0xFF; }
            public string get_EnumDeviceName(int nIndex) { return m_list[nIndex][1]; }

            public void Open(int nDeviceID)
            {
                m_bsp.m_open = Attached().Select(d => int.Parse(d[0]))
                    .Any(id => nDeviceID == 255 || id == nDeviceID || (id & 0xFF) == nDeviceID);
                ErrorCode = m_bsp.m_open ? 0 : 1;
                ErrorDescription = m_bsp.m_open ? "" : string.Format("No reader {0} is attached", nDeviceID);
            }

            public void Close(int nDeviceID) { m_bsp.m_open = false; }

            public int CheckFinger { get { return m_bsp.Finger() != null ? 1 : 0; } }
        }

        class BSPExtraction : IExtraction
        {
            readonly NBioBSP m_bsp;

            public BSPExtraction(NBioBSP bsp) { m_bsp = bsp; }

            public string TextEncodeFIR { get; private set; }
            public int DefaultTimeout { get; set; }
            public int WindowStyle { get; set; }

            /// <summary>
            /// Capture here ignores WindowStyle and DefaultTimeout and returns at once, while the
            /// real SDK shows its capture window and waits for a finger.
            /// </summary>
            public void Capture(int nPurpose)
            {
                byte[] finger = m_bsp.Finger();
                TextEncodeFIR = finger != null ? ToFir(finger) : "";
            }
        }

        class BSPFPData : IFPData
        {
            public int ErrorCode { get; private set; }
            public string TextEncodeFIR { get; private set; }

            public void Import(int bInitialize, int nFingerID, int nPurpose, int nSrcFPDataType, int nFPDataSize, object FPData1, object FPData2)
            {
                byte[] data = FPData1 as byte[];
                bool ok = data != null && nFPDataSize > 0;
                ErrorCode = ok ? 0 : 2;
                TextEncodeFIR = ok ? ToFir(data.Take(nFPDataSize).ToArray()) : "";
            }
        }

        class BSPMatching : IMatching
        {
            public int ErrorCode { get; private set; }
            public string ErrorDescription { get; private set; }
            public int MatchingResult { get; private set; }
            public int SecurityLevel { get; set; }

            /// <summary>
            /// Matches only on identical bytes and ignores SecurityLevel, while the real SDK scores
            /// how similar two fingerprints are against the security level, so two different
            /// captures of one finger can match there.
            /// </summary>
            public void VerifyMatch(object processedFIR, object storedFIR)
            {
                byte[] processed = FromFir(processedFIR);
                byte[] stored = FromFir(storedFIR);
                bool valid = processed != null && stored != null;
                MatchingResult = valid && processed.SequenceEqual(stored) ? 1 : 0;
                ErrorCode = valid ? 0 : 2;
                ErrorDescription = valid ? "" : "Not a FIR text";
            }
        }
    }
}
