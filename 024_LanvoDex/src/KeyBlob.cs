/*
 * Parses the given bytes as an ASN.1 structure and keeps its version, an object identifier, an
 * encoded payload and the items of an optional fourth element. CreateRsa then parses that payload
 * as an RSA private key and builds an RSA instance from it.
 */
using System;
using System.Security.Cryptography;
using LanvoDex.Actions;

internal class KeyBlob
{
    private int version;
    private string name;
    private byte[] data;

    public KeyBlob(byte[] pfxdata)
    {
        Asn1Element tmpan = new Asn1Element(pfxdata);
        // The version is the first byte of the first child's encoding, and the identifier is
        // decoded from the first child of the second child.
        this.version = tmpan.GetChild(0).GetEncoded()[0];
        Asn1Element authsafe = tmpan.GetChild(1);
        this.name = authsafe.GetChild(0).DecodeObjectIdentifier();
        Asn1Element signData = tmpan.GetChild(2);
        this.data = signData.GetEncoded();
        // The signedData list is created by its field initializer before the constructor body
        // runs, so items can be added here; when there is no fourth child it stays empty.
        if (tmpan.GetChildCount() > 3)
        {
            Asn1Element signedData = tmpan.GetChild(3);
            for (int i = 0; i < signedData.GetChildCount(); i++)
                this.signedData.Add(signedData.GetChild(i));
        }
    }

    public int GetVersion()
    {
        return this.version;
    }

    public string GetName()
    {
        return this.name;
    }
    System.Collections.ArrayList signedData = new System.Collections.ArrayList();
    public System.Collections.ArrayList GetItems()
    {
        return this.signedData;
    }

    public byte[] GetPayload()
    {
        return this.data;
    }

    private byte[] RemoveLeadingZero(byte[] data)
    {
        // Drops at most one leading zero byte, such as the sign byte of an ASN.1 integer.
        int offset = data[0] != 0 ? 0 : 1;
        byte[] result = new byte[data.Length - offset];
        Array.Copy(data, offset, result, 0, result.Length);
        return result;
    }

    /// <summary>
    /// Equal lengths return the input, longer input loses at most one leading zero, and shorter
    /// input is left-padded with zeros: 127 bytes for length 128 gain one zero at index 0.
    /// </summary>
    private byte[] FitToLength(byte[] data, int length)
    {
        if (data.Length == length)
        {
            return data;
        }
        if (data.Length > length)
        {
            return this.RemoveLeadingZero(data);
        }
        byte[] result = new byte[length];
        Array.Copy(data, 0, result, length - data.Length, data.Length);
        return result;
    }

    public RSA CreateRsa()
    {
        Asn1Element key = new Asn1Element(this.GetPayload());
        // Children 1 to 8 follow the PKCS#1 RSAPrivateKey order: modulus, public exponent, private
        // exponent, the two primes, their exponents and the coefficient.
        if (key.GetChildCount() < 9)
        {
            throw new Exception(PdfNamedAction.b("", 3));
        }
        RSAParameters parameters = new RSAParameters();
        parameters.Modulus = this.RemoveLeadingZero(key.GetChild(1).GetEncoded());
        int modulusLength = parameters.Modulus.Length;
        // RSAParameters needs D to be as long as the modulus and the prime-related values to be
        // half as long; a 257-byte modulus with a leading zero gives lengths of 256 and 128.
        int halfLength = modulusLength >> 1;
        parameters.D = this.FitToLength(key.GetChild(3).GetEncoded(), modulusLength);
        parameters.DP = this.FitToLength(key.GetChild(6).GetEncoded(), halfLength);
        parameters.DQ = this.FitToLength(key.GetChild(7).GetEncoded(), halfLength);
        parameters.Exponent = this.RemoveLeadingZero(key.GetChild(2).GetEncoded());
        parameters.InverseQ = this.FitToLength(key.GetChild(8).GetEncoded(), halfLength);
        parameters.P = this.FitToLength(key.GetChild(4).GetEncoded(), halfLength);
        parameters.Q = this.FitToLength(key.GetChild(5).GetEncoded(), halfLength);
        RSA rsa = RSA.Create();
        rsa.ImportParameters(parameters);
        return rsa;
    }
}
