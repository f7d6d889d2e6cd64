/*
 * Turns the current XML element into a Destination or FontSet when its local name matches, and
 * returns null otherwise. Each Find method stores the reader in ReaderSource before calling a Read
 * method, because every reading helper takes its input from that shared field rather than from a
 * parameter. Reading applies the start element's attributes first, then walks child elements and
 * dispatches on their local names to the attribute readers. A child with no name or an unmatched
 * name goes to oyu. Absent attributes fall back to false or 0.
 */
using LanvoDex.Actions;
using LanvoDex.Graphics;

/// <summary>
/// Reads destinations and font sets from the current XML element.
/// </summary>
internal class PageDestinationWriter : ActionBase2, IResolver3
{
    #region Constructor
    public PageDestinationWriter(ActionContext context)
        : base(context)
    {
    }
    #endregion
    #region IResolver3 Members

    /// <summary>
    /// On a name mismatch this returns null before assigning ReaderSource, so any reader stored by
    /// an earlier call stays in place.
    /// </summary>
    public Destination FindDestination(XmlReaderBase reader)
    {
        if (reader.CurrentLocalName() != PdfNamedAction.b("", 4))
        {
            return null;
        }
        ReaderSource = reader;
        Destination destination = new Destination();
        ReadDestination(destination);
        return destination;
    }

    /// <summary>
    /// Either of two element names is accepted; on a match the reader becomes ReaderSource and a
    /// new FontSet is filled from it.
    /// </summary>
    public FontSet Find(XmlReaderBase reader)
    {
        if (reader.CurrentLocalName() != PdfNamedAction.b("", 0)
            && reader.CurrentLocalName() != PdfNamedAction.b("", 0))
        {
            return null;
        }
        ReaderSource = reader;
        FontSet fontSet = new FontSet();
        ReadFontSet(fontSet);
        return fontSet;
    }
    #endregion
    #region Read Elements
    private void ReadDestination(Destination destination)
    {
        // A Destination is passed where a FontSet is expected, so the shared attribute and
        // coordinate readers also fill it.
        ReadCommonAttributes(destination);
        while (ReaderSource.ReadToElement(PdfNamedAction.b("", 7)))
        {
            string name = ReaderSource.CurrentLocalName();
            if (name == null)
            {
                oyu();
            }
            else if (name == PdfNamedAction.b("", 7))
            {
                ReadFirstPair(destination);
            }
            else if (name == PdfNamedAction.b("", 7))
            {
                ReadSecondPair(destination);
            }
            else if (name == PdfNamedAction.b("", 7))
            {
                destination.andq(ReaderSource.GetAttributeDoubleOrDefault(PdfNamedAction.b("", 7), 0d));
                destination.ands(ReaderSource.GetAttributeDoubleOrDefault(PdfNamedAction.b("", 7), 0d));
            }
            else if (name == PdfNamedAction.b("", 7))
            {
                destination.andv(ReaderSource.GetAttributeDoubleOrDefault(PdfNamedAction.b("", 7), 0d));
                destination.andx(ReaderSource.GetAttributeDoubleOrDefault(PdfNamedAction.b("", 7), 0d));
            }
            else
            {
                oyu();
            }
        }
    }

    private void ReadFontSet(FontSet fontSet)
    {
        // The start element's name is captured before any reading so the child loop can pass it to
        // ReadToElement as its bound.
        string elementName = ReaderSource.CurrentLocalName();
        ReadCommonAttributes(fontSet);
        while (ReaderSource.ReadToElement(elementName))
        {
            string name = ReaderSource.CurrentLocalName();
            if (name == null)
            {
                oyu();
            }
            else if (name == PdfNamedAction.b("", 19))
            {
                ReadFirstPair(fontSet);
            }
            else if (name == PdfNamedAction.b("", 19))
            {
                ReadSecondPair(fontSet);
            }
            else
            {
                oyu();
            }
        }
    }
    #endregion
    #region Read Attributes
    /// <summary>
    /// A missing boolean attribute becomes false, and a missing angle becomes 0 before
    /// RotationAngle.aowa receives it.
    /// </summary>
    private void ReadCommonAttributes(FontSet fontSet)
    {
        fontSet.ancw(ReaderSource.GetAttributeBoolOrDefault(PdfNamedAction.b("", 1), false));
        fontSet.ancy(ReaderSource.GetAttributeBoolOrDefault(PdfNamedAction.b("", 1), false));
        fontSet.ancy(RotationAngle.aowa(ReaderSource.GetAttributeDoubleOrDefault(PdfNamedAction.b("", 1), 0d)));
    }

    private void ReadSecondPair(FontSet fontSet)
    {
        fontSet.andf(ReaderSource.GetAttributeDoubleOrDefault(PdfNamedAction.b("", 1), 0d));
        fontSet.andh(ReaderSource.GetAttributeDoubleOrDefault(PdfNamedAction.b("", 1), 0d));
    }

    private void ReadFirstPair(FontSet fontSet)
    {
        fontSet.andb(ReaderSource.GetAttributeDoubleOrDefault(PdfNamedAction.b("", 17), 0d));
        fontSet.andd(ReaderSource.GetAttributeDoubleOrDefault(PdfNamedAction.b("", 17), 0d));
    }
    #endregion
}
