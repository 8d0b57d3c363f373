/*
 * Tests the RegAsm unit's register and unregister calls and the tregasm command against a scratch
 * directory. The static constructor points Mono's registry and the type library records into that
 * directory before any test runs. Each test emits its own assembly with a fresh CLSID, so tests
 * never share class keys. Checks read Registry.ClassesRoot and the record files directly.
 */
using System;
using System.ComponentModel.Design;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using Xunit;

namespace tregasm.Tests
{
    // One class, so that its tests run one at a time: they share the console and the registries.
    public class RegAsmTests
    {
        /// <summary>
        /// The directory name is new on every run, so keys and records left by an earlier run
        /// cannot make a check pass.
        /// </summary>
        private static readonly string Dir = Path.Combine(Path.GetTempPath(), "tregasm-tests-" + Guid.NewGuid().ToString("N"));
        private static readonly string TypeLibRegistry = Path.Combine(Dir, "typelibs");

        static RegAsmTests()
        {
            Directory.CreateDirectory(Dir);
            // These variables are set in the static constructor, so they are in place before any
            // test touches Registry or RegAsm.
            Environment.SetEnvironmentVariable("TYPELIB_REGISTRY", TypeLibRegistry);
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Dir, "registry"));
        }

        // Name.dll, version 1.2, holds one public class with a new Guid, COM-visible by default.
        private static string Emit(string Name, out string ClassKey, bool ImportedFromTypeLib = false)
        {
            // Save access with Dir makes Builder.Save write the dll into Dir, where the code under
            // test loads it from.
            AssemblyBuilder Builder = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName(Name) { Version = new Version(1, 2) }, AssemblyBuilderAccess.Save, Dir);
            if (ImportedFromTypeLib)
                Builder.SetCustomAttribute(new CustomAttributeBuilder(typeof(ImportedFromTypeLibAttribute).GetConstructors()[0], new object[] { Name }));
            TypeBuilder Server = Builder.DefineDynamicModule(Name, Name + ".dll").DefineType(Name + ".Server", TypeAttributes.Public);
            Guid Clsid = Guid.NewGuid();
            // Fixing the GUID lets the test compute the class key before registration; the "B"
            // format in upper case matches the key that ComClasses builds.
            Server.SetCustomAttribute(new CustomAttributeBuilder(typeof(GuidAttribute).GetConstructors()[0], new object[] { Clsid.ToString() }));
            Server.DefineDefaultConstructor(MethodAttributes.Public);
            Server.CreateType();
            Builder.Save(Name + ".dll");
            // The key points at the InprocServer32 subkey, which registration writes inside the
            // CLSID key.
            ClassKey = @"CLSID\" + Clsid.ToString("B").ToUpperInvariant() + @"\InprocServer32";
            return Path.Combine(Dir, Name + ".dll");
        }

        private static bool Registered(string ClassKey)
        {
            using (RegistryKey Key = Registry.ClassesRoot.OpenSubKey(ClassKey))
                return Key != null;
        }

        // Whether the type library beside the assembly is recorded as registered.
        private static bool Recorded(string FileName)
        {
            // A record is any file whose first line is the .tlb path, so Foo.dll is matched by a
            // line ending in Foo.tlb. When the records directory does not exist, nothing is
            // recorded.
            return Directory.Exists(TypeLibRegistry) && Array.Exists(Directory.GetFiles(TypeLibRegistry), Record => File.ReadAllLines(Record)[0] == Path.ChangeExtension(FileName, ".tlb"));
        }

        // The command's exit code, then what it printed.
        private static string Run(params string[] Args)
        {
            // Console.SetOut is not restored, so later output also goes to this writer. For
            // example, exit code 0 with the line "X: registration succeeded" gives "0 X:
            // registration succeeded", and a run that prints nothing trims to just "2".
            StringWriter Writer = new StringWriter();
            Console.SetOut(Writer);
            return (tregasm.Units.tregasm.Main(Args) + " " + Writer).Trim();
        }

        private sealed class Resolver : ITypeResolutionService
        {
            public string FileName;

            public Assembly GetAssembly(AssemblyName name)
            {
                // Matches only when the requested name is the full file path itself; every other
                // member throws, failing the test if it is called.
                return name.Name == FileName ? Assembly.LoadFrom(FileName) : null;
            }

            public Assembly GetAssembly(AssemblyName name, bool throwOnError) => throw new NotSupportedException();
            public string GetPathOfAssembly(AssemblyName name) => throw new NotSupportedException();
            public Type GetType(string name) => throw new NotSupportedException();
            public Type GetType(string name, bool throwOnError) => throw new NotSupportedException();
            public Type GetType(string name, bool throwOnError, bool ignoreCase) => throw new NotSupportedException();
            public void ReferenceAssembly(AssemblyName name) => throw new NotSupportedException();
        }

        [Fact]
        public void RegisterWritesTheClassKeysAndTheTypeLibrary()
        {
            string FileName = Emit("Register", out string ClassKey);
            Assert.True(RegAsm.Units.RegAsm.RegisterAssembly(FileName, null));
            using (RegistryKey Key = Registry.ClassesRoot.OpenSubKey(ClassKey))
                Assert.Equal("Register.Server", Key.GetValue("Class"));
            Assert.True(File.Exists(Path.ChangeExtension(FileName, ".tlb")));
            Assert.True(Recorded(FileName));
        }

        [Fact]
        public void UnregisterRemovesTheClassKeysAndTheTypeLibraryRecord()
        {
            string FileName = Emit("Unregister", out string ClassKey);
            Assert.True(RegAsm.Units.RegAsm.RegisterAssembly(FileName, null));
            Assert.True(RegAsm.Units.RegAsm.UnregisterAssembly(FileName, null));
            Assert.False(Registered(ClassKey));
            // Register.Server is also the ProgId key, since the class has no ProgIdAttribute; it
            // must be removed too.
            Assert.False(Registered("Unregister.Server"));
            Assert.False(Recorded(FileName));
        }

        [Fact]
        public void ACallersResolutionServiceSuppliesTheAssembly()
        {
            Resolver Service = new Resolver();
            Service.FileName = Emit("Resolved", out string ClassKey);
            Assert.True(RegAsm.Units.RegAsm.RegisterAssembly(Service.FileName, Service));
            Assert.True(Registered(ClassKey));
            Assert.True(Recorded(Service.FileName));
            Assert.True(RegAsm.Units.RegAsm.UnregisterAssembly(Service.FileName, Service));
            Assert.False(Registered(ClassKey));
            Assert.False(Recorded(Service.FileName));
        }

        [Fact]
        public void TheCommandRegistersAndWithUUnregisters()
        {
            string FileName = Emit("Command", out string ClassKey);
            Assert.Equal("0 " + FileName + ": registration succeeded", Run(FileName));
            Assert.True(Registered(ClassKey));
            Assert.Equal("0 " + FileName + ": unregistration succeeded", Run("-u", FileName));
            Assert.False(Registered(ClassKey));
            Assert.False(Recorded(FileName));
        }

        [Fact]
        public void AMissingFileFailsAndOtherArgumentsAreAUsageError()
        {
            string FileName = Path.Combine(Dir, "Missing.dll");
            Assert.False(RegAsm.Units.RegAsm.RegisterAssembly(FileName, null));
            // A missing file makes registration return false, but unregistration throws
            // FileNotFoundException.
            Assert.Throws<FileNotFoundException>(() => RegAsm.Units.RegAsm.UnregisterAssembly(FileName, null));
            Assert.Equal("1 " + FileName + ": registration failed", Run(FileName));
            // Usage errors print nothing and exit with 2: no arguments, -u alone, or an unknown
            // switch.
            Assert.Equal("2", Run());
            Assert.Equal("2", Run("-u"));
            Assert.Equal("2", Run("-x", FileName));
        }

        [Fact]
        public void TypeLibrariesAndAssembliesImportedFromThemAreSkipped()
        {
            string TypeLibFile = Path.Combine(Dir, "Native.dll");
            // 36 bytes are "MSFT" plus a 32-byte TLIBATTR, the size SaveAllChanges writes, so the
            // file looks like a type library and is refused.
            byte[] TypeLibBytes = new byte[36];
            System.Text.Encoding.ASCII.GetBytes("MSFT").CopyTo(TypeLibBytes, 0);
            File.WriteAllBytes(TypeLibFile, TypeLibBytes);
            Assert.False(RegAsm.Units.RegAsm.RegisterAssembly(TypeLibFile, null));
            string FileName = Emit("Imported", out string ClassKey, true);
            // The assembly marked as imported from a type library is refused, and its class key is
            // never written.
            Assert.False(RegAsm.Units.RegAsm.RegisterAssembly(FileName, null));
            Assert.False(Registered(ClassKey));
        }

        [Fact]
        public void UnregisterRebuildsTheTypeLibraryWhenItsFileIsGone()
        {
            string FileName = Emit("Deleted", out _);
            Assert.True(RegAsm.Units.RegAsm.RegisterAssembly(FileName, null));
            // Deleting the .tlb after registration checks that unregistration still succeeds and
            // drops the record without the file.
            File.Delete(Path.ChangeExtension(FileName, ".tlb"));
            Assert.True(RegAsm.Units.RegAsm.UnregisterAssembly(FileName, null));
            Assert.False(Recorded(FileName));
        }
    }
}
