using System.IO;
using Xunit;

namespace tregasm.Tests
{
    public class CommandTests
    {
        private static int Run(out string Output, params string[] Args)
        {
            StringWriter Writer = new StringWriter();
            TextWriter Saved = System.Console.Out;
            System.Console.SetOut(Writer);
            try
            {
                return tregasm.Units.tregasm.Main(Args);
            }
            finally
            {
                System.Console.SetOut(Saved);
                Output = Writer.ToString();
            }
        }

        [Fact]
        public void RegisteringAMissingFileFails()
        {
            string FileName = Path.Combine(Path.GetTempPath(), "tregasm-missing.dll");
            Assert.False(RegAsm.Units.RegAsm.RegisterAssembly(FileName, null));
            string Output;
            Assert.Equal(1, Run(out Output, FileName));
            Assert.Equal(FileName + ": registration failed", Output.Trim());
        }

        [Fact]
        public void OtherArgumentsAreAUsageError()
        {
            string Output;
            Assert.Equal(2, Run(out Output));
            Assert.Equal(2, Run(out Output, "-u"));
            Assert.Equal(2, Run(out Output, "-x", "File.dll"));
        }
    }
}
