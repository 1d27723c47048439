/*
 * Declares the COM interface for a device library, which is reached through dispatch IDs. It
 * covers enumerating devices, reading the count and per-index IDs or names, opening or closing a
 * device by ID, and reading error state.
 */
namespace NBioBSPCOMLib {
	using System;
	using System.Runtime.InteropServices;
	using System.Runtime.CompilerServices;

	[ComImport, Guid("5CE7E823-C269-415A-9F05-7593540AB065")]
	public interface IDevice
	{
		int ErrorCode { [DispId(1)] get; }
		string ErrorDescription { [DispId(2)] [return: MarshalAs(UnmanagedType.BStr)] get; }
		int EnumCount { [DispId(3)] get; }
		/// <summary>
		/// IndexerName makes this indexer's accessor get_EnumDeviceID, matching the COM property
		/// name.
		/// </summary>
		[IndexerName("EnumDeviceID")] int this[int nIndex] { [DispId(4)] get; }

		[DispId(23)]
		void Open(int nDeviceID);

		[DispId(24)]
		void Close(int nDeviceID);

		[DispId(25)]
		void Enumerate();

		int CheckFinger { [DispId(31)] get; }

		/// <summary>
		/// SpecialName marks these as accessors of indexed COM properties, which C# cannot declare
		/// by name, so callers invoke them as methods.
		/// </summary>
		[SpecialName]
		[DispId(32)]
		int get_EnumDeviceNameID(int nIndex);

		[SpecialName]
		[return: MarshalAs(UnmanagedType.BStr)]
		[DispId(34)]
		string get_EnumDeviceName(int nIndex);
	}
}
