// Stand-in for the separate enrollment service that NBioSrvx32.EnrollFP calls: it shows no enrollment
// window and captures one finger from the reader of the NBioBSP stand-in (stubs/NBioBSP).
using NBioBSPCOMLib;
using NBioServicex32.NBio32Enroll;

namespace NBioEnrollSrv
{
    public class NBioEnrollSrv : INBio32Enroll
    {
        public NBioEnrolledFP EnrollFP(int DeviceID, string StoredTextFIR, int MaxFingerCount, int SecurityLevel, int ParentWindowHandle)
        {
            NBioBSP objNBioBSP = new NBioBSP();
            IDevice objDevice = (IDevice)objNBioBSP.Device;
            IExtraction objExtraction = (IExtraction)objNBioBSP.Extraction;

            if (DeviceID == 0)
            {
                DeviceID = 255;
            }

            objDevice.Open(DeviceID);
            objExtraction.Capture(1);
            objDevice.Close(DeviceID);

            NBioEnrolledFP enrolledfir = new NBioEnrolledFP();
            enrolledfir.Error = objExtraction.TextEncodeFIR == "";
            if (!enrolledfir.Error)
            {
                enrolledfir.TextEncodedFir = objExtraction.TextEncodeFIR;
                enrolledfir.ByteFir = NBioBSP.FromFir(objExtraction.TextEncodeFIR);
                enrolledfir.FingerCount = 1;
            }

            return enrolledfir;
        }
    }
}
