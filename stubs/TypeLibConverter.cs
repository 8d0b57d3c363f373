// Stand-in for the runtime's type library exporter, which Mono leaves unimplemented (see README).
// SaveAllChanges writes the library as stubs/oleaut32.c reads it: MSFT, then the TLIBATTR.
using System.Reflection;
using System.Runtime.InteropServices.ComTypes;
using Borland.Vcl;

namespace System.Runtime.InteropServices
{
    /// <summary>
    /// The runtime's ITypeLibConverter also declares ConvertTypeLibToAssembly and
    /// GetPrimaryInteropAssembly; this one declares only the export.
    /// </summary>
    public interface ITypeLibConverter
    {
        object ConvertAssemblyToTypeLib(Assembly assembly, string strTypeLibName, TypeLibExporterFlags flags, ITypeLibExporterNotifySink notifySink);
    }

    public sealed class TypeLibConverter : ITypeLibConverter
    {
        // The assembly's GuidAttribute, else a GUID derived from its full name; its major.minor
        // version; LCID 0; SYS_WIN32.
        public object ConvertAssemblyToTypeLib(Assembly assembly, string strTypeLibName, TypeLibExporterFlags flags, ITypeLibExporterNotifySink notifySink)
        {
            // Unlike the runtime's exporter, this stub ignores flags and notifySink and exports no
            // type information, only the library's attributes.
            ExportedTypeLib Result = new ExportedTypeLib();
            Version AssemVersion = assembly.GetName().Version;
            object[] GuidAttrs = assembly.GetCustomAttributes(typeof(GuidAttribute), false);
            if (GuidAttrs.Length != 0)
                Result.Attr.guid = new System.Guid(((GuidAttribute)GuidAttrs[0]).Value);
            else
                Result.Attr.guid = new System.Guid(Security.Cryptography.MD5.Create().ComputeHash(Text.Encoding.UTF8.GetBytes(assembly.FullName)));
            Result.Attr.wMajorVerNum = (ushort)AssemVersion.Major;
            Result.Attr.wMinorVerNum = (ushort)AssemVersion.Minor;
            Result.Attr.syskind = 1;
            Result.FileName = strTypeLibName;
            return Result;
        }

        private sealed class ExportedTypeLib : Borland.Vcl.ITypeLib, ICreateTypeLib
        {
            public tagTLIBATTR Attr;
            public string FileName;

            public int GetLibAttr(out IntPtr ppTLibAttr)
            {
                ppTLibAttr = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(tagTLIBATTR)));
                Marshal.StructureToPtr(Attr, ppTLibAttr, false);
                return 0;
            }

            public void ReleaseTLibAttr(IntPtr pTLibAttr)
            {
                Marshal.FreeCoTaskMem(pTLibAttr);
            }

            public void SaveAllChanges()
            {
                byte[] Bytes = new byte[4 + Marshal.SizeOf(typeof(tagTLIBATTR))];
                IntPtr Buffer;
                GetLibAttr(out Buffer);
                Text.Encoding.ASCII.GetBytes("MSFT").CopyTo(Bytes, 0);
                Marshal.Copy(Buffer, Bytes, 4, Bytes.Length - 4);
                ReleaseTLibAttr(Buffer);
                IO.File.WriteAllBytes(FileName, Bytes);
            }

            /// <summary>
            /// Every query and setter below throws, where the runtime's exported library would
            /// answer them.
            /// </summary>
            public int GetTypeInfoCount() => throw new NotSupportedException();
            public void GetTypeInfo(int index, out ITypeInfo ppTI) => throw new NotSupportedException();
            public void GetTypeInfoType(int index, out ComTypes.TYPEKIND pTKind) => throw new NotSupportedException();
            public void GetTypeInfoOfGuid(ref Guid guid, out ITypeInfo ppTInfo) => throw new NotSupportedException();
            public void GetTypeComp(out ITypeComp ppTComp) => throw new NotSupportedException();
            public void GetDocumentation(int index, out string strName, out string strDocString, out int dwHelpContext, out string strHelpFile) => throw new NotSupportedException();
            public bool IsName(string szNameBuf, int lHashVal) => throw new NotSupportedException();
            public void FindName(string szNameBuf, int lHashVal, IntPtr ppTInfo, IntPtr rgMemId, ref short pcFound) => throw new NotSupportedException();
            public void CreateTypeInfo(string szName, ComTypes.TYPEKIND tkind, out IntPtr ppCTInfo) => throw new NotSupportedException();
            public void SetName(string szName) => throw new NotSupportedException();
            public void SetVersion(ushort wMajorVerNum, ushort wMinorVerNum) => throw new NotSupportedException();
            public void SetGuid(ref Guid guid) => throw new NotSupportedException();
            public void SetDocString(string szDoc) => throw new NotSupportedException();
            public void SetHelpFileName(string szHelpFileName) => throw new NotSupportedException();
            public void SetHelpContext(uint dwHelpContext) => throw new NotSupportedException();
            public void SetLcid(uint lcid) => throw new NotSupportedException();
            public void SetLibFlags(uint uLibFlags) => throw new NotSupportedException();
        }
    }
}
