/*
 * Parses a nested element tree into a label, an optional salt and iteration count, and a payload.
 * Encode then hands those same values, with a caller-supplied byte array, to a SectionWriter to
 * serialize again.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
internal class ApiPackage
{
    private string label;
    private byte[] payload;
    private byte[] salt;
    private int iterations;

    public string Label
    {
        get
        {
            return this.label;
        }
    }

    public byte[] Payload
    {
        get
        {
            return this.payload;
        }
    }

    public byte[] Salt
    {
        get
        {
            return this.salt;
        }
    }

    public int Iterations
    {
        get
        {
            return this.iterations;
        }
    }

    public byte[] Encode(byte[] A_0)
    {
        SectionWriter writer = new SectionWriter(A_0, this.Label, this.Salt, this.Iterations, this.Payload);
        return writer.ToArray();
    }

    public ApiPackage(byte[] A_0)
    {
        Asn1Element root = new Asn1Element(A_0);
        Asn1Element header = root.GetChild(0);
        this.label = header.GetChild(0).GetString();
        // The parameters block is optional: when the header has only one child, salt stays null
        // and iterations stays 0, and Encode still passes both on unchanged.
        if (header.Count() > 1L)
        {
            Asn1Element parameters = header.GetChild(1);
            this.salt = parameters.GetChild(0).GetBytes();
            this.iterations = parameters.GetChild(1).GetInt();
        }
        this.payload = root.GetChild(1).GetBytes();
    }
}
