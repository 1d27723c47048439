/*
 * Embedded COM interop view of an extraction component. It offers a capture call plus timeout,
 * window style and text-encoded FIR properties, each bound by the dispatch ID on its accessor.
 */
using System;
using System.Runtime.InteropServices;

namespace NBioBSPCOMLib
{
    [ComImport]
    [TypeIdentifier]
    [Guid("FB907640-E03F-4B58-AA0C-2699F3F64445")]
    public interface IExtraction
    {
        string TextEncodeFIR
        {
            [DispId(3)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        int DefaultTimeout
        {
            [param: In]
            [DispId(8)]
            set;
            [DispId(8)]
            get;
        }

        int WindowStyle
        {
            [param: In]
            [DispId(13)]
            set;
            [DispId(13)]
            get;
        }

        /// <summary>
        /// Callers may omit nPurpose; it is then passed as a missing optional argument.
        /// </summary>
        [DispId(22)]
        void Capture([In][Optional] int nPurpose);
    }
}
