namespace Borland.Vcl.Units
{
	internal sealed class SysUtils
	{
		static SysUtils()
		{
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
            Initialize();
        }

        internal static void Initialize()
        {}

        internal static bool FileExists([System.Runtime.InteropServices.In]string FileName)
        {
            bool Result;
            Result = System.IO.File.Exists(FileName);
            return Result;
        }

        /// <summary>
        /// Replaces the extension after the last dot of the file name, or appends Extension when the
        /// name has none: C:\x\Foo.dll gives C:\x\Foo.tlb.
        /// </summary>
        internal static string ChangeFileExt([System.Runtime.InteropServices.In]string FileName, [System.Runtime.InteropServices.In]string Extension)
        {
            string Result;
            int I = FileName.LastIndexOfAny(new char[] { '.', '\\', '/', ':' });
            if (I < 0 || FileName[I] != '.')
                I = FileName.Length;
            Result = FileName.Substring(0, I) + Extension;
            return Result;
        }
    }
}
