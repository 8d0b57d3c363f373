// Stand-in for the runtime's COM registration, which Mono leaves unimplemented (see README). It
// writes each COM class's keys under HKEY_CLASSES_ROOT in Mono's registry.
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Win32;

namespace System.Runtime.InteropServices
{
    public class RegistrationServices
    {
        // Public, non-abstract classes with a public default constructor, COM-visible by their own
        // ComVisibleAttribute, else by the assembly's; with the names of their CLSID and ProgId keys.
        private static IEnumerable<KeyValuePair<Type, string[]>> ComClasses(Assembly Assem)
        {
            foreach (Type ClassType in Assem.GetExportedTypes())
            {
                object[] Visible = ClassType.GetCustomAttributes(typeof(ComVisibleAttribute), false);
                object[] ProgId = ClassType.GetCustomAttributes(typeof(ProgIdAttribute), false);
                if (Visible.Length == 0)
                    Visible = Assem.GetCustomAttributes(typeof(ComVisibleAttribute), false);
                if (ClassType.IsClass && !ClassType.IsAbstract && ClassType.GetConstructor(Type.EmptyTypes) != null && (Visible.Length == 0 || ((ComVisibleAttribute)Visible[0]).Value))
                    yield return new KeyValuePair<Type, string[]>(ClassType, new string[] { ClassType.GUID.ToString("B").ToUpperInvariant(), ProgId.Length == 0 ? ClassType.FullName : ((ProgIdAttribute)ProgId[0]).Value });
            }
        }

        /// <summary>
        /// Unlike the runtime's RegisterAssembly, this stub ignores flags, so CodeBase is written
        /// even without SetCodeBase. It also writes no ThreadingModel and calls no
        /// ComRegisterFunction methods.
        /// </summary>
        public virtual bool RegisterAssembly(Assembly assembly, AssemblyRegistrationFlags flags)
        {
            bool Result = false;
            foreach (KeyValuePair<Type, string[]> Class in ComClasses(assembly))
            {
                using (RegistryKey Key = Registry.ClassesRoot.CreateSubKey(@"CLSID\" + Class.Value[0]))
                {
                    Key.SetValue("", Class.Key.FullName);
                    Key.CreateSubKey("ProgId").SetValue("", Class.Value[1]);
                    RegistryKey Server = Key.CreateSubKey("InprocServer32");
                    Server.SetValue("", "mscoree.dll");
                    Server.SetValue("Class", Class.Key.FullName);
                    Server.SetValue("Assembly", assembly.FullName);
                    Server.SetValue("RuntimeVersion", assembly.ImageRuntimeVersion);
                    Server.SetValue("CodeBase", assembly.CodeBase);
                }
                using (RegistryKey Key = Registry.ClassesRoot.CreateSubKey(Class.Value[1]))
                {
                    Key.SetValue("", Class.Key.FullName);
                    Key.CreateSubKey("CLSID").SetValue("", Class.Value[0]);
                }
                Result = true;
            }
            return Result;
        }

        /// <summary>
        /// Unlike the runtime's, this stub calls no ComUnregisterFunction methods.
        /// </summary>
        public virtual bool UnregisterAssembly(Assembly assembly)
        {
            bool Result = false;
            foreach (KeyValuePair<Type, string[]> Class in ComClasses(assembly))
            {
                foreach (string Name in new string[] { @"CLSID\" + Class.Value[0], Class.Value[1] })
                {
                    RegistryKey Key = Registry.ClassesRoot.OpenSubKey(Name);
                    if (Key != null)
                    {
                        Key.Close();
                        Registry.ClassesRoot.DeleteSubKeyTree(Name);
                        Result = true;
                    }
                }
            }
            return Result;
        }
    }
}
