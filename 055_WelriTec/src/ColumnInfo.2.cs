/*
 * Holds the values of one column (four integers, three strings and a byte payload) and moves them
 * to and from XML attributes. ReadXml takes every value from attributes of the reader's current
 * node and never advances the reader. WriteXml emits one complete element that carries the same
 * values, with the payload stored as Base64. Both methods get their attribute names from
 * ColumnCollection.b, always passing the key 14.
 */
using System;
using System.Xml;
using WelriTec.Collections;

[CLSCompliant(false)]
class ColumnInfo
{
    int index;
    int span;
    int width;
    int height;
    string name;
    string label;
    string title;
    byte[] payload;

    internal int Index { get { return index; } set { index = value; } }
    internal int Span { get { return span; } set { span = value; } }
    internal int Width { get { return width; } set { width = value; } }
    internal int Height { get { return height; } set { height = value; } }
    internal string Name { get { return name; } set { name = value; } }
    internal string Label { get { return label; } set { label = value; } }
    internal string Title { get { return title; } set { title = value; } }
    internal byte[] Payload { get { return payload; } set { payload = value; } }

    internal ColumnInfo()
    {
    }

    internal void ReadXml(XmlReader A_0)
    {
        int index = 14;
        // The four integers go through int.Parse, so a missing attribute (null) or non-numeric
        // text throws, while the three strings simply stay null when absent.
        this.index = int.Parse(A_0.GetAttribute(ColumnCollection.b("\u3a8e\u3b90\u3ad2\u3ad4\u3ad6", index)));
        span = int.Parse(A_0.GetAttribute(ColumnCollection.b("\u0ad9\u0adb\u0add\u0adf\u0ae1\u0ae3", index)));
        width = int.Parse(A_0.GetAttribute(ColumnCollection.b("\u0ae5\u0ae7\u0ae9\u0aeb\u0aed\u0aef", index)));
        height = int.Parse(A_0.GetAttribute(ColumnCollection.b("\u0af1\u0af3\u0af5\u0af7", index)));
        name = A_0.GetAttribute(ColumnCollection.b("\u0af9\u0afb\u0afd\u0aff\u0b01", index));
        label = A_0.GetAttribute(ColumnCollection.b("\u0b05\u0b07\u0b09\u0b0b\u0b0d", index));
        title = A_0.GetAttribute(ColumnCollection.b("\u0b11\u0b13", index));
        // Convert.FromBase64String throws on a missing attribute or invalid Base64, and by then
        // all earlier fields have already been overwritten.
        payload = Convert.FromBase64String(A_0.GetAttribute(ColumnCollection.b("\u0b15\u0b17\u0b19\u0b1b\u0b1d\u0b1f\u0b21", index)));
    }

    internal void WriteXml(XmlWriter A_0)
    {
        int index = 14;
        A_0.WriteStartElement(ColumnCollection.b("\u0b25\u0b27\u0b29\u0b2b\u0b2d\u0b2f", index));
        A_0.WriteAttributeString(ColumnCollection.b("\u0b31\u0b33", index), this.index.ToString());
        A_0.WriteAttributeString(ColumnCollection.b("\u0b35\u0b37\u0b39\u0b3b\u0b3d\u0b3f", index), span.ToString());
        A_0.WriteAttributeString(ColumnCollection.b("\u0b41\u0b43\u0b45\u0b47\u0b49\u0b4b", index), width.ToString());
        A_0.WriteAttributeString(ColumnCollection.b("\u0b4d\u0b4f\u0b51\u0b53", index), height.ToString());
        A_0.WriteAttributeString(ColumnCollection.b("\u0b55\u0b57\u0b59", index), name);
        A_0.WriteAttributeString(ColumnCollection.b("\u0b5b\u0b5d\u0b5f", index), label);
        A_0.WriteAttributeString(ColumnCollection.b("\u0b61\u0b63", index), title);
        // payload must be non-null here, because Convert.ToBase64String throws on null.
        A_0.WriteAttributeString(ColumnCollection.b("\u0b65\u0b67\u0b69\u0b6b\u0b6d\u0b6f\u0b71", index), System.Convert.ToBase64String(payload));
        A_0.WriteEndElement();
    }
}
