/*
 * Encrypts and decrypts strings with AES-128 in CBC mode with PKCS7 padding, using one fixed key
 * and IV for every call. Text is encoded as UTF-16 before encryption, and the cipher bytes are
 * returned as Base64, so De reverses En only while both keep the same encodings and constants.
 */
using UnityEngine;
using System.Text;

/// <summary>
/// AESCryptoServiceProvider 
/// </summary>
public static class CR
{
  /// <summary>
  /// Each constant must encode to exactly 16 UTF-8 bytes to fit the 128-bit key and block size.
  /// </summary>
  const string AesIV = @"AES_IV_PLACEHOLD";
  const string AesKey = @"AES_KEY_PLACEHLD";
  public static string En(string text) {
    var csp = new System.Security.Cryptography.AesCryptoServiceProvider() {
      BlockSize = 128,
      KeySize = 128,
      IV = Encoding.UTF8.GetBytes(AesIV),
      Key = Encoding.UTF8.GetBytes(AesKey),
      Mode = System.Security.Cryptography.CipherMode.CBC,
      Padding = System.Security.Cryptography.PaddingMode.PKCS7
    };

    // Encoding.Unicode gives two bytes per character. A 5-character string becomes 10 bytes, is
    // padded to one 16-byte block and comes out as 24 Base64 characters; an empty string also
    // yields one full block.
    var src = System.Text.Encoding.Unicode.GetBytes(text);
    using (var encryptor = csp.CreateEncryptor())
      return  System.Convert.ToBase64String(encryptor.TransformFinalBlock(src, 0, src.Length));
  }

  public static string De(string text)
  {
    var csp = new System.Security.Cryptography.AesCryptoServiceProvider() {
      BlockSize = 128,
      KeySize = 128,
      IV = Encoding.UTF8.GetBytes(AesIV),
      Key = Encoding.UTF8.GetBytes(AesKey),
      Mode = System.Security.Cryptography.CipherMode.CBC,
      Padding = System.Security.Cryptography.PaddingMode.PKCS7
    };

    // Input that is not valid Base64 throws FormatException, which propagates out of De.
    var src = System.Convert.FromBase64String(text);
    using (var decryptor = csp.CreateDecryptor()) {
      var dest = decryptor.TransformFinalBlock(src, 0, src.Length);
      return System.Text.Encoding.Unicode.GetString(dest);
    }
  }

}
