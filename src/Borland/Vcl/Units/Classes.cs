namespace Borland.Vcl.Units
{
	internal sealed class Classes
	{
		/// <summary>
		/// The System unit initializes first, then this unit's own initialization e().
		/// </summary>
		static Classes()
		{
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
            e();
        }

        internal static void e()
        {}
    }
}
