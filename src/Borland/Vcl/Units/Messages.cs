namespace Borland.Vcl.Units
{
	internal sealed class Messages
	{
		/// <summary>
		/// The System unit initializes first, then this unit's own initialization c().
		/// </summary>
		static Messages()
		{
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
            c();
        }

        internal static void c()
        {}
    }
}
