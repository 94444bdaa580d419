using System;
using System.Security.Cryptography;
using System.Text;

namespace RallaLia.DiceBreaker.Core.Presistance
{
  /// <summary>
  /// Encrypts the save text with AES: a fresh IV before the cipher text, all in Base64. Base64 never
  /// starts with '{', so a plain JSON save is told apart by its first character.
  /// </summary>
  public static class DataCrypto
  {
    private static readonly byte[] Key = SHA256.HashData(Encoding.UTF8.GetBytes("RallaLia.DiceBreaker.PresistantData"));

    public static string Encrypt(string plain)
    {
      using (Aes aes = Aes.Create())
      {
        aes.Key = Key;
        byte[] iv = aes.IV;
        byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(plain), iv);
        byte[] result = new byte[iv.Length + cipher.Length];
        iv.CopyTo(result, 0);
        cipher.CopyTo(result, iv.Length);
        return Convert.ToBase64String(result);
      }
    }

    /// <summary>
    /// Throws on text that is not Base64 or not made by Encrypt.
    /// </summary>
    public static string Decrypt(string cipher)
    {
      byte[] data = Convert.FromBase64String(cipher);
      using (Aes aes = Aes.Create())
      {
        aes.Key = Key;
        byte[] iv = new byte[aes.BlockSize / 8];
        Array.Copy(data, iv, iv.Length);
        return Encoding.UTF8.GetString(aes.DecryptCbc(new ReadOnlySpan<byte>(data, iv.Length, data.Length - iv.Length), iv));
      }
    }
  }
}
