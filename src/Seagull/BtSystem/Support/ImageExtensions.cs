using System.Drawing;
using System.IO;

namespace Seagull.BtSystem.Support
{
    public static class ImageExtensions
    {
        /// <summary>
        /// Decodes an image file held in a byte array (PNG, BMP, JPEG, GIF, ...). The result does
        /// not depend on the array. Null for null, empty or undecodable data.
        /// </summary>
        public static Image ConvertBytesToImage(this byte[] bytes)
        {
            if (bytes == null || bytes.Length == 0)
                return null;
            try
            {
                using (MemoryStream stream = new MemoryStream(bytes))
                using (Image image = Image.FromStream(stream))
                    return new Bitmap(image);
            }
            catch
            {
                return null;
            }
        }
    }
}
