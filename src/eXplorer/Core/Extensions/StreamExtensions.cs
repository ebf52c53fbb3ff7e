/*
 * Rewinds a seekable stream and reads it to its end, giving a byte array or, via that array, a
 * UTF-8 string.
 */
using System.IO;
using System.Text;

namespace eXplorer.Core.Extensions
{
    public static class StreamExtensions
    {
        public static byte[] ReadFully(this Stream input)
        {
            // Rewinding first means already-read bytes are included; a non-seekable stream throws
            // here.
            input.Position = 0;
            using (var memoryStream = new MemoryStream())
            {
                input.CopyTo(memoryStream);
                return memoryStream.ToArray();
            }
        }

        public static string ReadFullyAsString(this Stream input)
        {
            return Encoding.UTF8.GetString(input.ReadFully());
        }
    }
}
