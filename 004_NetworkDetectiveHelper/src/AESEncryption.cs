/*
 * Encrypts text to Base64 ciphertext and back with Rijndael in CBC mode. The key is derived from a
 * password and salt through PasswordDeriveBytes. The one-argument overloads pass the static
 * defaults below to the full overloads, so a string decrypts only when every parameter matches the
 * ones used to encrypt it. Null or empty input returns an empty string in both directions, without
 * deriving a key.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace NetworkDetectiveHelper
{
    public static class AESEncryption
    {
        // set default values
        private static String password = "PLACEHOLDER_PASSWORD";
        private static String salt = "PLACEHOLDER_SALT";
        private static String hashAlgorithm = "SHA1"; //—Can be "MD5"
        private static int passwordIterations = 2; //—Can be any number
        private static String initialVector = "XP Computers Use"; //—Must be 16 bytes
        /// <summary>
        /// Divided by 8 to size the derived key, so 256 asks PasswordDeriveBytes for 32 bytes.
        /// </summary>
        private static int keySize = 256; //—Can be 192 or 256
 
        public static string Encrypt(string PlainText)
        {
            return Encrypt(PlainText, password, salt, hashAlgorithm, passwordIterations, initialVector, keySize);
        }

        public static string Encrypt(string PlainText, string Password, string Salt, string HashAlgorithm, int PasswordIterations, string InitialVector, int KeySize)
        {
            if (string.IsNullOrEmpty(PlainText))
                return "";
            
            // The IV and salt are encoded as ASCII, so each character gives one byte and any
            // non-ASCII character becomes '?'. The plaintext is encoded as UTF-8.
            byte[] InitialVectorBytes = Encoding.ASCII.GetBytes(InitialVector);
            byte[] SaltValueBytes = Encoding.ASCII.GetBytes(Salt);
            byte[] PlainTextBytes = Encoding.UTF8.GetBytes(PlainText);
 
            var DerivedPassword = new PasswordDeriveBytes(Password, SaltValueBytes, HashAlgorithm, PasswordIterations);
            byte[] KeyBytes = DerivedPassword.GetBytes(KeySize / 8);

            // The default block size is 128 bits with PKCS7 padding, so the ciphertext is the
            // UTF-8 length rounded up to the next multiple of 16. For example, 5 bytes give 16,
            // and exactly 16 bytes give 32, which Base64 renders as 44 characters.
            var SymmetricKey = new RijndaelManaged();
            SymmetricKey.Mode = CipherMode.CBC;
            byte[] CipherTextBytes = null;
 
            using (var encryptor = SymmetricKey.CreateEncryptor(KeyBytes, InitialVectorBytes))
            {
                using (var MemStream = new System.IO.MemoryStream())
                {
                    using (var CryptoStream = new CryptoStream(MemStream, encryptor, CryptoStreamMode.Write))
                    {
                        CryptoStream.Write(PlainTextBytes, 0, PlainTextBytes.Length);
                        // Writes the padded last block; reading the memory stream before this call
                        // would leave that block out.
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
 
        public static string Decrypt(string CipherText)
        {
            return Decrypt(CipherText, password, salt, hashAlgorithm, passwordIterations, initialVector, keySize);
        }

        public static string Decrypt(string CipherText, string Password, string Salt, string HashAlgorithm, int PasswordIterations, string InitialVector, int KeySize)
        {
            if (string.IsNullOrEmpty(CipherText))
                return "";
            
            byte[] InitialVectorBytes = Encoding.ASCII.GetBytes(InitialVector);
            byte[] SaltValueBytes = Encoding.ASCII.GetBytes(Salt);
            // Malformed Base64 throws FormatException here, and nothing in this class catches it.
            byte[] CipherTextBytes = Convert.FromBase64String(CipherText);
 
            var DerivedPassword = new PasswordDeriveBytes(Password, SaltValueBytes, HashAlgorithm, PasswordIterations);
            byte[] KeyBytes = DerivedPassword.GetBytes(KeySize / 8);
 
            var SymmetricKey = new RijndaelManaged();
            SymmetricKey.Mode = CipherMode.CBC;
 
            // The ciphertext length bounds the plaintext length because padding only adds bytes,
            // so this buffer is always large enough.
            byte[] PlainTextBytes = new byte[CipherTextBytes.Length];
            int ByteCount = 0;
            using (var decryptor = SymmetricKey.CreateDecryptor(KeyBytes, InitialVectorBytes))
            {
                using (var MemStream = new System.IO.MemoryStream(CipherTextBytes))
                {
                    using (var CryptoStream = new CryptoStream(MemStream, decryptor, CryptoStreamMode.Read))
                    {
                        int BytesRead;
                        // Read may return fewer bytes than requested, so the loop accumulates
                        // until Read returns 0. ByteCount ends as the plaintext length with the
                        // padding removed.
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
