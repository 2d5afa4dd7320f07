/*
 * Returns the MD5 digest of a string's UTF-8 bytes as lowercase hexadecimal. Each byte becomes two
 * digits, with a leading zero added where needed, so 10 gives "0a" and the result is 32
 * characters.
 */
using System.Text;
using System.Security.Cryptography;

[UnityEngine.NotConvertedAttribute]
public static class MD5Wrapper
{
  public static string Md5Sum(string strToEncrypt)
  {
    UTF8Encoding ue = new UTF8Encoding();
    byte[] bytes = ue.GetBytes(strToEncrypt);
 
    // hash bytes
    MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
    byte[] hashBytes = md5.ComputeHash(bytes);
 
    // Convert the hashed bytes to a string (base 16)
    string hashString = string.Empty;
 
    for (int i = 0; i < hashBytes.Length; i++) {
      hashString += System.Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
    }
 
    return hashString.PadLeft(32, '0');
    
  }
}
