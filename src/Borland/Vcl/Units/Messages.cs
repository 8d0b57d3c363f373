/*
 * Initializes the System unit's class constructor before calling this unit's own empty Initialize.
 */
namespace Borland.Vcl.Units
{
	internal sealed class Messages
	{
		static Messages()
		{
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
            Initialize();
        }

        internal static void Initialize()
        {}
    }
}
