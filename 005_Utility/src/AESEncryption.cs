/*
 * Encrypts strings to Base64 text and back with Rijndael in CBC mode, the key derived from a
 * password and salt by PasswordDeriveBytes. Each direction has a one-argument overload that fills
 * in the class's fixed settings and a full overload that takes them all. Text decrypts only when
 * password, salt, hash name, iteration count, initial vector and key size all match those used to
 * encrypt it. Null or empty input returns an empty string in both directions without touching the
 * cipher.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using System.Net.NetworkInformation;
using System.Management;
using System.Windows.Forms;
using System.ServiceProcess;
using System.Security.Principal;

namespace Utility
{
    public static class AESEncryption
    {
        /// <summary>
        /// These are the settings used by the one-argument Encrypt and Decrypt; changing any of
        /// them makes text encrypted earlier unreadable through those overloads.
        /// </summary>
        private static string password = "CHANGE_ME_PASSWORD";
        private static string salt = "CHANGE_ME_SALT"; // Salt value. min 8 chars.
        private static string hashAlgorithm = "SHA1"; // Hashing Algorithm to use
        private static int passwordIterations = 2;  // Min iterations. Hashing Obfuscation
        private static string initialVector = "CHANGE_ME_IV_16B"; //INITIAL VECTOR. EXACTLY 16 CHAR LENGTH
        /// <summary>
        /// Divided by 8 to get the key length in bytes: 256 gives 32.
        /// </summary>
        private static int keySize = 256; // can be 192 or 128

        /// <summary>
        /// uses the internal password to generate cyphertext from plaintext
        /// </summary>
        /// <returns>Cypher Text</returns>
        public static string Encrypt(string PlainText)
        {
            return Encrypt(PlainText, password, salt, hashAlgorithm, passwordIterations, initialVector, keySize);
        }
        /// <summary>
        /// this will return an encrypted version of the string passed in using the given password.
        /// meant as an obfuscation.
        /// </summary>
        public static string Encrypt(string PlainText, string Password, string Salt, string HashAlgorithm, 
            int PasswordIterations, string InitialVector, int KeySize)
        {
            if (String.IsNullOrEmpty(PlainText))
                return "";
            // ASCII is used for the IV and salt and UTF-8 for the text, and Decrypt encodes them
            // the same way so the pieces line up.
            byte[] InitialVectorBytes = Encoding.ASCII.GetBytes(InitialVector);
            byte[] SaltValueBytes = Encoding.ASCII.GetBytes(Salt);
            byte[] PlainTextBytes = Encoding.UTF8.GetBytes(PlainText);
            PasswordDeriveBytes DerivedPassword = new PasswordDeriveBytes(Password, SaltValueBytes,
                                                                         HashAlgorithm, PasswordIterations);
            // A fresh PasswordDeriveBytes built from the same inputs yields the same bytes, which
            // is what lets Decrypt rebuild this key.
            byte[] KeyBytes = DerivedPassword.GetBytes(KeySize / 8);
            RijndaelManaged SymmetricKey = new RijndaelManaged();
            SymmetricKey.Mode = CipherMode.CBC;
            byte[] CipherTextBytes = null;
            using (ICryptoTransform Encryptor = SymmetricKey.CreateEncryptor(KeyBytes, InitialVectorBytes))
            {
                using (MemoryStream MemStream = new MemoryStream())
                {
                    using (CryptoStream CryptoStream = new CryptoStream(MemStream, Encryptor, CryptoStreamMode.Write))
                    {
                        CryptoStream.Write(PlainTextBytes, 0, PlainTextBytes.Length);
                        // FlushFinalBlock writes the padded last block, so ToArray has to come
                        // after it for the ciphertext to include that block.
                        CryptoStream.FlushFinalBlock();
                        CipherTextBytes = MemStream.ToArray();
                        MemStream.Close();
                        CryptoStream.Close();
                    }
                }
            }
            SymmetricKey.Clear();
            return Convert.ToBase64String(CipherTextBytes);
        }

        /// <summary>
        /// uses the internal password to return back decrypted text
        /// </summary>
        public static string Decrypt(string CipherText)
        {
            return Decrypt(CipherText, password, salt, hashAlgorithm, passwordIterations, initialVector, keySize);
        }
        /// <summary>
        /// Will return back decrypted text
        /// </summary>
        public static string Decrypt(string CipherText, string Password, string Salt, string HashAlgorithm, int PasswordIterations, string InitialVector, int KeySize)
        {
            if (String.IsNullOrEmpty(CipherText))
                return "";
            byte[] InitialVectorBytes = Encoding.ASCII.GetBytes(InitialVector);
            byte[] SaltValueBytes = Encoding.ASCII.GetBytes(Salt);
            // Text that is not valid Base64 makes this throw FormatException, which is not caught.
            byte[] CipherTextBytes = Convert.FromBase64String(CipherText);
            PasswordDeriveBytes DerivedPassword = new PasswordDeriveBytes(Password, SaltValueBytes,
                                                                    HashAlgorithm, PasswordIterations);
            byte[] KeyBytes = DerivedPassword.GetBytes(KeySize / 8);
            RijndaelManaged SymmetricKey = new RijndaelManaged();
            SymmetricKey.Mode = CipherMode.CBC;
            // Padded ciphertext is never shorter than its plaintext, so a buffer of its length
            // holds the result; ByteCount trims it to what the Read calls returned.
            byte[] PlainTextBytes = new byte[CipherTextBytes.Length];
            int ByteCount = 0;
            using (ICryptoTransform Decryptor = SymmetricKey.CreateDecryptor(KeyBytes, InitialVectorBytes))
            {
                using (MemoryStream MemStream = new MemoryStream(CipherTextBytes))
                {
                    using (CryptoStream CryptoStream = new CryptoStream(MemStream, Decryptor, CryptoStreamMode.Read))
                    {
                        int BytesRead;
                        while ((BytesRead = CryptoStream.Read(PlainTextBytes, ByteCount, PlainTextBytes.Length - ByteCount)) > 0)
                            ByteCount += BytesRead;
                        MemStream.Close();
                        CryptoStream.Close();
                    }
                }
            }
            SymmetricKey.Clear();
            return Encoding.UTF8.GetString(PlainTextBytes, 0, ByteCount);
        }
    }
}
