using WelriTec;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

internal partial class TextBoxParser : System.IDisposable {
    private System.Drawing.Color ParseColor(string A_0) {
        int index = A_0.IndexOf(BookmarkStart.b("", 12));
        if (index != -1) {
            A_0 = A_0.Remove(index, A_0.Length - index);
            A_0 = A_0.Trim();
        }
        try {
            return System.Drawing.ColorTranslator.FromHtml(A_0);
        } catch {
            return System.Drawing.Color.Empty;
        }
    }

    private int ParseTwips(string A_0) {
        if (string.IsNullOrEmpty(A_0)) {
            return int.MinValue;
        }
        string unit = BookmarkStart.b("", 17);
        if (A_0.EndsWith(unit)) {
            return (int)System.Math.Round((double)(float.Parse(A_0.Replace(unit, string.Empty), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture) * 20f), 0);
        }
        return int.Parse(A_0, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture);
    }

    private float ParseMeasure(string A_0) {
        if (string.IsNullOrEmpty(A_0)) {
            throw new System.ArgumentException(BookmarkStart.b("", 13));
        }
        string unit = BookmarkStart.b("", 13);
        if (A_0.EndsWith(unit)) {
            return float.Parse(A_0.Replace(unit, string.Empty), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
        }
        return float.Parse(A_0, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture) / 20f;
    }

    private float ReadTwipsAttribute(System.Xml.XmlReader A_0, string A_1, string A_2) {
        if (string.IsNullOrEmpty(A_1)) {
            throw new System.ArgumentException(BookmarkStart.b("", 5));
        }
        string value = A_2 != null ? A_0.GetAttribute(A_1, A_2) : A_0.GetAttribute(A_1);
        if (string.IsNullOrEmpty(value) && A_0.AttributeCount > 0) {
            value = A_0.GetAttribute(A_1);
        }
        if (string.IsNullOrEmpty(value)) {
            return float.MaxValue;
        }
        string unit = BookmarkStart.b("", 5);
        if (value.EndsWith(unit)) {
            return float.Parse(value.Replace(unit, string.Empty), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
        }
        return float.Parse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture) / 20f;
    }

    internal float ReadHundredthsAttribute(System.Xml.XmlReader A_0, string A_1, string A_2) {
        if (string.IsNullOrEmpty(A_1)) {
            throw new System.ArgumentException(BookmarkStart.b("", 10));
        }
        string value = A_2 != null ? A_0.GetAttribute(A_1, A_2) : A_0.GetAttribute(A_1);
        if (string.IsNullOrEmpty(value)) {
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
        writer.WriteNode(A_0, false);
        writer.Flush();
        return stream;
    }

    private void SkipWhitespace(System.Xml.XmlReader A_0) {
        if (A_0.NodeType == System.Xml.XmlNodeType.Element) {
            return;
        }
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
