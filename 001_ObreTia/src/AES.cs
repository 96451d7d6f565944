using System;
using System.Text;
using System.Security.Cryptography;
namespace ObreTia {
    /// <summary>
    /// AES in ECB mode with PKCS7 padding, as the transcription service speaks it; the key is the
    /// UTF-8 bytes of the key string the service hands out (16 characters, so AES-128).
    /// </summary>
    class AES {
        public static byte[] AESEncrypt(String text, String key) {
            byte[] data = Encoding.UTF8.GetBytes(text);
            using (Aes aes = Aes.Create()) {
                aes.Key = Encoding.UTF8.GetBytes(key);
                aes.Mode = CipherMode.ECB;
                aes.Padding = PaddingMode.PKCS7;
                return aes.CreateEncryptor().TransformFinalBlock(data, 0, data.Length);
            }
        }

        public static byte[] AESDecrypt(byte[] data, String key) {
            using (Aes aes = Aes.Create()) {
                aes.Key = Encoding.UTF8.GetBytes(key);
                aes.Mode = CipherMode.ECB;
                aes.Padding = PaddingMode.PKCS7;
                return aes.CreateDecryptor().TransformFinalBlock(data, 0, data.Length);
            }
        }
    }
}
