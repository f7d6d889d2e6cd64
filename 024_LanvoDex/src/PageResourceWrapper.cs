/*
 * Wraps a PDF dictionary with a key string and reads its "S" entry as the resource name, which
 * selects what the wrapper can build. A "Form" name makes BuildContentResult parse the stream
 * content into an OperationList. A "Path" name makes BuildScannedContent parse it into a
 * ClipRegion. BuildResources walks the dictionary's Resources entry and wraps each ExtGState entry
 * in a new wrapper. The constructor sets the dictionary before GetName runs, since GetName reads
 * it.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using LanvoDex.Exporting;

internal class PageResourceWrapper
{
    private string m_type;
    private string m_name;
    private PdfDictionary m_dictionary;

    internal string GetResourceKey()
    {
        return m_type;
    }

    internal void SetResourceKey(string value)
    {
        m_type = value;
    }

    internal PdfDictionary GetOwner()
    {
        return m_dictionary;
    }

    internal void SetOwner(PdfDictionary value)
    {
        m_dictionary = value;
    }

    internal string GetResourceName()
    {
        return m_name;
    }

    internal void SetResourceName(string value)
    {
        m_name = value;
    }

    public PageResourceWrapper(PdfDictionary dic, string type)
    {
        m_dictionary = dic;
        m_type = type;
        // m_name is set only when "S" is present; otherwise it stays null and neither builder
        // matches.
        GetName();
    }

    public OperationList BuildContentResult(PdfPageResources resources, Stack<GraphicsState> layerStack)
    {
        if (GetResourceName() == "Form")
        {
            PdfStream actionhelper = m_dictionary as PdfStream;
            actionhelper.CreateContent();

            ContentStreamParser2 canvas = new ContentStreamParser2(actionhelper.Content.ToArray());
            OperationList c = canvas.Parse();
            return c;
        }
        else
        {
            return null;
        }
    }

    internal PdfPageResources BuildResources()
    {
        PdfDictionary dic2 = null;
        PdfPageResources resource = new PdfPageResources();

        // With no dictionary or no Resources entry, the caller gets an empty resource set rather
        // than null.
        if (m_dictionary == null)
            return resource;

        if (!m_dictionary.ContainsKey("Resources"))
            return resource;

        // Resources may be inline or an indirect reference; both paths end in dic2.
        if (m_dictionary["Resources"] is PdfReference)
        {
            dic2 = (m_dictionary["Resources"] as PdfReference).Object as PdfDictionary;
        }
        else
        {
            dic2 = m_dictionary["Resources"] as PdfDictionary;
        }

        // Any exception in the walk is swallowed, so the result keeps whatever entries were added
        // before the failure.
        try
        {
            foreach (var pair in dic2.Items)
            {
                // Only the ExtGState category is copied; fonts, XObjects and other categories are
                // skipped.
                if (pair.Key.GetEncodedValue() == "ExtGState")
                {
                    PdfDictionary dic3;
                    IVisibility value = pair.Value;
                    if (value is PdfReference)
                    {
                        dic3 = (value as PdfReference).Object as PdfDictionary;
                    }
                    else
                    {
                        dic3 = value as PdfDictionary;
                    }

                    foreach (var item in dic3.Items)
                    {
                        IVisibility dic4 = item.Value;
                        // Entries stored as references are resolved to their objects before
                        // wrapping.
                        if (dic4 is PdfReference)
                        {
                            dic4 = (dic4 as PdfReference).Object;
                        }
                        // The entry's key is both the lookup key in the resource set and the new
                        // wrapper's type.
                        resource.Add(item.Key.GetEncodedValue(), new PageResourceWrapper(dic4 as PdfDictionary, item.Key.GetEncodedValue()));
                    }
                }
            }
        }
        catch (Exception) { }

        return resource;
    }

    public ClipRegion BuildScannedContent()
    {
        if (GetResourceName() == "Path")
        {
            PdfStream stream = m_dictionary as PdfStream;
            stream.CreateContent();

            ContentStreamParser canvas = new ContentStreamParser(stream.Content.ToArray());
            ClipRegion path = canvas.ParseOperations();
            return path;
        }
        else
        {
            return null;
        }
    }

    private void GetName()
    {
        if (m_dictionary.ContainsKey("S"))
        {
            // The "S" value is read as a PdfName, and its encoded text becomes the name compared
            // against "Form" and "Path".
            m_name = (m_dictionary["S"] as PdfName).GetEncodedValue();
        }
    }
}
