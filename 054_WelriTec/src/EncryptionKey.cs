using System;
using System.IO;

/// <summary>
/// Masks encryption key data with a key derived from that data.
/// </summary>
internal class EncryptionKey
{
    private const int RESIZE_LENGTH = 32;

    private EncryptionKey() { }

    /// <summary>
    /// Write encryption key into document stream.
    /// </summary>
    /// <param name="algorithmData">Encryption algorithm data</param>
    /// <param name="stream">Document stream.</param>
    internal static string InitEncryptionKey(EncryptionAlgorithmData algorithmData,
        Stream stream)
    {
        byte[] securityKey = algorithmData.GetEncryptionKey();
        
        if (securityKey == null)
            throw new ArgumentNullException("securityKey");

        byte[] initialData = new byte[Math.Min(securityKey.Length, RESIZE_LENGTH)];
        Array.Copy(securityKey,initialData,initialData.Length);

        Guid encryptionKey = HashAlgorithmFactory.ComputeGuidKey(securityKey);
       
        ApplyEncrytionKey(initialData,encryptionKey);

        //Write data in document stream.
        stream.Write(initialData, 0, initialData.Length);
        stream.Write(securityKey,initialData.Length,algorithmData.GetEncryptionKey().Length - initialData.Length);

        return encryptionKey.ToString("B").ToUpper();
    }
    
    /// <summary>
    /// Sets encryption key.
    /// </summary>
    /// <param name="initialData">Initial data to be setup the key on it.</param>
    /// <param name="encryptionKey">Encryption key (Guid)</param>
    internal static void ApplyEncrytionKey(byte[] initialData,string encryptionKey)
    {
        if(initialData == null)
            throw new ArgumentNullException("initialData");

        Guid key = new Guid(encryptionKey);
        ApplyEncrytionKey(initialData,key);
    }

    /// <summary>
    /// Sets encryption key.
    /// </summary>
    /// <param name="initialData">Initial data to be setup the key on it.</param>
    /// <param name="encryptionKey">Encryption key (Guid)</param>
    private static void ApplyEncrytionKey(byte[] initialData, Guid encryptionKey)
    {
        int dataIndex = 0;
        byte[] rgbKey = GetKeyRgbValue(encryptionKey);

        for (int pass = 0; pass < 2; pass++)
        {
            for (int rgbKeyIndex = rgbKey.Length - 1; rgbKeyIndex >= 0 && dataIndex < initialData.Length; rgbKeyIndex--)
            {
                initialData[dataIndex++] ^= rgbKey[rgbKeyIndex];
            }
        }
    }

    /// <summary>
    /// Returns rg key value.
    /// </summary>
    private static byte[] GetKeyRgbValue(Guid key)
    {
        byte[] rgbValue = key.ToByteArray();

        // Reorder the first three GUID fields to big-endian.
        Array.Reverse(rgbValue,0,4);
        Array.Reverse(rgbValue, 4 , 2);
        Array.Reverse(rgbValue, 6, 2);

        return rgbValue;
    }
}
