/*
 * Encrypts and decrypts text with AES-256 in CBC mode, using the class's static key and IV.
 * EncryptText turns a string into UTF-8 bytes, passes them to AES_Encrypt and returns Base64.
 * DecryptText reverses that through Convert.FromBase64String, AES_Decrypt and UTF-8 decoding. The
 * byte-level methods return null on any failure, and the text methods turn every failure into an
 * empty string.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace VxSnmpConfiguration
{
    public class EncryptDecrypt
    {
        /// <summary>
        /// 32 bytes, matching the 256-bit key size set in both AES methods. A key of another length
        /// would make the Key setter throw, and the method would return null.
        /// </summary>
        private static byte[] SERENITY_KEY = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
                                                          0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00};
        /// <summary>
        /// 16 bytes, matching the 128-bit block size. The IV setter rejects any other length.
        /// </summary>
        private static byte[] SERENITY_IV = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

        public EncryptDecrypt() { }

        /// <summary>
        /// The default PKCS7 padding always adds at least one byte, so the output is the input
        /// rounded up to the next whole 16-byte block. For example, 5 bytes become 16 and 16 bytes
        /// become 32. Null input, or a key or IV of the wrong size, returns null.
        /// </summary>
        public byte[] AES_Encrypt(byte[] bytesToBeEncrypted, byte[] key, byte[] iv)
        {
            byte[] encryptedBytes = null;
            try
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    using (RijndaelManaged AES = new RijndaelManaged())
                    {
                        AES.KeySize = 256;
                        AES.BlockSize = 128;
                        AES.Key = key;
                        AES.IV = iv;
                        AES.Mode = CipherMode.CBC;

                        using (var cs = new CryptoStream(ms, AES.CreateEncryptor(), CryptoStreamMode.Write))
                        {
                            cs.Write(bytesToBeEncrypted, 0, bytesToBeEncrypted.Length);
                            // Closing the CryptoStream writes the final padded block, so it must
                            // happen before ms.ToArray. ToArray still works on a closed
                            // MemoryStream.
                            cs.Close();
                        }
                        encryptedBytes = ms.ToArray();
                    }
                }
            }
            catch (Exception)
            {
                encryptedBytes = null;
            }
            return encryptedBytes;
        }

        /// <summary>
        /// Same setup with a decryptor. A wrong key or IV, or ciphertext whose length or padding is
        /// invalid, makes the final block fail; that is caught and returned as null.
        /// </summary>
        public byte[] AES_Decrypt(byte[] bytesToBeDecrypted, byte[] key, byte[] iv)
        {
            byte[] decryptedBytes = null;
            try
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    using (RijndaelManaged AES = new RijndaelManaged())
                    {
                        AES.KeySize = 256;
                        AES.BlockSize = 128;
                        AES.Key = key;
                        AES.IV = iv;
                        AES.Mode = CipherMode.CBC;

                        using (var cs = new CryptoStream(ms, AES.CreateDecryptor(), CryptoStreamMode.Write))
                        {
                            cs.Write(bytesToBeDecrypted, 0, bytesToBeDecrypted.Length);
                            cs.Close();
                        }
                        decryptedBytes = ms.ToArray();
                    }
                }
            }
            catch (Exception)
            {
                decryptedBytes = null;
            }
            return decryptedBytes;
        }

        public string EncryptText(string input)
        {
            try
            {
                // Get the bytes of the string
                byte[] bytesToBeEncrypted = Encoding.UTF8.GetBytes(input);

                // Encrypt the input
                byte[] encryptedBytes = AES_Encrypt(bytesToBeEncrypted, SERENITY_KEY, SERENITY_IV);

                // If AES_Encrypt returned null, ToBase64String throws and the catch yields an
                // empty string. Even empty input encrypts to one 16-byte block, which is 24 Base64
                // characters, so a successful result is never empty.
                return Convert.ToBase64String(encryptedBytes);
            }
            catch (Exception) { }

            return string.Empty;
        }

        public string DecryptText(string input)
        {
            try
            {
                // Decrypt the bytes of a string
                byte[] bytesToBeDecrypted = Convert.FromBase64String(input);
                byte[] decryptedBytes = AES_Decrypt(bytesToBeDecrypted, SERENITY_KEY, SERENITY_IV);

                // Invalid Base64, a failed decryption and an empty decrypted text all end as an
                // empty string, so a caller cannot tell them apart.
                if (decryptedBytes != null && decryptedBytes.Length > 0)
                    return Encoding.UTF8.GetString(decryptedBytes);
            }
            catch (Exception) { }

            return string.Empty;
        }
    }
}
