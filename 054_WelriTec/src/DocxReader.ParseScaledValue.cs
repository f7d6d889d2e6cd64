/*
 * Helpers for the DOCX reader's XmlReader walk: they move the cursor past nodes and whitespace,
 * track nesting of same-named elements on a stack the caller supplies, turn attribute strings into
 * float measures, and copy a node subtree into memory. The measure readers parse with the
 * invariant culture and divide by a fixed factor: 20 for twips, 100 for percent and 2 for halves.
 * Values carrying the Word2007.mm suffix skip that division. A missing attribute comes back as
 * float.MaxValue, so callers must test for that value before using the number, while
 * ParseScaledValue throws instead.
 */
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shapes;
using WelriTec.Fields.OMath;
using WelriTec.Interface;
using WelriTec.Settings;
using WelriTec.Reporting;

using System;
using System.Collections;
using System.Text;
using System.IO;
using System.Xml;

using System.Collections.Generic;
using WelriTec.Exporting;
using WelriTec.Formatting;

internal partial class DocxReader : IDisposable
{
    private void SkipWhitespaceNodes(XmlReader r)
    {
        // An element is already a usable stop, so the cursor stays where it is.
        if (r.NodeType == XmlNodeType.Element)
            return;
        // Each Read moves one node; once input ends the node type is no longer Whitespace and the
        // loop stops.
        while (r.NodeType == XmlNodeType.Whitespace)
        {
            r.Read();
        }
    }

    /// <summary>
    /// Walks consecutive nodes named elemName, pushing on each start tag and popping on each end
    /// tag, and returns when a pop empties the stack, leaving the reader on that end tag. Nested
    /// elements with the same name keep the count above zero, so the walk continues through them.
    /// </summary>
    private void NavigateToElement(XmlReader r, string elemName, Stack<string> stack)
    {
        if (r == null || string.IsNullOrEmpty(elemName) || stack == null)
            return;

        while (r.LocalName == elemName)
        {
            if (r.NodeType == XmlNodeType.Element)
            {
                stack.Push(r.LocalName);
                // The continue rechecks the name at the new position.
                AdvancePastNode(r);
                continue;
            }

            if (r.NodeType == XmlNodeType.EndElement && stack.Count > 0)
            {
                stack.Pop();
                if (stack.Count == 0)
                    return;
                AdvancePastNode(r);
            }
        }
    }

    /// <summary>
    /// For example, "240" parses to 240 and returns 12, while "12.5" followed by the suffix returns
    /// 12.5 unchanged.
    /// </summary>
    private float ParseScaledValue(string widthStr)
    {
        if (string.IsNullOrEmpty(widthStr))
            throw new ArgumentException("Missing required attribute(s): w:w.");
        // A value with this suffix is returned as written, without the division.
        if (widthStr.EndsWith(Word2007.mm))
        {
            return float.Parse(widthStr.Replace(Word2007.mm, string.Empty),
                               System.Globalization.NumberStyles.Float,
                               System.Globalization.CultureInfo.InvariantCulture);
        }
        // Convert value in twentieths of a point (1/1440 of an inch).
        return (float)(float.Parse(widthStr, System.Globalization.NumberStyles.Float,
                                   System.Globalization.CultureInfo.InvariantCulture)) / 20;

    }
    private float ReadTwipsAttribute(XmlReader reader, string attribute, string ns)
    {
        if (string.IsNullOrEmpty(attribute))
            throw new ArgumentException("Missing required attribute(s): w:w.");
        string widthStr = null;
        if (ns != null)
            widthStr = reader.GetAttribute(attribute, ns);
        else
            widthStr = reader.GetAttribute(attribute);
        // When the namespaced lookup finds nothing, the bare name is tried too, so an attribute
        // written without a prefix still matches.
        if (string.IsNullOrEmpty(widthStr) && reader.AttributeCount > 0)
            widthStr = reader.GetAttribute(attribute);
        if (string.IsNullOrEmpty(widthStr))
            return float.MaxValue;
        if (widthStr.EndsWith(Word2007.mm))
        {
            return (float)(float.Parse(widthStr.Replace(Word2007.mm, string.Empty),
                                       System.Globalization.NumberStyles.Float,
                                       System.Globalization.CultureInfo.InvariantCulture));
        }
        // Convert value in twentieths of a point (1/1440 of an inch).
        return (float)(float.Parse(widthStr, System.Globalization.NumberStyles.Float,
                                   System.Globalization.CultureInfo.InvariantCulture)) / 20;
    }
    internal float ReadPercentAttribute(XmlReader reader, string attribute, string ns)
    {
        if (string.IsNullOrEmpty(attribute))
            throw new ArgumentException("Attribute name must not be empty.");
        string pctStr = null;
        if (ns != null)
            pctStr = reader.GetAttribute(attribute, ns);
        else
            pctStr = reader.GetAttribute(attribute);

        // This uses the same absent-value result as the twips reader, but has no fallback to the
        // bare name; "50" becomes 0.5.
        if (string.IsNullOrEmpty(pctStr))
            return float.MaxValue;
        // Convert values in 100% of full space 
        return (float)float.Parse(pctStr,
                                  System.Globalization.NumberStyles.Float,
                                  System.Globalization.CultureInfo.InvariantCulture) / 100;

    }
    private float ReadHalfScaledAttribute(XmlReader reader, string attribute, string ns)
    {
        if (string.IsNullOrEmpty(attribute))
            throw new ArgumentException("Attribute name must not be empty.");
        string pctStr = null;
        if (ns != null)
            pctStr = reader.GetAttribute(attribute, ns);
        else
            pctStr = reader.GetAttribute(attribute);

        // "24" becomes 12.
        if (string.IsNullOrEmpty(pctStr))
            return float.MaxValue;
        return (float)float.Parse(pctStr,
                                  System.Globalization.NumberStyles.Float,
                                  System.Globalization.CultureInfo.InvariantCulture) / 2;


    }

    internal MemoryStream CaptureNodeToStream(XmlReader r)
    {
        MemoryStream memStream = new MemoryStream();
        XmlWriter writer = XmlReaderFactory.CreateWriter(memStream, System.Text.Encoding.UTF8);
        // WriteNode copies the current node with all its descendants and moves the reader past it;
        // false leaves out default attributes from a DTD or schema.
        writer.WriteNode(r, false);
        // Flush pushes buffered output into the stream, which is returned without rewinding.
        writer.Flush();
        return memStream;
    }
    private void AdvancePastNode(XmlReader r)
    {
        // Skipping whitespace after the move lets NavigateToElement test a meaningful node name
        // next.
        r.Read();
        SkipWhitespaceNodes(r);
    }
}
