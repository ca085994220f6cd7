/*
 * Encrypts and decrypts strings with a password. GetAlgorithm runs the password and a fixed salt
 * through Rfc2898DeriveBytes to get both the key and the IV, so the same password always gives the
 * same key and IV. Encrypt turns UTF-8 text into Base64 ciphertext and Decrypt reverses that, both
 * pushing bytes through one in-memory CryptoStream.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Termometro
{
    public class Crypto
    {
        /// <summary>
        /// Every call uses the same salt, so the derived key and IV depend only on the password.
        /// </summary>
        static readonly byte[] salt = Encoding.ASCII.GetBytes(
          "<SALT_PLACEHOLDER>");

        internal static string Encrypt(string textToEncrypt,
            string encryptionPassword)
        {
            // Key derivation runs before the empty check, so it costs the same even when nothing
            // is encrypted.
            RijndaelManaged algorithm = GetAlgorithm(encryptionPassword);
            if (textToEncrypt == null ||
                textToEncrypt == "")
            {
                // Null and empty input both give "", so an empty result cannot be told apart from
                // empty input.
                return "";
            }

            byte[] encryptedBytes;

            using (var encryptor = algorithm.CreateEncryptor(algorithm.Key,
              algorithm.IV))
            {
                encryptedBytes = InMemoryCrypt(
                  Encoding.UTF8.GetBytes(textToEncrypt), encryptor);
            }

            // Decrypt expects exactly this Base64 form back.
            return Convert.ToBase64String(encryptedBytes);
        }

        internal static string Decrypt(string encryptedText,
            string encryptionPassword)
        {
            RijndaelManaged algorithm = GetAlgorithm(encryptionPassword);
            if (encryptedText == null ||
                encryptedText == "")
            {
                return "";
            }

            byte[] descryptedBytes;

            using (var decryptor = algorithm.CreateDecryptor(algorithm.Key,
              algorithm.IV))
            {
                // Non-Base64 input throws FormatException here; a wrong password usually fails as
                // a CryptographicException when the final padding is checked.
                descryptedBytes = InMemoryCrypt(
                  Convert.FromBase64String(encryptedText), decryptor);
            }

              return Encoding.UTF8.GetString(descryptedBytes);
        }

        static byte[] InMemoryCrypt(byte[] data,
            ICryptoTransform transform)
        {

            MemoryStream memory = new MemoryStream();
            // Disposing the CryptoStream flushes the final padded block into memory, so ToArray
            // must come after the using block; MemoryStream.ToArray still works once the stream is
            // closed.
            using (Stream stream = new CryptoStream(memory, transform, CryptoStreamMode.Write))
            {
                stream.Write(data, 0, data.Length);
            }

            return memory.ToArray();
        }

        static RijndaelManaged GetAlgorithm(string encryptionPassword)
        {
            var key = new Rfc2898DeriveBytes(encryptionPassword, salt);

            var algorithm = new RijndaelManaged();
            // With the default 256-bit key and 128-bit block this takes 32 key bytes, then the
            // next 16 for the IV, from one stream; swapping the order changes both.
            int bytesForKey = algorithm.KeySize / 8;
            int bytesForIV = algorithm.BlockSize / 8;
            algorithm.Key = key.GetBytes(bytesForKey);
            algorithm.IV = key.GetBytes(bytesForIV);

            return algorithm;
        }


    }
}
