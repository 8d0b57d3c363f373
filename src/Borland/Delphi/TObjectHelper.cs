/*
 * Maps Delphi's TObject methods onto .NET reflection, with a metaclass object standing in for a
 * class reference. The metaclass holds only the runtime handle of the class it stands for, and
 * every helper recovers the Type from that handle before answering. ClassOf turns a Type back into
 * a metaclass. It returns the shared static f of a nested metaclass subclass when the class
 * declares one. Otherwise it returns a new base metaclass on every call, so two such results are
 * different objects. Member lookups use AnyMember, so names match case-insensitively across
 * static, instance, public and non-public members.
 */
using System;
using System.Reflection;

namespace Borland.Delphi
{
    /// <summary>
    /// The metaclass base: one instance stands for a class, as a class reference does.
    /// </summary>
    public class __na21253d601aa31a4612b438b
    {
        protected internal RuntimeTypeHandle FInstanceTypeHandle;

        public virtual object __n44d8890f883820620ec58307()
        {
            // Passing true lets a private or protected parameterless constructor be used; a type
            // without any parameterless constructor throws MissingMethodException here.
            object Result = Activator.CreateInstance(Type.GetTypeFromHandle(FInstanceTypeHandle), true);
            return Result;
        }
    }

    /// <summary>
    /// TObject's methods for any .NET object or metaclass.
    /// </summary>
    public static class TObjectHelper
    {
        private const BindingFlags AnyMember = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.IgnoreCase;

        private static Type InstanceType(__na21253d601aa31a4612b438b Self)
        {
            return Type.GetTypeFromHandle(Self.FInstanceTypeHandle);
        }

        // The static field f of the class's nested metaclass; a class without one gets a new one.
        private static __na21253d601aa31a4612b438b ClassOf(Type AType)
        {
            foreach (Type Nested in AType.GetNestedTypes(AnyMember))
            {
                if (Nested.IsSubclassOf(typeof(__na21253d601aa31a4612b438b)))
                {
                    // Runs the nested class's static constructor before f is read. Only the first
                    // such nested type found is used, and one without a field f makes GetField
                    // return null, so GetValue throws.
                    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(Nested.TypeHandle);
                    return (__na21253d601aa31a4612b438b)Nested.GetField("f", AnyMember).GetValue(null);
                }
            }
            __na21253d601aa31a4612b438b Result = new __na21253d601aa31a4612b438b();
            Result.FInstanceTypeHandle = AType.TypeHandle;
            return Result;
        }

        public static void Free(object Self)
        {
            // Objects that are not IDisposable, null included, are left to the garbage collector
            // and nothing happens.
            if (Self is IDisposable)
                ((IDisposable)Self).Dispose();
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
            // Compares against Type.Name, without namespace and ignoring case, so "tfoo" matches a
            // class named TFoo.
            return string.Equals(ClassName(Self), Name, StringComparison.OrdinalIgnoreCase);
        }

        public static __na21253d601aa31a4612b438b ClassParent(__na21253d601aa31a4612b438b Self)
        {
            Type Parent = InstanceType(Self).BaseType;
            // Only object and interfaces have a null BaseType, so the chain of ClassParent calls
            // ends in null after object.
            return Parent == null ? null : ClassOf(Parent);
        }

        public static Type ClassInfo(__na21253d601aa31a4612b438b Self)
        {
            return InstanceType(Self);
        }

        public static bool InheritsFrom(__na21253d601aa31a4612b438b Self, __na21253d601aa31a4612b438b AClass)
        {
            // IsAssignableFrom makes a class inherit from itself: InheritsFrom(X, X) is true, and
            // a null AClass gives false.
            return AClass != null && InstanceType(AClass).IsAssignableFrom(InstanceType(Self));
        }

        public static MemberInfo MethodAddress(__na21253d601aa31a4612b438b Self, string AName)
        {
            MemberInfo[] Methods = InstanceType(Self).GetMember(AName, MemberTypes.Method, AnyMember);
            // With overloads or names differing only in case, the first match is returned, in no
            // guaranteed order.
            return Methods.Length == 0 ? null : Methods[0];
        }

        public static string MethodName(__na21253d601aa31a4612b438b Self, MemberInfo ACode)
        {
            // Gives the name only when the method's declaring type is Self's class, an ancestor of
            // it, or an interface it implements; otherwise an empty string.
            return ACode != null && ACode.DeclaringType.IsAssignableFrom(InstanceType(Self)) ? ACode.Name : string.Empty;
        }

        // The field, through which its value is read and written.
        public static object FieldAddress(object Self, string AName)
        {
            // Returns a FieldInfo, or null; private fields declared in base classes are not found
            // by GetField.
            return Self.GetType().GetField(AName, AnyMember);
        }

        // Hands the message to the object's DefaultHandler, where it has one.
        public static void Dispatch(object Self, ref object Message)
        {
            object[] Args = new object[] { Message };
            // Only a DefaultHandler taking one object by reference matches. Invoke writes the
            // by-ref result back into Args[0], which the next lines copy into Message; without a
            // handler, Message is returned unchanged.
            MethodInfo Handler = Self.GetType().GetMethod("DefaultHandler", AnyMember, null, new Type[] { typeof(object).MakeByRefType() }, null);
            if (Handler != null)
                Handler.Invoke(Self, Args);
            Message = Args[0];
        }
    }
}
