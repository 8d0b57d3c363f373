using System;

namespace Borland.Delphi
{
    // The type alias that a value is declared with, such as a class reference type.
    [AttributeUsage(AttributeTargets.ReturnValue | AttributeTargets.Parameter | AttributeTargets.Field)]
    public sealed class TAliasTypeAttribute : Attribute
    {
        public readonly Type AliasType;

        public TAliasTypeAttribute(Type AliasType)
        {
            this.AliasType = AliasType;
        }
    }

    // A method's kind; 4 is a class method that takes its metaclass as Self.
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
