/*
 * Encrypt and Decrypt both build their cipher through CreateAes. Text saved with one password
 * therefore reads back only through Decrypt with that same password.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace CoursePlayer
{
    /// <summary>
    /// AES-CBC/PKCS7 string encryption with Base64 output; key = SHA256(password), IV = first
    /// 16 bytes of MD5(password), so the same text and password always give the same output.
    /// </summary>
    class EncryptStringHelper
    {
        private static Aes CreateAes(string password)
        {
            byte[] pwd = Encoding.UTF8.GetBytes(password);
            Aes aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            using (SHA256 sha = SHA256.Create())
            {
                aes.Key = sha.ComputeHash(pwd);
            }
            using (MD5 md5 = MD5.Create())
            {
                byte[] iv = new byte[16];
                // MD5 yields exactly 16 bytes, the AES block size, so the copy takes the whole
                // hash as the IV.
                Array.Copy(md5.ComputeHash(pwd), iv, 16);
                aes.IV = iv;
            }
            return aes;
        }

        public static string Encrypt(string text, string password)
        {
            byte[] plain = Encoding.UTF8.GetBytes(text);
            using (Aes aes = CreateAes(password))
            using (ICryptoTransform encryptor = aes.CreateEncryptor())
            {
                // The cipher length is the UTF-8 byte count rounded up to a multiple of 16, with a
                // full extra block when already aligned, then Base64-expanded; e.g. 20 bytes
                // become 32 cipher bytes and 44 characters.
                return Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
            }
        }

        // 输入不是Encrypt的输出时抛出异常（Base64格式、填充或UTF-8错误）
        public static string Decrypt(string text, string password)
        {
            byte[] cipher = Convert.FromBase64String(text);
            using (Aes aes = CreateAes(password))
            using (ICryptoTransform decryptor = aes.CreateDecryptor())
            {
                byte[] plain = decryptor.TransformFinalBlock(cipher, 0, cipher.Length);
                // This encoding throws on invalid sequences instead of inserting replacement
                // characters, so wrong-password output that slips past the padding check is
                // usually rejected too.
                return new UTF8Encoding(false, true).GetString(plain);
            }
        }
    }
}
