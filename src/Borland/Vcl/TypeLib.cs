/*
 * Declares the COM interop types for oleaut32 type libraries. These are a marker for HRESULT
 * results, the registration kinds, the TLIBATTR layout, and the ITypeLib and ICreateTypeLib
 * interfaces with their interface IDs. Members marked PreserveSig hand back the native return
 * value as it is. The interop layer turns a failing HRESULT from any other member into an
 * exception.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Borland.Vcl
{
    // Marks an import's int result as an HRESULT: zero is S_OK, negative values are failures.
    [AttributeUsage(AttributeTargets.ReturnValue)]
    public sealed class HRESULTAttribute : Attribute
    {
    }

    /// <summary>
    /// The regkind values of LoadTypeLibEx: default registration, forced registration, or none.
    /// </summary>
    public enum tagREGKIND
    {
        REGKIND_DEFAULT = 0,
        REGKIND_REGISTER = 1,
        REGKIND_NONE = 2
    }

    /// <summary>
    /// Sequential layout makes Marshal.StructureToPtr write the fields in declaration order with
    /// natural padding: 16 + 4 + 4 + 3×2 = 30 bytes, padded to 32.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct tagTLIBATTR
    {
        public Guid guid;
        public uint lcid;
        public int syskind;
        public ushort wMajorVerNum;
        public ushort wMinorVerNum;
        public ushort wLibFlags;
    }

    // oleaut32's interfaces, called by vtable slot: the methods keep their order.
    [ComImport]
    [Guid("00020402-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ITypeLib
    {
        /// <summary>
        /// PreserveSig returns the count directly rather than as an HRESULT with an out value.
        /// </summary>
        [PreserveSig]
        int GetTypeInfoCount();
        void GetTypeInfo(int index, out ITypeInfo ppTI);
        void GetTypeInfoType(int index, out System.Runtime.InteropServices.ComTypes.TYPEKIND pTKind);
        void GetTypeInfoOfGuid(ref Guid guid, out ITypeInfo ppTInfo);
        [PreserveSig]
        int GetLibAttr(out IntPtr ppTLibAttr);
        void GetTypeComp(out ITypeComp ppTComp);
        void GetDocumentation(int index, out string strName, out string strDocString, out int dwHelpContext, out string strHelpFile);
        [return: MarshalAs(UnmanagedType.Bool)]
        bool IsName([MarshalAs(UnmanagedType.LPWStr)] string szNameBuf, int lHashVal);
        /// <summary>
        /// On input pcFound is how many matches the two arrays can take; on output it is how many
        /// were found.
        /// </summary>
        void FindName([MarshalAs(UnmanagedType.LPWStr)] string szNameBuf, int lHashVal, IntPtr ppTInfo, IntPtr rgMemId, ref short pcFound);
        [PreserveSig]
        void ReleaseTLibAttr(IntPtr pTLibAttr);
    }

    [ComImport]
    [Guid("00020406-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ICreateTypeLib
    {
        void CreateTypeInfo([MarshalAs(UnmanagedType.LPWStr)] string szName, System.Runtime.InteropServices.ComTypes.TYPEKIND tkind, out IntPtr ppCTInfo);
        void SetName([MarshalAs(UnmanagedType.LPWStr)] string szName);
        void SetVersion(ushort wMajorVerNum, ushort wMinorVerNum);
        void SetGuid(ref Guid guid);
        void SetDocString([MarshalAs(UnmanagedType.LPWStr)] string szDoc);
        void SetHelpFileName([MarshalAs(UnmanagedType.LPWStr)] string szHelpFileName);
        void SetHelpContext(uint dwHelpContext);
        void SetLcid(uint lcid);
        void SetLibFlags(uint uLibFlags);
        void SaveAllChanges();
    }
}
