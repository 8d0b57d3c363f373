namespace Borland.Delphi.Units
{
	/// <summary>
	/// The RTL System unit: every other unit runs its static constructor first. Inside this
	/// namespace System names this class, so the framework is reached as global::System.
	/// </summary>
	internal sealed class System
	{
		static System()
		{
            a();
        }

        internal static void a()
        {}
    }
}
