/*
 * Declares the oleaut32 entry points that open, register and unregister COM type libraries, and
 * makes sure the System, Messages, Windows and Types units are initialized before this one. Each
 * import returns the HRESULT as an int, and callers treat 0 (S_OK) as success and any other value
 * as failure.
 */
using System.Runtime.InteropServices;
using System.Security;
using Borland.Delphi.Units;
using Borland.Vcl;
using Borland.Vcl.Units;

namespace Borland.Vcl.Units
{
	internal sealed class ActiveX
	{
        /// <summary>
        /// With REGKIND_NONE the library is only opened and nothing is written to the registry,
        /// which is how callers probe a file or read its attributes.
        /// </summary>
        [DllImport("oleaut32.dll",EntryPoint="LoadTypeLibEx",CharSet=System.Runtime.InteropServices.CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity()]
        [return: HRESULT]
        internal static extern int LoadTypeLibEx([MarshalAs(UnmanagedType.LPWStr)] string szFile, tagREGKIND regkind, out Borland.Vcl.ITypeLib tlib);

        [DllImport("oleaut32.dll",EntryPoint="RegisterTypeLib",CharSet=System.Runtime.InteropServices.CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity()]
        [return: HRESULT]
        internal static extern int RegisterTypeLib([In] [MarshalAs(UnmanagedType.Interface)] Borland.Vcl.ITypeLib tlib, [MarshalAs(UnmanagedType.LPWStr)] string szFullPath, string szHelpDir);

        /// <summary>
        /// The GUID is marshaled as a pointer to the structure. The library ID, version, locale and
        /// system kind together pick the registry entry to remove, so callers copy all of them from
        /// one TLIBATTR.
        /// </summary>
        [DllImport("oleaut32.dll",EntryPoint="UnRegisterTypeLib",CharSet=System.Runtime.InteropServices.CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity()]
        [return: HRESULT]
        internal static extern int UnRegisterTypeLib([In] [MarshalAs(UnmanagedType.LPStruct)] System.Guid libID, ushort wVerMajor, ushort wVerMinor, uint lcid, int syskind);

		/// <summary>
		/// Runs the static constructors of the units this unit depends on, in order, before its own
		/// Initialize().
		/// </summary>
		static ActiveX()
		{
            // RunClassConstructor runs each static constructor at most once, so the dependent
            // units start in a fixed order whichever unit is touched first.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Messages).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Windows).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Types).TypeHandle);
            Initialize();
        }

        internal static void Initialize()
        {}

        private sealed class TypeAliases
        {
            private System.Guid TIID;

            private System.Guid TCLSID;

            private System.Guid FMTID;

            private System.Guid TFmtID;

            private System.IntPtr PSafeArray;

            private Borland.Vcl.tagTLIBATTR TTLibAttr;

            private Borland.Vcl.tagTLIBATTR TLIBATTR;

            private Borland.Vcl.tagREGKIND TRegKind;
        }
    }
}
