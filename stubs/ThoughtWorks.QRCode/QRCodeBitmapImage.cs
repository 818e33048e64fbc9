// Stand-in for the ThoughtWorks.QRCode library: wraps the bitmap that QRCodeDecoder reads.
using System.Drawing;

namespace ThoughtWorks.QRCode.Codec.Data
{
    public class QRCodeBitmapImage
    {
        internal Bitmap Bitmap;

        public QRCodeBitmapImage(Bitmap image)
        {
            Bitmap = image;
        }
    }
}
