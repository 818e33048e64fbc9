// Stand-in for the ThoughtWorks.QRCode library, which no package registry serves: only the two
// members that GALMEREX calls, handing the decoding on to ZXing.Net.
using ThoughtWorks.QRCode.Codec.Data;
using ZXing;

namespace ThoughtWorks.QRCode.Codec
{
    public class QRCodeDecoder
    {
        /// <summary>
        /// Returns the text held in the image's QR code, or an empty string when none is found.
        /// </summary>
        public string decode(QRCodeBitmapImage image)
        {
            BarcodeReader reader = new BarcodeReader();
            reader.Options.PossibleFormats = new[] { BarcodeFormat.QR_CODE };
            Result result = reader.Decode(image.Bitmap);
            return result == null ? string.Empty : result.Text;
        }
    }
}
