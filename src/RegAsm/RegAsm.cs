/*
 * Registers a .NET assembly for COM and exports a matching .tlb beside it, or undoes both, behind
 * the tregasm console entry point. Main checks the arguments and calls RegisterAssembly or
 * UnregisterAssembly. Each of these loads the assembly and calls RegistrationServices, then calls
 * RegisterTypeLib or UnregisterTypeLib. Those two use TypeLibConverter with a TExporterCallback
 * and the oleaut32 imports in ActiveX. The .tlb path is the assembly path with its extension
 * changed to .tlb, and nothing is shared between calls.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Delphi.Units;
using Borland.Vcl;
using Borland.Vcl.Units;

namespace RegAsm
{
	namespace Units
	{
		public sealed class RegAsm
		{
			/// <summary>
			/// Dependent units initialize in this order, then this unit's own Initialize();
			/// both the ActiveX and Windows units must be ready before any interop call.
			/// </summary>
			static RegAsm()
			{
                RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
                RuntimeHelpers.RunClassConstructor(typeof(Classes).TypeHandle);
                RuntimeHelpers.RunClassConstructor(typeof(ActiveX).TypeHandle);
                RuntimeHelpers.RunClassConstructor(typeof(Windows).TypeHandle);
                RuntimeHelpers.RunClassConstructor(typeof(SysUtils).TypeHandle);
                Initialize();
            }

            /// <summary>
            /// Only the HRESULT decides the result. A file that oleaut32 can open as a type library
            /// gives true, and the loaded library is dropped.
            /// </summary>
            internal static bool ContainsEmbeddedTlb([In]string FileName)
            {
                bool Result;
                ITypeLib tlib;
                Result = ActiveX.LoadTypeLibEx(FileName, tagREGKIND.REGKIND_NONE, out tlib) == 0;
                return Result;
            }

            internal static bool IsAssemblyImportedFromCom(System.Reflection.Assembly Assem)
            {
                bool Result;
                // ImportedFromTypeLibAttribute marks an interop assembly generated from an
                // existing type library, and such an assembly is not registered again. A null
                // array counts as empty.
                object[] attrs = Assem.GetCustomAttributes(typeof(System.Runtime.InteropServices.ImportedFromTypeLibAttribute), false);
                Result = (attrs != null ? attrs.Length : 0) != 0;
                return Result;
            }

            /// <summary>
            /// Exports Assem as a type library, writes it to TypeLibName and registers it with the
            /// .tlb's own directory as help directory. For example, C:\Libs\Foo.tlb is registered
            /// with help directory C:\Libs. The result is false when the converter returns no
            /// ITypeLib.
            /// </summary>
            internal static bool RegisterTypeLib(System.Reflection.Assembly Assem, [In]string TypeLibName)
            {
                bool Result = false;
                ITypeLib TLib;
                ICreateTypeLib createTypeLib;
                System.Runtime.InteropServices.ITypeLibConverter converter;
                System.Runtime.InteropServices.ITypeLibExporterNotifySink callback = new TExporterCallback();
                converter = new System.Runtime.InteropServices.TypeLibConverter();
                // OnlyReferenceRegistered lets the export refer to other assemblies' types only
                // through type libraries that are already registered.
                TLib = converter.ConvertAssemblyToTypeLib(Assem, TypeLibName, System.Runtime.InteropServices.TypeLibExporterFlags.OnlyReferenceRegistered, callback) as ITypeLib;
                if (TLib != null)
                {
                    createTypeLib = TLib as ICreateTypeLib;
                    // The converter builds the library in memory. SaveAllChanges writes the .tlb
                    // file, so the file exists before RegisterTypeLib records its path.
                    createTypeLib.SaveAllChanges();
                    Result = ActiveX.RegisterTypeLib(TLib, TypeLibName, System.IO.Path.GetDirectoryName(TypeLibName)) == 0;
                }
                return Result;
            }

            /// <summary>
            /// Unregisters by library attributes, not by file. If the existing .tlb cannot be
            /// loaded, a library is rebuilt in memory from the assembly only to read the same GUID
            /// and version, and that library is never saved.
            /// </summary>
            internal static bool UnregisterTypeLib(System.Reflection.Assembly Assem, [In]string TypeLibName)
            {
                bool Result = false;
                ITypeLib TLib;
                tagTLIBATTR la;
                System.IntPtr tla;
                if (ActiveX.LoadTypeLibEx(TypeLibName, tagREGKIND.REGKIND_NONE, out TLib) != 0 && TLib == null)
                {
                    System.Runtime.InteropServices.ITypeLibConverter converter;
                    System.Runtime.InteropServices.ITypeLibExporterNotifySink callback = new TExporterCallback();
                    converter = new System.Runtime.InteropServices.TypeLibConverter();
                    TLib = converter.ConvertAssemblyToTypeLib(Assem, TypeLibName, System.Runtime.InteropServices.TypeLibExporterFlags.OnlyReferenceRegistered, callback) as ITypeLib;
                }
                if (TLib != null && TLib.GetLibAttr(out tla) == 0)
                {
                    // GetLibAttr returns unmanaged memory owned by the library. The struct is
                    // copied out, and finally hands the pointer back on every path after
                    // GetLibAttr succeeds.
                    la = (tagTLIBATTR)Marshal.PtrToStructure(tla, typeof(tagTLIBATTR));
                    try
                    {
                        Result = ActiveX.UnRegisterTypeLib(la.guid, la.wMajorVerNum, la.wMinorVerNum, la.lcid, la.syskind) == 0;
                    }
                    finally
                    {
                        TLib.ReleaseTLibAttr(tla);
                    }
                }
                return Result;
            }

            /// <summary>
            /// Returns false without registering when the file is missing, opens as a type library,
            /// yields no assembly, or was imported from COM.
            /// </summary>
            public static bool RegisterAssembly([In]string FileName, [DefaultParameterValue(null)]System.ComponentModel.Design.ITypeResolutionService TypeResolutionService)
            {
                System.Reflection.Assembly Asm;
                System.Runtime.InteropServices.RegistrationServices rs;
                bool Result = false;
                if (SysUtils.FileExists(FileName) && !ContainsEmbeddedTlb(FileName))
                {
                    if (TypeResolutionService == null)
                    {
                        Asm = System.Reflection.Assembly.LoadFrom(FileName);
                    }
                    else
                    {
                        System.Reflection.AssemblyName asmName = new System.Reflection.AssemblyName();
                        asmName.Name = FileName;
                        Asm = TypeResolutionService.GetAssembly(asmName);
                    }
                    if (Asm != null && !IsAssemblyImportedFromCom(Asm))
                    {
                        rs = new System.Runtime.InteropServices.RegistrationServices();
                        // RegistrationServices.RegisterAssembly returns false when no types were
                        // registered. That case counts as success and no .tlb is written.
                        // Otherwise the result comes from exporting and registering the .tlb.
                        if (!rs.RegisterAssembly(Asm, System.Runtime.InteropServices.AssemblyRegistrationFlags.None) || RegisterTypeLib(Asm, SysUtils.ChangeFileExt(FileName, ".tlb")))
                        {
                            Result = true;
                        }
                    }
                }
                return Result;
            }

            /// <summary>
            /// There is no existence or embedded-library check here, so a missing file ends in an
            /// exception from LoadFrom.
            /// </summary>
            public static bool UnregisterAssembly([In]string FileName, [DefaultParameterValue(null)]System.ComponentModel.Design.ITypeResolutionService TypeResolutionService)
            {
                System.Reflection.Assembly Asm;
                System.Runtime.InteropServices.RegistrationServices rs;
                bool Result = false;
                if (TypeResolutionService == null)
                {
                    Asm = System.Reflection.Assembly.LoadFrom(FileName);
                }
                else
                {
                    System.Reflection.AssemblyName asmName = new System.Reflection.AssemblyName();
                    asmName.Name = FileName;
                    Asm = TypeResolutionService.GetAssembly(asmName);
                }
                if (Asm != null)
                {
                    rs = new System.Runtime.InteropServices.RegistrationServices();
                    // As in registration, false from UnregisterAssembly yields success without
                    // touching the type library.
                    if (!rs.UnregisterAssembly(Asm) || UnregisterTypeLib(Asm, SysUtils.ChangeFileExt(FileName, ".tlb")))
                    {
                        Result = true;
                    }
                }
                return Result;
            }

            public static void Initialize() {}
        }
    }
}

namespace tregasm
{
    namespace Units
    {
		public sealed class tregasm
		{
			/// <summary>
			/// Initializes the RTL System unit, then RegAsm, then runs Initialize().
			/// </summary>
			static tregasm()
			{
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(RegAsm.Units.RegAsm).TypeHandle);
                Initialize();
            }

            public static void Initialize()
            {}

            /// <summary>
            /// tregasm [-u] File.dll; exits 0 on success, 1 on failure, 2 on a usage error.
            /// </summary>
            public static int Main(string[] Args)
            {
                int Result = 2;
                // ["-u", "Foo.dll"] unregisters and ["Foo.dll"] registers. [], ["-u"], ["x",
                // "Foo.dll"] or three arguments print usage and return 2.
                bool Unregister = Args.Length == 2 && Args[0] == "-u";
                if (Unregister || (Args.Length == 1 && Args[0] != "-u"))
                {
                    // The file is always the last argument, made absolute against the current
                    // directory.
                    string FileName = System.IO.Path.GetFullPath(Args[Args.Length - 1]);
                    string Reason = "";
                    bool Succeeded = false;
                    try
                    {
                        Succeeded = Unregister ? RegAsm.Units.RegAsm.UnregisterAssembly(FileName, null) : RegAsm.Units.RegAsm.RegisterAssembly(FileName, null);
                    }
                    catch (System.Exception E)
                    {
                        // Any exception counts as failure and its message is appended, e.g.
                        // "C:\Libs\Foo.dll: registration failed: <message>".
                        Reason = ": " + E.Message;
                    }
                    System.Console.WriteLine("{0}: {1} {2}{3}", FileName, Unregister ? "unregistration" : "registration", Succeeded ? "succeeded" : "failed", Reason);
                    Result = Succeeded ? 0 : 1;
                }
                else
                    System.Console.Error.WriteLine("Usage: tregasm [-u] File.dll");
                return Result;
            }
        }
    }
}
