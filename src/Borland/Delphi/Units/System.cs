namespace Borland.Delphi.Units
{
	/// <summary>
	/// The RTL System unit, which every other unit initializes first.
	/// </summary>
	internal sealed class System
	{
		static System()
		{
            Initialize();
        }

        internal static void Initialize()
        {}
    }
}
