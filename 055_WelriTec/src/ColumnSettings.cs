/*
 * Wraps one ColumnSet and moves it to and from XML. Reading scans forward and hands the reader to
 * the set at each matching element. Writing nests the set's output inside two new elements.
 */
using System;
using System.Xml;
using WelriTec.Collections;

[CLSCompliant(false)]
class ColumnSettings
{
    ColumnSet columns = new ColumnSet();

    internal ColumnSet Columns
    {
        get { return columns; }
    }

    internal ColumnSettings()
    {
    }

    internal void ReadXml(XmlReader A_0)
    {
        int index = 2;
        // The first Read steps off the starting node. The loop ends only at a node whose local
        // name matches the while test, whether start or end tag, so the input must contain one.
        A_0.Read();
        while (A_0.LocalName != ColumnCollection.b("\u1266\u1268\u126a\u126c\u126e\u1270\u1272\u1274\u1276\u1278", index))
        {
            if (A_0.NodeType == XmlNodeType.Element)
            {
                string localName = A_0.LocalName;
                if (localName != null && localName == ColumnCollection.b("\u1252\u1254\u1256\u1258\u125a\u125c\u125e\u1260\u1262\u1264", index))
                {
                    // After columns.ᜀ returns, the Read at the bottom of the loop advances the
                    // reader once more.
                    columns.ᜀ(A_0);
                }
            }
            A_0.Read();
        }
    }

    internal void WriteXml(XmlWriter A_0)
    {
        int index = 4;
        A_0.WriteStartElement(ColumnCollection.b("\u3c0c\u3c0e\u3c10\u3c12", index));
        A_0.WriteStartElement(ColumnCollection.b("\u3c14\u3c16\u3c18\u3c1a\u3c1c\u3c1e\u3c20\u3c22", index));
        A_0.WriteAttributeString(ColumnCollection.b("\u3c24\u3c26\u3c28", index), ColumnCollection.b("\u3c2a\u3c2c\u3c2e\u3c30\u3c32\u3c34", index));
        columns.ᜀ(A_0);
        // The inner element is closed first, then the outer one, so the column output sits inside
        // both.
        A_0.WriteEndElement();
        A_0.WriteEndElement();
    }
}
