using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Turns text into encrypted bytes and those bytes into a string of decimal digits for the save
/// files.
/// </summary>
public class AESEncryption {
    private ICryptoTransform EncryptorTransform;
    private ICryptoTransform DecryptorTransform;
    private UTF8Encoding UTFEncoder;
    private byte[] Key = new byte[32];
    private byte[] Vector = new byte[16];
     
	//Constructor
    public AESEncryption()
    {
        RijndaelManaged rm = new RijndaelManaged();
        // Every instance builds its transforms from the same Key and Vector fields, so text
        // encrypted by one instance decrypts with a new one.
        EncryptorTransform = rm.CreateEncryptor(this.Key, this.Vector);
        DecryptorTransform = rm.CreateDecryptor(this.Key, this.Vector);
        UTFEncoder = new UTF8Encoding();
    }
     
	/// Encrypt some text and return a string suitable for passing in a URL.
	public string EncryptToString(string TextValue)
	{
	    return ByteArrToString(Encrypt(TextValue));
	}
     
	/// Encrypt some text and return an encrypted byte array.
	public byte[] Encrypt(string TextValue)
	{
	    //Translates our text value into a byte array.
	    Byte[] bytes = UTFEncoder.GetBytes(TextValue);
         
	    //Used to stream the data in and out of the CryptoStream.
	    MemoryStream memoryStream = new MemoryStream();
         
	    /*
	     * We will have to write the unencrypted bytes to the stream,
	     * then read the encrypted result back from the stream.
	     */
	    #region Write the decrypted value to the encryption stream
	    CryptoStream cs = new CryptoStream(memoryStream, EncryptorTransform, CryptoStreamMode.Write);
	    cs.Write(bytes, 0, bytes.Length);
	    // Without FlushFinalBlock the last padded block is never written and the output is cut
	    // short.
	    cs.FlushFinalBlock();
	    #endregion
     
	    #region Read encrypted value back out of the stream
	    // The stream is rewound so the whole encrypted result can be copied out.
	    memoryStream.Position = 0;
	    byte[] encrypted = new byte[memoryStream.Length];
	    memoryStream.Read(encrypted, 0, encrypted.Length);
	    #endregion
         
	    //Clean up.
	    cs.Close();
	    memoryStream.Close();
     
	    return encrypted;
	}
     
	/// The other side: Decryption methods
	public string DecryptString(string EncryptedString)
	{
	    return Decrypt(StrToByteArray(EncryptedString));
	}
     
	/// Decryption when working with byte arrays.    
	public string Decrypt(byte[] EncryptedValue)
	{ 
	    #region Write the encrypted value to the decryption stream
	    MemoryStream encryptedStream = new MemoryStream();
	    CryptoStream decryptStream = new CryptoStream(encryptedStream, DecryptorTransform, CryptoStreamMode.Write);
	    decryptStream.Write(EncryptedValue, 0, EncryptedValue.Length);
	    // Decryption also needs the final block flushed to strip padding; input that is not valid
	    // ciphertext throws here.
	    decryptStream.FlushFinalBlock();
	    #endregion
     
	    #region Read the decrypted value from the stream.
	    encryptedStream.Position = 0;
	    Byte[] decryptedBytes = new Byte[encryptedStream.Length];
	    encryptedStream.Read(decryptedBytes, 0, decryptedBytes.Length);
	    encryptedStream.Close();
	    #endregion
	    // The decrypted bytes are read back as UTF-8, matching how Encrypt turned the text into
	    // bytes.
	    return UTFEncoder.GetString(decryptedBytes);
	}
    
    /// Convert a string to a byte array.
	// The byte values are laid out as a long string of numbers (three per byte, padded below 100),
	// so the result can be passed in a URL.
    public byte[] StrToByteArray(string str)
	{
	    // Empty input is rejected because the do-while would otherwise read past the end.
	    if (str.Length == 0)
	        throw new Exception("Invalid string value in StrToByteArray");
         
	    byte val;
	    // Three digits per byte, so "072101" gives two bytes, 72 and 101; a length not divisible
	    // by three throws at Substring.
	    byte[] byteArr = new byte[str.Length / 3];
	    int i = 0;
	    int j = 0;
	    do
	    {
	        val = byte.Parse(str.Substring(i, 3));
	        byteArr[j++] = val;
	        i += 3;
	    }
	    while (i < str.Length);
	    return byteArr;
	}
     
    // Same layout as above, in the other direction.
    public string ByteArrToString(byte[] byteArr)
	{
	    byte val;
	    string tempStr = "";
	    for (int i = 0; i <= byteArr.GetUpperBound(0); i++)
	    {
	        val = byteArr[i];
	        // Padding to three digits keeps a fixed width, so 7 becomes "007" and 42 becomes
	        // "042".
	        if (val < 10)
	            tempStr += "00" + val.ToString();
	        else if (val < 100)
	            tempStr += "0" + val.ToString();
	        else
	            tempStr += val.ToString();
	    }
	    return tempStr;
	}
}
