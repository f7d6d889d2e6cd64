/*
 * Wraps a decoded ASN.1 sequence, keeping its first three children as an algorithm identifier, a
 * public-key choice and an opaque body, plus an optional fourth child and a collection of
 * extensions. The constructor chooses its layout from the child count. ToAsn1 rebuilds a
 * constructed SEQUENCE from the same parts in the same order, turning each stored X509Extension's
 * raw data back into an Asn1Object.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using LanvoDex.Security;

internal sealed class TbsCertificate
{
    private readonly AlgorithmIdentifier2 algorithm;
    private readonly Asn1Choice publicKey;
    private readonly Asn1Object body;
    private readonly Asn1Object extraData;
    private readonly X509ExtensionCollection extensions;
    public AlgorithmIdentifier2 GetAlgorithm()
    {
        return algorithm;
    }
    public Asn1Choice GetPublicKey()
    {
        return publicKey;
    }
    public X509ExtensionCollection GetExtensions()
    {
        return extensions;
    }
    public TbsCertificate(Asn1Object sequence)
    {
        algorithm = new AlgorithmIdentifier2(sequence.GetChild(0));
        publicKey = new Asn1Choice(sequence.GetChild(1));
        body = sequence.GetChild(2);
        // With more than four children, child 3 is kept as extra data and the whole encoding of
        // child 4 becomes a single extension.
        if (sequence.GetChildCount() > 4L)
        {
            extraData = sequence.GetChild(3);
            this.extensions = new X509ExtensionCollection();
            this.extensions.Add(new X509Extension(new AsnEncodedData(sequence.GetChild(4).GetEncoded()), false));
        }
        else
        {
            if (sequence.GetChildCount() > 3L)
            {
                // With exactly four children, a tag number of 0 on child 3 marks it as extra data.
                // Otherwise, the object identifier at path 0,0,0 under it and the encoding at path
                // 0,0,1 form the one extension. With three or fewer children, both stay null.
                int num = sequence.GetChild(3).ReadTagNumber();
                if (num == 0)
                {
                    extraData = sequence.GetChild(3);
                    return;
                }
                this.extensions = new X509ExtensionCollection();
                this.extensions.Add(new X509Extension(new AsnEncodedData(sequence.GetChild(3).GetChild(0).GetChild(0).GetChild(0).GetObjectIdentifier(), sequence.GetChild(3).GetChild(0).GetChild(0).GetChild(1).GetEncoded()), false));
            }
        }
    }
    public Asn1Object ToAsn1()
    {
        Asn1Object spr = new Asn1Object(ASN1Tag.SEQUENCE | ASN1Tag.CONSTRUCTED);
        spr.AddChild(this.algorithm.ToAsn1());
        spr.AddChild(this.publicKey.Element());
        spr.AddChild(this.body);
        if (this.extraData != null)
        {
            spr.AddChild(this.extraData);
        }
        if (this.extensions != null)
        {
            Asn1Object extensionSequence = new Asn1Object(ASN1Tag.SEQUENCE | ASN1Tag.CONSTRUCTED);
            X509ExtensionEnumerator enumerator = this.extensions.GetEnumerator();
            while (enumerator.MoveNext())
            {
                X509Extension current = enumerator.Current;
                extensionSequence.AddChild(new Asn1Object(current.RawData));
            }
            // An empty collection adds no extensions sequence, so the output then has only the
            // preceding children.
            if (extensionSequence.GetChildCount() > 0L)
            {
                spr.AddChild(extensionSequence);
            }
        }
        return spr;
    }
    public bool HasUnusedBits()
    {
        return !(this.GetPublicKey().FallbackValue() == 0);
    }
}
