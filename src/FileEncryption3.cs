/*
 * Reads the source in 80 KB chunks and XORs each byte with the key byte chosen by its absolute
 * file offset, then writes the result. Errors are reported through a status code and message
 * rather than exceptions.
 */
using System;
using System.IO;
using System.Text;

namespace CoursePlayer
{
    /// <summary>
    /// XOR of a file with the ASCII bytes of "FileEncryption3"; the same call encrypts and decrypts.
    /// </summary>
    class FileEncryption3
    {
        private static readonly byte[] Key = Encoding.ASCII.GetBytes("FileEncryption3");

        // 成功返回0，失败返回-1并在message中给出原因
        public static int XorFile(string source, string target, out string message)
        {
            message = "";
            if (!File.Exists(source))
            {
                message = "Source file not found: " + source;
                return -1;
            }
            try
            {
                using (FileStream input = new FileStream(source, FileMode.Open, FileAccess.Read))
                using (FileStream output = new FileStream(target, FileMode.Create, FileAccess.Write))
                {
                    byte[] buffer = new byte[81920];
                    // pos carries the absolute offset across chunks, so the key cycle continues
                    // unbroken; e.g. with the 15-byte key, offset 81920 uses key byte 81920 % 15 =
                    // 5.
                    long pos = 0;
                    int n;
                    while ((n = input.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        for (int i = 0; i < n; i++)
                        {
                            buffer[i] ^= Key[(pos + i) % Key.Length];
                        }
                        output.Write(buffer, 0, n);
                        pos += n;
                    }
                }
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return -1;
            }
            return 0;
        }
    }
}
