/*
 * Encrypts and decrypts with Rijndael, using a 32-byte key and a 16-byte IV derived from a
 * password and a fixed salt by PasswordDeriveBytes. String overloads encode text as UTF-16
 * (Encoding.Unicode) and carry ciphertext as Base64, while byte overloads work on raw ciphertext.
 * Overloads without a password use _key, so both ends must share it. GetResponse builds a short
 * challenge answer from that default encryption.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace Utility
{
  public static class EncryptionUtil
  {
    static readonly string _key = "ENCRYPTION_KEY_PLACEHOLDER";

    /// <summary>
    /// Writes through a CryptoStream into memory; Close flushes the final padded block, so ToArray
    /// must come after it.
    /// </summary>
    static public byte[] Encrypt(byte[] clearData, byte[] Key, byte[] IV) {
      MemoryStream ms = new MemoryStream();
      Rijndael alg = Rijndael.Create();
      alg.Key = Key;
      alg.IV = IV;
      CryptoStream cs = new CryptoStream(ms, alg.CreateEncryptor(), CryptoStreamMode.Write);
      cs.Write(clearData, 0, clearData.Length);
      cs.Close();
      byte[] encryptedData = ms.ToArray();
      return encryptedData;
    }

    static public string Encrypt(string clearText) {
      return Encrypt(clearText, _key);
    }

    static public string Encrypt(string clearText, string Password) {
      byte[] clearBytes = System.Text.Encoding.Unicode.GetBytes(clearText);
      PasswordDeriveBytes pdb = new PasswordDeriveBytes(Password, new byte[] { 0x00, 0x01, 0x02, 0x03, 0x04, 0x05,
	     0x06, 0x07, 0x08, 0x09, 0x0a, 0x0b, 0x0c });
      // GetBytes continues one derived stream, so the key must be taken before the IV; the decrypt
      // overloads take them in the same order to get matching values.
      byte[] encryptedData = Encrypt(clearBytes,
      pdb.GetBytes(32), pdb.GetBytes(16));
      return Convert.ToBase64String(encryptedData);
    }

    static public byte[] Encrypt(byte[] clearData, string Password) {
      PasswordDeriveBytes pdb = new PasswordDeriveBytes(Password, new byte[] { 0x00, 0x01, 0x02, 0x03, 0x04, 0x05,
	    0x06, 0x07, 0x08, 0x09, 0x0a, 0x0b, 0x0c });
      return Encrypt(clearData, pdb.GetBytes(32), pdb.GetBytes(16));
    }

    static public byte[] Decrypt(byte[] cipherData, byte[] Key, byte[] IV) {
      MemoryStream ms = new MemoryStream();
      Rijndael alg = Rijndael.Create();
      alg.Key = Key;
      alg.IV = IV;
      CryptoStream cs = new CryptoStream(ms, alg.CreateDecryptor(), CryptoStreamMode.Write);
      cs.Write(cipherData, 0, cipherData.Length);
      // Close finishes the last block and strips the padding, so a wrong key or IV can surface
      // here as a CryptographicException.
      cs.Close();
      byte[] decryptedData = ms.ToArray();
      return decryptedData;
    }

    static public string Decrypt(string cipherText) {
      return Decrypt(cipherText, _key);
    }

    static public string Decrypt(string cipherText, string Password) {
      byte[] cipherBytes = Convert.FromBase64String(cipherText);
      PasswordDeriveBytes pdb = new PasswordDeriveBytes(Password, new byte[] { 0x00, 0x01, 0x02, 0x03, 0x04, 0x05,
	     0x06, 0x07, 0x08, 0x09, 0x0a, 0x0b, 0x0c });
      byte[] decryptedData = Decrypt(cipherBytes,
      pdb.GetBytes(32), pdb.GetBytes(16));
      return System.Text.Encoding.Unicode.GetString(decryptedData);
    }

    static public byte[] Decrypt(byte[] cipherData, string Password) {
      PasswordDeriveBytes pdb = new PasswordDeriveBytes(Password,
      new byte[] { 0x00, 0x01, 0x02, 0x03, 0x04, 0x05,
	    0x06, 0x07, 0x08, 0x09, 0x0a, 0x0b, 0x0c });
      return Decrypt(cipherData, pdb.GetBytes(32), pdb.GetBytes(16));
    }

    static public string GetResponse(string challenge) {
      // The same challenge always yields the same output, because the password, salt and IV are
      // fixed.
      string challengeResponse = Encrypt(challenge + "CHALLENGE_SUFFIX_PLACEHOLDER");
      StringBuilder sb = new System.Text.StringBuilder();
      // Keeps the first eight letters or digits of the Base64 text and drops '+', '/' and '='; the
      // result can be shorter if fewer characters qualify.
      for (int i = 0; i < challengeResponse.Length; i++) {
        if (sb.Length < 8) {
          if (challengeResponse[i] >= 'a' && challengeResponse[i] <= 'z' ||
             challengeResponse[i] >= 'A' && challengeResponse[i] <= 'Z' ||
             challengeResponse[i] >= '0' && challengeResponse[i] <= '9') {
            sb.Append(challengeResponse[i]);
          }
        }
      }
      return sb.ToString();
    }

    static public byte[] Encrypt(byte[] clearData) {
      PasswordDeriveBytes pdb = new PasswordDeriveBytes(_key, new byte[] { 0x00, 0x01, 0x02, 0x03, 0x04, 0x05,
	    0x06, 0x07, 0x08, 0x09, 0x0a, 0x0b, 0x0c });

      return Encrypt(clearData, pdb.GetBytes(32), pdb.GetBytes(16));
    }
  }
}
