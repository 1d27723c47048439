/*
 * Embedded COM interop view of a fingerprint data object that takes fingerprint data through
 * Import and exposes an error code and a text-encoded FIR.
 */
using System;
using System.Runtime.InteropServices;

namespace NBioBSPCOMLib
{
    [ComImport]
    [TypeIdentifier]
    [Guid("580CD79B-5BAF-487A-BE70-C1CFE1EA2ECC")]
    public interface IFPData
    {
        int ErrorCode
        {
            [DispId(1)]
            get;
        }

        string TextEncodeFIR
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            [DispId(8)]
            get;
        }

        /// <summary>
        /// Both data arguments are marshalled as VARIANTs, and the second may be omitted.
        /// </summary>
        [DispId(12)]
        void Import(int bInitialize, int nFingerID, int nPurpose, int nSrcFPDataType, int nFPDataSize, [MarshalAs(UnmanagedType.Struct)] object FPData1, [MarshalAs(UnmanagedType.Struct)][Optional][In] object FPData2);
    }
}
