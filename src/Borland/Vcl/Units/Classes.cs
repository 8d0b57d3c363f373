namespace Borland.Vcl.Units
{
	internal sealed class Classes
	{
		static Classes()
		{
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
            e();
        }

        internal static void e()
        {}
    }
}
