using Borland.Delphi;
using Borland.Delphi.Units;
using Borland.Vcl.Units;

namespace Borland.Vcl.Units
{
	internal sealed class Windows
	{
		/// <summary>
		/// Dependent units initialize first, then this unit's own Initialize().
		/// </summary>
		static Windows()
		{
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Types).TypeHandle);
            Initialize();
        }

        internal static void Initialize()
        {}
    }
}
