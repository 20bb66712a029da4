using System.IO;
using Xunit;

namespace Tests
{
    public class CalviniaTests
    {
        static string Read(string port, string workDir)
        {
            return Run.Tool("mono", $"\"{Run.Root}/calvinia/bin/Debug/net48/calvinia.exe\"", workDir, "RDCARD_PORT=" + port);
        }

        [Fact]
        public void ReadsTheCardIntoCardTxt()
        {
            string reader = Run.Write("姓名 张三", "id 110101199001011234");
            string workDir = Path.GetDirectoryName(reader);
            File.Delete(Path.Combine(workDir, "card.txt"));
            Assert.Equal("", Read(reader, workDir));
            Assert.Equal(0, Run.ExitCode);
            Assert.Equal(File.ReadAllText(reader), File.ReadAllText(Path.Combine(workDir, "card.txt")));
        }

        [Fact]
        public void StopsAtTheFailingStep()
        {
            Assert.Equal("===initPort===-6", Read("/nonexistent/reader", Run.Root));
            Assert.Equal("===initCard===2", Read(Run.Write(), Run.Root));
        }
    }
}
