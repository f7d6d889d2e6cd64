/*
 * Parses a DER key structure in the PKCS#8 PrivateKeyInfo layout and turns its payload into an RSA
 * key. The constructor reads a version from the first byte of element 0 and a label from the first
 * element of the sequence at index 1. It takes the raw payload from element 2 and the children of
 * an optional fourth element. RsaKey parses that payload as its own DER sequence and fits each
 * integer to the lengths RSA.ImportParameters expects.
 */
using System;
using System.Collections;
using System.Security.Cryptography;

/// <summary>
/// Summary description for PrivateKeyInfo.
/// </summary>
internal class KeyParser
{
    #region Fields

    private int version;
    private string label;
    private ArrayList entries = new ArrayList();
    private byte[] data;

    #endregion

    #region Constructors

    public KeyParser(byte[] encoded)
    {
        DerReader asn = new DerReader(encoded);
        this.version = asn.ᜁ(0).ᜎ()[0];
        DerReader sequnce2 = asn.ᜁ(1);
        this.label = sequnce2.ᜁ(0).ᜏ();
        DerReader octets = asn.ᜁ(2);
        this.data = octets.ᜎ();
        if (asn.ᜌ() > 3)
        {
            DerReader attributes = asn.ᜁ(3);
            for (int i = 0; i < attributes.ᜌ(); i++)
                this.entries.Add(attributes.ᜁ(i));
        }
    }

    #endregion

    #region Methods

    private byte[] TrimLeadingZero(byte[] value)
    {
        int start = 0;
        // Only one leading zero is dropped, which is the sign byte DER puts before an integer
        // whose top bit is set; an empty array fails at this index.
        if (value[0] == 0)
            start = 1;
        byte[] output = new byte[value.Length - start];
        Array.Copy(value, start, output, 0, output.Length);
        return output;
    }

    private byte[] PadToLength(byte[] value, int length)
    {
        if (value.Length == length)
            return value;

        if (value.Length > length)
            return TrimLeadingZero(value);

        byte[] temp = new byte[length];
        // Shorter values are right-aligned behind zeros, which keeps their big-endian value.
        Array.Copy(value, 0, temp, length - value.Length, value.Length);
        return temp;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int ReadVersion()
    {
        return this.version;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string ReadLabel()
    {
        return this.label;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ArrayList ReadEntryList()
    {
        return this.entries;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public byte[] ReadData()
    {
        return this.data;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public System.Security.Cryptography.RSA RsaKey()
    {
        DerReader rsaPrivateKey = new DerReader(this.ReadData());
        // Indices 1 to 8 hold the modulus, public exponent, private exponent, the two primes, the
        // two CRT exponents and the coefficient.
        if (rsaPrivateKey.ᜌ() < 9)
            throw new Exception("Expected PKCS#8 PrivateKeyInfo.");
        RSAParameters rsaParameters = new RSAParameters();
        rsaParameters.Modulus = TrimLeadingZero(rsaPrivateKey.ᜁ(1).ᜎ());
        int byteLen = rsaParameters.Modulus.Length;
        // For example, a 257-byte modulus trims to 256 bytes, so D pads to 256 bytes and the
        // primes and CRT values to 128; a 127-byte prime gains one zero in front.
        int halfLen = byteLen >> 1;
        rsaParameters.D = PadToLength(rsaPrivateKey.ᜁ(3).ᜎ(), byteLen);
        rsaParameters.DP = PadToLength(rsaPrivateKey.ᜁ(6).ᜎ(), halfLen);
        rsaParameters.DQ = PadToLength(rsaPrivateKey.ᜁ(7).ᜎ(), halfLen);
        rsaParameters.Exponent = TrimLeadingZero(rsaPrivateKey.ᜁ(2).ᜎ());
        rsaParameters.InverseQ = PadToLength(rsaPrivateKey.ᜁ(8).ᜎ(), halfLen);
        rsaParameters.P = PadToLength(rsaPrivateKey.ᜁ(4).ᜎ(), halfLen);
        rsaParameters.Q = PadToLength(rsaPrivateKey.ᜁ(5).ᜎ(), halfLen);
        System.Security.Cryptography.RSA rsa = System.Security.Cryptography.RSA.Create();
        rsa.ImportParameters(rsaParameters);
        return rsa;
    }
    #endregion
}
