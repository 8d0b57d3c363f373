/*
 * Provides the notification sink that TypeLibConverter calls while RegAsm exports an assembly to a
 * type library, along with TObject-style members and a metaclass. Export events are ignored and
 * reference requests get null. Instance members forward to TObjectHelper with this object, and the
 * static ones forward with a TExporterCallbackMeta. The metaclass keeps one shared instance in f
 * and can create new callbacks.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Vcl;
using RegAsm.Units;

namespace RegAsm
{
    internal class TExporterCallback : System.Runtime.InteropServices.ITypeLibExporterNotifySink
    {
        /// <summary>
        /// Converter warnings and messages are discarded, so none reach the console.
        /// </summary>
        public void ReportEvent(System.Runtime.InteropServices.ExporterEventKind eventKind, int eventCode, string eventMsg)
        {
        }

        /// <summary>
        /// Returning null gives the converter no type library for a referenced assembly.
        /// </summary>
        public object ResolveRef(System.Reflection.Assembly Assem)
        {
            object Result = null;
            return Result;
        }

        public void Free()
        {
            TObjectHelper.Free(this);
        }

        [return: TAliasType(typeof(__na21253d601aa31a4612b438b))]
        public __na21253d601aa31a4612b438b ClassType()
        {
            return TObjectHelper.ClassType(this);
        }

        [TMethod(4)]
        public static string ClassName(TExporterCallbackMeta Self)
        {
            return TObjectHelper.ClassName(Self);
        }

        [TMethod(4)]
        public static bool ClassNameIs(TExporterCallbackMeta Self, [In]string Name)
        {
            return TObjectHelper.ClassNameIs(Self, Name);
        }

        [TMethod(4)]
        [return: TAliasType(typeof(__na21253d601aa31a4612b438b))]
        public static __na21253d601aa31a4612b438b ClassParent(TExporterCallbackMeta Self)
        {
            return TObjectHelper.ClassParent(Self);
        }

        [TMethod(4)]
        public static Type ClassInfo(TExporterCallbackMeta Self)
        {
            return TObjectHelper.ClassInfo(Self);
        }

        [TMethod(4)]
        public static bool InheritsFrom(TExporterCallbackMeta Self, __na21253d601aa31a4612b438b AClass)
        {
            return TObjectHelper.InheritsFrom(Self,AClass);
        }

        [TMethod(4)]
        public static System.Reflection.MemberInfo MethodAddress(TExporterCallbackMeta Self, [In]string AName)
        {
            return TObjectHelper.MethodAddress(Self, AName);
        }

        [TMethod(4)]
        public static string MethodName(TExporterCallbackMeta Self, System.Reflection.MemberInfo ACode)
        {
            return TObjectHelper.MethodName(Self, ACode);
        }

        public object FieldAddress([In]string AName)
        {
            return TObjectHelper.FieldAddress(this, AName);
        }

        public void Dispatch(ref object Message)
        {
            TObjectHelper.Dispatch(this, ref Message);
        }

        /// <summary>
        /// Touching this class first initializes the RegAsm unit and, through it, that unit's
        /// dependencies.
        /// </summary>
        static TExporterCallback()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::RegAsm.Units.RegAsm).TypeHandle);
        }

        [System.CLSCompliant(false)]
        [System.Runtime.InteropServices.ComVisible(false)]
        protected internal class TExporterCallbackMeta : __na21253d601aa31a4612b438b
        {
            internal static TExporterCallbackMeta f;

            public TExporterCallbackMeta()
            {
                // Ties this metaclass to TExporterCallback so TObjectHelper can answer class
                // queries such as ClassName through it.
                FInstanceTypeHandle = typeof(TExporterCallback).TypeHandle;
            }

            static TExporterCallbackMeta()
            {
                // The shared instance exists before the TExporterCallback static constructor is
                // forced to run.
                f = new TExporterCallback.TExporterCallbackMeta();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TExporterCallback).TypeHandle);
            }

            /// <summary>
            /// Creates a new TExporterCallback with its parameterless constructor.
            /// </summary>
            public override object __n44d8890f883820620ec58307()
            {
                object Result = new TExporterCallback();
                return Result;
            }
        }
    }
}
