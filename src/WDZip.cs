/*
 * Static helpers for MD5 hashing and for symmetric string encryption with Triple DES and AES. The
 * Encrypt methods take UTF-8 text and return Base64. The matching Decrypt methods reverse that
 * using the same mode, so both sides must use the same key bytes.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Text;
using System.Linq;

public class WDZip : Singleton<WDZip>
{
	public WDZip()
	{
	}
	
	// Use this for initialization
	void Start ()
	{
		instance = this;
	}
	
	// 16 byte : 128 bit
	public static byte[] GetMD5HashByte(string source)
	{
		// ASCII encoding turns any non-ASCII character into '?', so strings that differ only in
		// such characters hash alike.
		byte[] bytes = Encoding.ASCII.GetBytes(source);
		
		// Returns the raw 16-byte digest; Save turns it into a hex file name.
		MD5 md5 = MD5.Create();
		byte[] hashBytes = md5.ComputeHash(bytes);
		
		return hashBytes;
	}
	
	public static string GetMD5HashString(string source)
	{
		byte[] bytes = Encoding.ASCII.GetBytes(source);

		MD5 md5 = MD5.Create();
		byte[] hashBytes = md5.ComputeHash(bytes);
		
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < hashBytes.Length; i++) {
			// Each byte becomes two lowercase hex digits, giving 32 characters in all.
			sb.Append(hashBytes[i].ToString("x2"));
		}
		return sb.ToString();
	}


    // 3DES : 192 bit key, hashkey is byte[24]
	public static string Encrypt_TripleDES(string value, byte[] hashkey)
	{
		byte[] bytes = Encoding.UTF8.GetBytes (value);
		
		var tripleDES = new TripleDESCryptoServiceProvider ();
        tripleDES.Key = hashkey;
        // ECB uses no IV, so the same text and key always give the same output. Padding is left at
        // the provider default, which Decrypt_TripleDES shares.
        tripleDES.Mode = CipherMode.ECB;
        ICryptoTransform cTransform = tripleDES.CreateEncryptor ();
        byte[] pSrc = cTransform.TransformFinalBlock(bytes, 0, bytes.Length);
		
		return Convert.ToBase64String (pSrc);
	}
	
	public static string Decrypt_TripleDES(string value, byte[] hashkey)
	{
		byte[] outputBytes = Convert.FromBase64String (value);
		
		TripleDES tripleDES = new TripleDESCryptoServiceProvider ();
		tripleDES.Key = hashkey;
		tripleDES.Mode = CipherMode.ECB;
		ICryptoTransform cTransform = tripleDES.CreateDecryptor();
        byte[] pSrc = cTransform.TransformFinalBlock(outputBytes, 0, outputBytes.Length);
		
		return Encoding.UTF8.GetString (pSrc);
	}

    // AES
    public static string Encrypt_AES(string toEncrypt, byte[] keyArray)
    {
        byte[] toEncryptArray = Encoding.UTF8.GetBytes(toEncrypt);

        RijndaelManaged rDel = new RijndaelManaged();
        // The key length picks the AES variant: 16, 24 or 32 bytes.
        rDel.Key = keyArray;
        rDel.Mode = CipherMode.ECB;
        rDel.Padding = PaddingMode.PKCS7;

        ICryptoTransform cTransform = rDel.CreateEncryptor();
        byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

        return Convert.ToBase64String(resultArray, 0, resultArray.Length);
    }

    public static string Decrypt_AES(string toDecrypt, byte[] keyArray)
    {
        // Input must be Base64 produced by Encrypt_AES with the same key.
        byte[] toEncryptArray = Convert.FromBase64String(toDecrypt);

        RijndaelManaged rDel = new RijndaelManaged();
        rDel.Key = keyArray;
        rDel.Mode = CipherMode.ECB;
        rDel.Padding = PaddingMode.PKCS7;

        ICryptoTransform cTransform = rDel.CreateDecryptor();
        byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

        return Encoding.UTF8.GetString(resultArray);
    }
}
