/*
 * Embedded COM interop view of a matching component. SecurityLevel is settable, VerifyMatch
 * compares two FIRs passed as VARIANTs, and ErrorCode, ErrorDescription and MatchingResult are
 * read-only.
 */
using System;
using System.Runtime.InteropServices;

namespace NBioBSPCOMLib
{
    [ComImport]
    [TypeIdentifier]
    [Guid("51C9F6C0-FE11-42E2-B0FD-32287D33FDAC")]
    public interface IMatching
    {
        int ErrorCode
        {
            [DispId(1)]
            get;
        }

        string ErrorDescription
        {
            // The description crosses the COM boundary as a BSTR.
            [DispId(2)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        int MatchingResult
        {
            [DispId(3)]
            get;
        }

        int SecurityLevel
        {
            [param: In]
            [DispId(14)]
            set;
            [DispId(14)]
            get;
        }

        [DispId(25)]
        void VerifyMatch([MarshalAs(UnmanagedType.Struct)] object processedFIR, [MarshalAs(UnmanagedType.Struct)] object storedFIR);
    }
}
