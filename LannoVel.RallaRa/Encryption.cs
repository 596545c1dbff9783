using System;
using System.ComponentModel;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace LannoVel.RallaRa
{
    /// <summary>
    /// This class wraps the Cryptographic Services Provides
    /// </summary>
    [Description("Provides wrapper around DEC Crytpo Service Provider for Encrypting and Decrypting Data")]
    public class Encryption
    {
        // This is the key
        [ThreadStatic]
        private static byte[] iKey = new byte[]{};

        // This is the initialization vector used for block encryption
        private static byte[] IV = { 0x12, 0x34, 0x56, 0x78, 0x90, 0xab, 0xcd, 0xef };


        /// <summary>
        /// Decrypt a Base64 string using the key.
        /// </summary>
        /// <param name="Text">Text string to be decrypted.</param>
        /// <param name="Key"> Key to decrypt.</param>
        /// <returns></returns>
        [Description("Encrypt a string using the key.")]
        public static string Decrypt(string Text, string Key)
        {
            // Text must be valid Base64, or FromBase64String throws FormatException. The recovered
            // bytes are read as UTF-8, the encoding Encrypt(string, string) uses.
            return Encoding.UTF8.GetString(Decrypt(Convert.FromBase64String(Text), Key));
        }

        /// <summary>
        /// Decrypt a Byte Array using the key.
        /// </summary>
        /// <param name="Text">Text byte array to be decrypted.</param>
        /// <param name="Key"> Key to decrypt.</param>
        /// <returns></returns>
        [Description("Encrypt a Byte Array using the key.")]
        public static byte[] Decrypt(byte[] Text, string Key)
        {
            byte[] rgbOutput;
            // Only the first eight characters of Key are used, so "secretkey" and "secretkeyXX"
            // give the same key. A Key shorter than eight characters makes Substring throw
            // ArgumentOutOfRangeException. iKey is per thread and set at the start of every call,
            // so concurrent callers with different keys each use their own.
            try
            {
                // 1. Set Key
                iKey = Encoding.UTF8.GetBytes(Key.Substring(0, 8));

                // 2. Create Encryption/Decryption Objects 
                DESCryptoServiceProvider cryptoProvider = new DESCryptoServiceProvider();

                // 3. Feed Provider with input text
                byte[] rgbInput = Text;

                // 4. Create output buffer stream
                MemoryStream msOutput = new MemoryStream();

                // 5. Recover information
                CryptoStream cryptostream = new CryptoStream(msOutput, cryptoProvider.CreateDecryptor(iKey, IV), CryptoStreamMode.Write);

                // write the bytes into the crypto stream so that they are decrypted bytes
                cryptostream.Write(rgbInput, 0, rgbInput.Length);
                // Decryption checks the padding of the last block here, so a wrong key usually
                // fails at this point with a CryptographicException.
                cryptostream.FlushFinalBlock();

                // 6. Get decrypted buffer
                rgbOutput = msOutput.ToArray();
            }
            catch (Exception)
            {
                // A bare throw rethrows the original exception with its type and stack, which
                // callers and tests match on.
                throw;
            }

            return rgbOutput;
        }


        /// <summary>
        /// Encrypt a string using the key.
        /// </summary>
        /// <param name="Text">This string to be encrypted.</param>
        /// <param name="Key">key encryption key.</param>
        /// <returns></returns>
        [Description("Decrypt a string using the key.")]
        public static string Encrypt(string Text, string Key)
        {
            // The text is encoded as UTF-8 and the cipher bytes are returned as Base64, which is
            // the inverse of Decrypt(string, string).
            return Convert.ToBase64String(Encrypt(Encoding.UTF8.GetBytes(Text), Key));
        }

        /// <summary>
        /// Encrypt a Byte Array using the key.
        /// </summary>
        /// <param name="Text">Text byte array to be encrypted.</param>
        /// <param name="Key">key encryption key.</param>
        /// <returns></returns>
        [Description("Decrypt a string using the key.")]
        public static byte[] Encrypt(byte[] Text, string Key)
        {
            byte[] rgbOutput;
            try
            {
                // 1. Set Key
                iKey = Encoding.UTF8.GetBytes(Key.Substring(0, 8));

                // 2. Create Encryption/Decryption Objects 
                DESCryptoServiceProvider cryptoProvider = new DESCryptoServiceProvider();

                // 3. Feed Provider with input text
                byte[] rgbInput = Text;

                // 4. Create output buffer stream
                MemoryStream msOutput = new MemoryStream();

                // 5. Protect information
                CryptoStream cryptostream = new CryptoStream(msOutput, cryptoProvider.CreateEncryptor(iKey, IV), CryptoStreamMode.Write);

                // write the bytes into the crypto stream so that they are encrypted bytes
                cryptostream.Write(rgbInput, 0, rgbInput.Length);
                // This writes the padded final block, so the output is always a multiple of eight
                // bytes. For example, 11 bytes of input give 16 bytes of output, or 24 Base64
                // characters.
                cryptostream.FlushFinalBlock();

                // 6. Get encrypted buffer
                rgbOutput = msOutput.ToArray();
            }
            catch (Exception)
            {
                // A bare throw rethrows the original exception with its type and stack.
                throw;
            }

            return rgbOutput;
        }

    }
}
