/*
 * Its static constructor runs the System unit's class constructor first, then this unit's empty
 * Initialize.
 */
namespace Borland.Vcl.Units
{
	internal sealed class Classes
	{
		static Classes()
		{
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
            Initialize();
        }

        internal static void Initialize()
        {}
    }
}
