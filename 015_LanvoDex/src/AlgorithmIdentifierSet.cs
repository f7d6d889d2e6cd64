using System;
using LanvoDex.Actions;

/// <summary>
/// Represents an ASN.1 set of algorithm identifiers.
/// </summary>
internal class AlgorithmIdentifierSet : Asn1Node
{
    public AlgorithmIdentifier ElementAt(int index)
    {
        if (index >= gwg())
        {
            return null;
        }

        return new AlgorithmIdentifier(this.ᜁ(index));
    }
    #region Constructors

    /// <summary>
    /// Constructor.
    /// </summary>
    public AlgorithmIdentifierSet()
        : base((byte)49)
    {
    }

    /// <summary>
    /// Additional constructor.
    /// </summary>
    /// <param name="data"></param>
    public AlgorithmIdentifierSet(Asn1Node data)
        : base(data)
    {
        int b = 17;
        if (!data.gwi())
        {
            throw new System.Exception(PdfNamedAction.b("EZ`tm~soYlwYmh}wsYp{YhitiljhmlYqyylpY|hvq~Y~qsYvhhYjtqlt|@Y`hu~tq", b));
        }
    }
    #endregion
}
