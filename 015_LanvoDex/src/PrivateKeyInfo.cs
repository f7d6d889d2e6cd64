/*
 * Reads a DER private-key structure through Asn1Object. Child 0 gives the version, the first child
 * of child 1 the algorithm identifier, the body of child 2 the parameter bytes, and an optional
 * child 3 the attributes. ToRsaKey parses the parameter bytes again as an RSA key sequence and
 * imports them into an RSA object.
 */
using System;
using System.Collections;
using System.Security.Cryptography;
using LanvoDex.Actions;


internal class PrivateKeyInfo
{

    #region Fields

    private int m_versionNumber;
    private string m_objectID;
    private ArrayList m_dataArray = new ArrayList();
    private byte[] m_bytes;

    #endregion

    #region Constructors

    public PrivateKeyInfo(byte[] data)
    {
        Asn1Object asnDecoder = new Asn1Object(data);
        // Only the first body byte is read as the version.
        m_versionNumber = asnDecoder.GetChild(0).EncodeBody()[0];
        Asn1Object objectIdentifier = asnDecoder.GetChild(1);
        m_objectID = objectIdentifier.GetChild(0).GetObjectIdentifier();
        Asn1Object asnValue = asnDecoder.GetChild(2);
        m_bytes = asnValue.EncodeBody();
        if (asnDecoder.GetChildCount() > 3)
        {
            Asn1Object attributes = asnDecoder.GetChild(3);
            for (int i = 0; i < attributes.GetChildCount(); i++)
                m_dataArray.Add(attributes.GetChild(i));
        }
    }

    #endregion

    #region Accessors

    public int GetVersion()
    {
        return m_versionNumber;
    }

    public string GetAlgorithm()
    {
        return m_objectID;
    }

    public ArrayList GetAttributes()
    {
        return m_dataArray;
    }

    public byte[] GetParameters()
    {
        return m_bytes;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Decode the private key
    /// </summary>
    public RSA ToRsaKey()
    {
        Asn1Object decoder = new Asn1Object(GetParameters());

        // Indices 1 to 8 are read below, so at least nine children are required.
        if (decoder.GetChildCount() < 9)
            throw new Exception(PdfNamedAction.b("", 1));

        RSAParameters parameters = new RSAParameters();

        parameters.Modulus = DeleteUnsigned(decoder.GetChild(1).EncodeBody());

        int modulusLength = parameters.Modulus.Length;
        // RSAParameters expects D to be as long as the modulus and P, Q, DP, DQ and InverseQ to be
        // half as long: 128 and 64 bytes for a 128-byte modulus.
        int headLength = modulusLength >> 1;

        parameters.D = FixUnsignedInt32(decoder.GetChild(3).EncodeBody(), modulusLength);
        parameters.DP = FixUnsignedInt32(decoder.GetChild(6).EncodeBody(), headLength);
        parameters.DQ = FixUnsignedInt32(decoder.GetChild(7).EncodeBody(), headLength);
        parameters.Exponent = DeleteUnsigned(decoder.GetChild(2).EncodeBody());
        parameters.InverseQ = FixUnsignedInt32(decoder.GetChild(8).EncodeBody(), headLength);
        parameters.P = FixUnsignedInt32(decoder.GetChild(4).EncodeBody(), headLength);
        parameters.Q = FixUnsignedInt32(decoder.GetChild(5).EncodeBody(), headLength);


        RSA rsa = RSA.Create();
        rsa.ImportParameters(parameters);

        return rsa;
    }

    /// <summary>
    /// Remove a leading zero byte
    /// </summary>
    private static byte[] DeleteUnsigned(byte[] data)
    {
        // DER integers gain a 0x00 sign byte when the top bit is set. Only that one byte is
        // dropped, and an empty array throws on data[0].
        int start = data[0] == 0 ? 1 : 0;

        byte[] result = new byte[(data.Length - start)];

        Array.Copy(data, start, result, 0, result.Length);

        return result;
    }

    /// <summary>
    /// fix the unsigned integer
    /// </summary>
    static byte[] FixUnsignedInt32(byte[] data, int length)
    {

        byte[] result;

        // Example with length 64: a 65-byte value that starts with zero loses that byte, a 63-byte
        // value is right-aligned behind one zero byte, and a 64-byte value is returned unchanged.
        if (data.Length > length)
        {
            return DeleteUnsigned(data);
        }
        else if (data.Length < length)
        {
            result = new byte[length];
            Array.Copy(data, 0, result, length - data.Length, length - (length - data.Length));
            return result;
        }
        return data;
    }

    # endregion
}
