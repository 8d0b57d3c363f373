using System;

namespace Borland.Delphi
{
    /// <summary>
    /// Names the type alias that a return value is declared with, such as a class reference type.
    /// </summary>
    [AttributeUsage(AttributeTargets.ReturnValue | AttributeTargets.Parameter | AttributeTargets.Field)]
    public sealed class TAliasTypeAttribute : Attribute
    {
        public readonly Type AliasType;

        public TAliasTypeAttribute(Type AliasType)
        {
            this.AliasType = AliasType;
        }
    }

    /// <summary>
    /// Marks a method with its kind; 4 is a class method that takes its metaclass as Self.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class TMethodAttribute : Attribute
    {
        public readonly int Kind;

        public TMethodAttribute(int Kind)
        {
            this.Kind = Kind;
        }
    }
}
