/*
 * Turns measurement text and attribute values read from an XmlReader into floats, and moves that
 * reader through nodes. The parsing methods all use invariant-culture float parsing and scale the
 * parsed number by a fixed divisor. ReadNextNode and SkipToEndElement advance the caller's reader
 * in place, so the reader's position after each call is part of their contract.
 */
using WelriTec;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

internal partial class DocxReader : System.IDisposable {
    private float ParseMeasure(string A_0) {
        if (string.IsNullOrEmpty(A_0)) {
            throw new System.ArgumentException(BookmarkStart.b("", 13));
        }
        string unit = BookmarkStart.b("", 13);
        // A value ending with the suffix is parsed without it and returned unscaled; any other
        // value is divided by 20, so "240" gives 12.
        if (A_0.EndsWith(unit)) {
            return float.Parse(A_0.Replace(unit, string.Empty), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
        }
        return float.Parse(A_0, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture) / 20f;
    }

    internal float ReadHundredthsAttribute(System.Xml.XmlReader A_0, string A_1, string A_2) {
        if (string.IsNullOrEmpty(A_1)) {
            throw new System.ArgumentException(BookmarkStart.b("", 10));
        }
        // The attribute is looked up by namespace only when a namespace is given.
        string value = A_2 != null ? A_0.GetAttribute(A_1, A_2) : A_0.GetAttribute(A_1);
        if (string.IsNullOrEmpty(value)) {
            // float.MaxValue marks a missing or empty attribute, so callers can tell it apart from
            // a parsed zero.
            return float.MaxValue;
        }
        return float.Parse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture) / 100f;
    }

    private float ReadHalfPointAttribute(System.Xml.XmlReader A_0, string A_1, string A_2) {
        if (string.IsNullOrEmpty(A_1)) {
            throw new System.ArgumentException(BookmarkStart.b("", 13));
        }
        string value = A_2 != null ? A_0.GetAttribute(A_1, A_2) : A_0.GetAttribute(A_1);
        if (string.IsNullOrEmpty(value)) {
            return float.MaxValue;
        }
        return float.Parse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture) / 2f;
    }

    internal System.IO.MemoryStream CopyNodeToStream(System.Xml.XmlReader A_0) {
        System.IO.MemoryStream stream = new System.IO.MemoryStream();
        System.Xml.XmlWriter writer = DocumentIoHelpers.CreateXmlWriter(stream, System.Text.Encoding.UTF8);
        // WriteNode copies the current node and its subtree and moves the reader past them; the
        // returned stream's position is left at its end.
        writer.WriteNode(A_0, false);
        writer.Flush();
        return stream;
    }

    private void SkipWhitespace(System.Xml.XmlReader A_0) {
        if (A_0.NodeType == System.Xml.XmlNodeType.Element) {
            return;
        }
        // Only plain Whitespace nodes are skipped; comments or significant whitespace stop the
        // loop.
        while (A_0.NodeType == System.Xml.XmlNodeType.Whitespace) {
            A_0.Read();
        }
    }

    private void ReadNextNode(System.Xml.XmlReader A_0) {
        A_0.Read();
        SkipWhitespace(A_0);
    }

    private void SkipToEndElement(System.Xml.XmlReader A_0, string A_1, System.Collections.Generic.Stack<string> A_2) {
        if (A_0 == null || string.IsNullOrEmpty(A_1) || A_2 == null) {
            return;
        }
        // The stack counts nesting of same-named elements, so the loop stops at the end element
        // that closes the first start tag and leaves the reader on it.
        while (A_0.LocalName == A_1) {
            if (A_0.NodeType == System.Xml.XmlNodeType.Element) {
                A_2.Push(A_0.LocalName);
                ReadNextNode(A_0);
            } else if (A_0.NodeType == System.Xml.XmlNodeType.EndElement && A_2.Count > 0) {
                A_2.Pop();
                if (A_2.Count == 0) {
                    return;
                }
                ReadNextNode(A_0);
            }
        }
    }
}
