using System.Linq;
using Xunit;

namespace Tests
{
    public class PrintQrcodeTests
    {
        [Fact]
        public void QrcodePrintsTheTextAsACode()
        {
            string pdf = Run.Print("qrcode", "二维码 QR 123", "20");
            Assert.Equal(new[] { "二维码 QR 123" }, Run.QrCodes(pdf));
        }

        [Fact]
        public void TxtPrintsTheLinesInOrderOverPages()
        {
            string pdf = Run.Print("txt", Run.Write("第一行 one", "second", "第三行 three"));
            Assert.Equal(new[] { "第一行 one", "second", "第三行 three" }, Run.TextLines(pdf));

            pdf = Run.Print("txt", Run.Write(Enumerable.Range(1, 200).Select(i => "line " + i).ToArray()));
            Assert.True(Run.Pages(pdf) > 1);
        }

        [Fact]
        public void Txt2PrintsMarkedLinesAsCodes()
        {
            string pdf = Run.Print("txt2", Run.Write("小票 receipt", "PPOSQRCODE:发票 42", "end"), "80");
            Assert.Equal(new[] { "发票 42" }, Run.QrCodes(pdf));
            Assert.Equal(new[] { "小票 receipt", ".", "end" }, Run.TextLines(pdf));

            // Six codes fill more than a page: those that don't fit go on to the next.
            string[] codes = Enumerable.Range(1, 6).Select(i => "PPOSQRCODE:code " + i).ToArray();
            pdf = Run.Print("txt2", Run.Write(codes), "80");
            Assert.Equal(codes.Select(c => c.Substring(11)), Run.QrCodes(pdf).OrderBy(c => c));
        }

        [Fact]
        public void Txt2PlacesAShortCodeFurtherRightOn80mmPaper()
        {
            string receipt = Run.Write("PPOSQRCODE:short");
            Assert.True(Run.RightmostInk(Run.Print("txt2", receipt, "80")) > Run.RightmostInk(Run.Print("txt2", receipt, "58")));
        }
    }
}
