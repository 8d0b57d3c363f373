using System;
using System.Collections.Generic;
using System.Reflection;

namespace Borland.Delphi
{
    /// <summary>
    /// The metaclass base: one instance stands for a class, as a class reference does.
    /// </summary>
    public class __na21253d601aa31a4612b438b
    {
        protected internal RuntimeTypeHandle FInstanceTypeHandle;

        /// <summary>
        /// Creates an instance of the class this metaclass stands for.
        /// </summary>
        public virtual object __n44d8890f883820620ec58307()
        {
            object Result = Activator.CreateInstance(Type.GetTypeFromHandle(FInstanceTypeHandle), true);
            return Result;
        }
    }

    /// <summary>
    /// TObject's methods for any .NET object or metaclass.
    /// </summary>
    public static class TObjectHelper
    {
        private static readonly Dictionary<Type, __na21253d601aa31a4612b438b> Metaclasses = new Dictionary<Type, __na21253d601aa31a4612b438b>();

        private static Type InstanceType(__na21253d601aa31a4612b438b Self)
        {
            return Type.GetTypeFromHandle(Self.FInstanceTypeHandle);
        }

        /// <summary>
        /// The class's single metaclass instance: the static field f of its nested metaclass, or,
        /// for a class that has none, one made here once.
        /// </summary>
        private static __na21253d601aa31a4612b438b ClassOf(Type AType)
        {
            __na21253d601aa31a4612b438b Result;
            lock (Metaclasses)
            {
                if (!Metaclasses.TryGetValue(AType, out Result))
                {
                    foreach (Type Nested in AType.GetNestedTypes(BindingFlags.Public | BindingFlags.NonPublic))
                    {
                        FieldInfo Field = Nested.GetField("f", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                        if (Nested.IsSubclassOf(typeof(__na21253d601aa31a4612b438b)) && Field != null)
                        {
                            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(Nested.TypeHandle);
                            Result = (__na21253d601aa31a4612b438b)Field.GetValue(null);
                        }
                    }
                    if (Result == null)
                    {
                        Result = new __na21253d601aa31a4612b438b();
                        Result.FInstanceTypeHandle = AType.TypeHandle;
                    }
                    Metaclasses[AType] = Result;
                }
            }
            return Result;
        }

        public static void Free(object Self)
        {
            IDisposable Disposable = Self as IDisposable;
            if (Disposable != null)
                Disposable.Dispose();
        }

        public static __na21253d601aa31a4612b438b ClassType(object Self)
        {
            return ClassOf(Self.GetType());
        }

        public static string ClassName(__na21253d601aa31a4612b438b Self)
        {
            return InstanceType(Self).Name;
        }

        public static bool ClassNameIs(__na21253d601aa31a4612b438b Self, string Name)
        {
            return string.Equals(ClassName(Self), Name, StringComparison.OrdinalIgnoreCase);
        }

        public static __na21253d601aa31a4612b438b ClassParent(__na21253d601aa31a4612b438b Self)
        {
            Type Parent = InstanceType(Self).BaseType;
            return Parent == null ? null : ClassOf(Parent);
        }

        public static Type ClassInfo(__na21253d601aa31a4612b438b Self)
        {
            return InstanceType(Self);
        }

        public static bool InheritsFrom(__na21253d601aa31a4612b438b Self, __na21253d601aa31a4612b438b AClass)
        {
            return AClass != null && InstanceType(AClass).IsAssignableFrom(InstanceType(Self));
        }

        public static MemberInfo MethodAddress(__na21253d601aa31a4612b438b Self, string AName)
        {
            MemberInfo[] Methods = InstanceType(Self).GetMember(AName, MemberTypes.Method, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.IgnoreCase);
            return Methods.Length == 0 ? null : Methods[0];
        }

        public static string MethodName(__na21253d601aa31a4612b438b Self, MemberInfo ACode)
        {
            return ACode != null && ACode.DeclaringType.IsAssignableFrom(InstanceType(Self)) ? ACode.Name : string.Empty;
        }

        /// <summary>
        /// The field of that name, through which its value is read and written; null when there is none.
        /// </summary>
        public static object FieldAddress(object Self, string AName)
        {
            return Self.GetType().GetField(AName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.IgnoreCase);
        }

        /// <summary>
        /// Hands the message to the object's DefaultHandler(ref object) where it has one; an object
        /// without a handler ignores it.
        /// </summary>
        public static void Dispatch(object Self, ref object Message)
        {
            MethodInfo Handler = Self.GetType().GetMethod("DefaultHandler", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new Type[] { typeof(object).MakeByRefType() }, null);
            if (Handler != null)
            {
                object[] Args = new object[] { Message };
                Handler.Invoke(Self, Args);
                Message = Args[0];
            }
        }
    }
}
