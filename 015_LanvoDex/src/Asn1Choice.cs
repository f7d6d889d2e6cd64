/*
 * Picks the element held for a source Asn1Object from its tag byte: tags 0 and 2 give a
 * Null-tagged object over one zero byte, and tag 1 gives a NodeWrapper around the source.
 */
using LanvoDex.Security;

internal sealed class Asn1Choice
{
    public Asn1Choice(Asn1Object source)
    {
        // Any other tag leaves element null.
        switch (source.GetTagByte())
        {
            case (byte)0:
            case (byte)2:
                this.element = new Asn1Object(ASN1Tag.Null, new byte[1]);
                return;
            case (byte)1:
                this.element = new NodeWrapper(source);
                return;                
        }
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public int FallbackValue()
    {
        return this.fallbackValue;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public Asn1Object Element()
    {
        return this.element;
    }

    readonly int fallbackValue;

    readonly Asn1Object element;
}
