/*
 * Reads a parsed ASN.1 structure by position into a version, a name, a payload and optional child
 * nodes. Rsa parses the payload again as an RSA private key, sizes each integer as RSAParameters
 * expects and imports it into a new RSA object.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

internal class EncodedKey
{    
    private int version;

    private string name;

    private byte[] payload;

    private System.Collections.ArrayList children = new System.Collections.ArrayList();

    public EncodedKey(byte[] data)
    {
        Asn1Node node = new Asn1Node(data);
        version = node.ᜁ(0).ᜎ()[0];
        Asn1Node nameNode = node.ᜁ(1);
        name = nameNode.ᜁ(0).ᜏ();
        Asn1Node payloadNode = node.ᜁ(2);
        payload = payloadNode.ᜎ();
        // A fourth element is optional; each of its entries joins children.
        if (node.gwg() > 3)
        {
            Asn1Node childrenNode = node.ᜁ(3);
            for (int i = 0; i < childrenNode.gwg(); i++)
            {
                children.Add(childrenNode.ᜁ(i));
            }
        }
    }

    public int Version()
    {
        return version;
    }

    public string Name()
    {
        return name;
    }

    public System.Collections.ArrayList Children()
    {
        return children;
    }

    public byte[] Payload()
    {
        return payload;
    }

    /// <summary>
    /// Drops one leading zero byte, as DER puts before integers with the top bit set, so a 257-byte
    /// modulus becomes 256 bytes.
    /// </summary>
    private byte[] TrimLeadingZero(byte[] A_0)
    {
        int num;
        if (A_0[0] == 0)
        {
            num = 1;
        }
        else
        {
            num = 0;
        }

        byte[] array = new byte[A_0.Length - num];
        Array.Copy(A_0, num, array, 0, array.Length);
        return array;
    }

    private byte[] PadToLength(byte[] A_0, int A_1)
    {
        if (A_0.Length == A_1)
        {
            return A_0;
        }
        if (A_0.Length > A_1)
        {
            return TrimLeadingZero(A_0);
        }

        // Left-pads with zeros: A_0 is copied to offset A_1 minus its length, so 127 bytes into
        // 128 start at offset 1.
        byte[] array = new byte[A_1];
        Array.Copy(A_0, 0, array, A_1 - A_0.Length, A_1 - (A_1 - A_0.Length));
        return array;
    }

    public RSA Rsa()
    {
        byte[] data = Payload();
        Asn1Node node = new Asn1Node(data);
        if (node.gwg() < 9)
        {
            throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", 7));
        }
        RSAParameters parameters = default(RSAParameters);
        // Elements 1 to 8 follow PKCS#1 RSAPrivateKey order; D is sized to the modulus and the CRT
        // values to half, e.g. 128 bytes for a 256-byte modulus.
        parameters.Modulus = TrimLeadingZero(node.ᜁ(1).ᜎ());
        int num = parameters.Modulus.Length;
        int num2 = num >> 1;
        parameters.D = PadToLength(node.ᜁ(3).ᜎ(), num);
        parameters.DP = PadToLength(node.ᜁ(6).ᜎ(), num2);
        parameters.DQ = PadToLength(node.ᜁ(7).ᜎ(), num2);
        parameters.Exponent = TrimLeadingZero(node.ᜁ(2).ᜎ());
        parameters.InverseQ = PadToLength(node.ᜁ(8).ᜎ(), num2);
        parameters.P = PadToLength(node.ᜁ(4).ᜎ(), num2);
        parameters.Q = PadToLength(node.ᜁ(5).ᜎ(), num2);
        RSA rSA = RSA.Create();
        rSA.ImportParameters(parameters);
        return rSA;
    }
}
