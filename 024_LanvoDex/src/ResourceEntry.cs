/*
 * Wraps a PDF dictionary under a name and reads its "S" entry into a subtype when constructed.
 * BuildResources walks the dictionary's "XObject" entry, resolving indirect references, and turns
 * nested entries into child ResourceEntry objects keyed by name. ReadContent and ReadImage read
 * the wrapped object's stream bytes through different parsers, chosen by subtype, and return null
 * for any other subtype.
 */
using System.Collections.Generic;
using System;
using System.Drawing.Drawing2D;
using LanvoDex;
using LanvoDex.Exporting;

internal class ResourceEntry
{


    /// <summary>
    /// Key under which BuildResources stores this entry in its PdfPageResources.
    /// </summary>
    private string s_name;
    /// <summary>
    /// Subtype copied from the "S" entry; stays null when the dictionary has no "S" key.
    /// </summary>
    private string s_s;
    private PdfPageBase m_page;
    /// <summary>
    /// Wrapped dictionary; ReadContent and ReadImage cast it to PdfStream.
    /// </summary>
    private PdfDictionary m_extractor = null;



    public ResourceEntry(PdfDictionary extractor,
        string name)
    {


        m_extractor = extractor;

        s_name = name;

        // The subtype is read only here, so later changes go through SubType.
        ParseDictionary();

    }

    public ContentStream2 ReadContent(PdfPageResources resources, Stack<GraphicsState> gss)

    {

        // Only the "JavaScript" subtype yields a result; WriteValue runs before the stream bytes
        // are taken and given to ContentReader.
        if (this.s_s == "JavaScript")
        {


            PdfStream ostr = m_extractor as PdfStream;
            ostr.WriteValue();
            ContentReader shFont = new ContentReader(ostr.Stream.ToArray());
            ContentStream2 gp5 = shFont.vkr();
            return gp5;

        }





        return null;

    }

    internal PdfPageResources BuildResources()
    {

        PdfDictionary strK = null;

        PdfPageResources dictResources = new PdfPageResources();

        // With no dictionary or no "XObject" key, the result is an empty resource set.
        if (m_extractor == null)
        {
            return dictResources;
        }

        if (!m_extractor.ContainsKey2("XObject"))
        {
            return dictResources;
        }

        // Indirect references are resolved with GetInnerObject, and each result is cast with as,
        // so a non-dictionary becomes null.
        if (m_extractor.kiu("XObject") is IndirectReference)
        {
            strK = (m_extractor.kiu("XObject") as IndirectReference).GetInnerObject() as PdfDictionary;
        }
        else
        {
            strK = m_extractor.kiu("XObject") as PdfDictionary;
        }

        try
        {
            // Only entries whose key is "Type" are descended into, and each entry of that inner
            // dictionary becomes a child named by its key. Any exception, such as from a null
            // dictionary, ends the loop silently and keeps the entries added so far.
            foreach (KeyValuePair<PdfName, PdfObject> key in strK.GetDictionary())
            {
                if (key.Key.aeee() == "Type")
                {
                    PdfObject valueD = key.Value;

                    PdfDictionary keysDS;

                    if (valueD is IndirectReference)
                    {
                        keysDS = (valueD as IndirectReference).GetInnerObject() as PdfDictionary;
                    }
                    else
                    {
                        keysDS = valueD as PdfDictionary;
                    }

                    foreach (KeyValuePair<PdfName, PdfObject> value in keysDS.GetDictionary())
                    {
                        PdfObject valueK = value.Value;

                        if (valueK is IndirectReference)
                        {
                            valueK = (valueK as IndirectReference).GetInnerObject();
                        }

                        dictResources.Add(value.Key.aeee(), new ResourceEntry(valueK as PdfDictionary, value.Key.aeee()));


                    }
                }
            }
        }
        catch (Exception)
        {
        }

        return dictResources;


    }

    public ContentElementList ReadImage()
    {
        // Parses the stream's operations with ContentStreamParser; any other subtype returns null.
        if (this.s_s == "")
        {
            PdfStream ostr = m_extractor as PdfStream;
            ostr.WriteValue();
            ContentStreamParser parser = new ContentStreamParser(ostr.Stream.ToArray());
            ContentElementList elements = parser.ParseOperations();
            return elements;
        }

        return null;
    }

    private void ParseDictionary()
    {

        if (m_extractor.ContainsKey2("S"))
        {

            this.s_s = (m_extractor.kiu("S") as PdfName).aeee();
        }

    }

    internal string Name
    {
        get
        {

            return s_name;


        }
        set
        {

            s_name = value;

        }
    }

    /// <summary>
    /// Setting Parent swaps the source for later reads but leaves SubType unchanged.
    /// </summary>
    internal PdfDictionary Parent
    {
        get
        {

            return m_extractor;

        }
        set
        {

            m_extractor = value;

        }
    }

    internal string SubType
    {
        get
        {
            return s_s;
        }
        set
        {
            s_s = value;
        }
    }

}
