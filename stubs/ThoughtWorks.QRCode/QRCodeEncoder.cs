// Stand-in for ThoughtWorks.QRCode's QRCodeEncoder, which no registry serves: only the members
// PrintQrcode calls, handing the encoding on to QRCoder.
using System.Drawing;
using QRCoder;

namespace ThoughtWorks.QRCode.Codec
{
    public class QRCodeEncoder
    {
        public enum ENCODE_MODE { BYTE }

        public enum ERROR_CORRECTION { M }

        public ENCODE_MODE QRCodeEncodeMode { get; set; }

        public int QRCodeScale { get; set; }

        /// <summary>0 picks the smallest version that fits the content.</summary>
        public int QRCodeVersion { get; set; }

        public ERROR_CORRECTION QRCodeErrorCorrect { get; set; }

        /// <summary>Encodes content as UTF-8 bytes marked with the UTF-8 ECI, QRCodeScale pixels a module.</summary>
        public Bitmap Encode(string content)
        {
            var level = (QRCodeGenerator.ECCLevel)System.Enum.Parse(typeof(QRCodeGenerator.ECCLevel), QRCodeErrorCorrect.ToString());
            var data = new QRCodeGenerator().CreateQrCode(content, level, true, false,
                QRCodeGenerator.EciMode.Utf8, QRCodeVersion == 0 ? -1 : QRCodeVersion);
            return new QRCoder.QRCode(data).GetGraphic(QRCodeScale);
        }
    }
}
