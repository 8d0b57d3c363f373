namespace Borland.Vcl.Units
{
	internal sealed class Types
	{
		/// <summary>
		/// The System unit initializes first, then this unit's own initialization b().
		/// </summary>
		static Types()
		{
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
            b();
        }

        internal static void b()
        {}
    }
}
