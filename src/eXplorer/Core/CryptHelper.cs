using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace eXplorer.Core
{
    public static class CryptHelper
    {
        /// <summary>
        /// Text is base64(IV + AES-256-CBC cipher), the AES key being the SHA-256 of the key string.
        /// Anything else gives null, so callers can fall back to the text as it is.
        /// </summary>
        public static string DecryptString(string text, string key)
        {
            try
            {
                byte[] data = Convert.FromBase64String(text);
                using (Aes aes = Aes.Create())
                using (SHA256 sha256 = SHA256.Create())
                {
                    aes.Key = sha256.ComputeHash(Encoding.UTF8.GetBytes(key));
                    aes.IV = data.Take(16).ToArray();
                    return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(data, 16, data.Length - 16));
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
