/*
 * Holds a named formula and converts it between XML attributes, XML text and a tagged binary
 * record. In binary the formula is either a single string under tag 2, as ToBytes writes it, or an
 * operator code under tag 1 followed by operand strings. ReadBinary joins those parts into one
 * space-separated text.
 */
using System.Linq;
using System.Xml;

internal class Guide : ElementBase
{
    internal string Name;

    internal string Formula;

    internal Guide()
        : this("a:gd")
    {
    }

    internal Guide(string tagName)
        : base(tagName)
    {
    }

    internal override byte[] ToBytes()
    {
        base.class121_0.method_54(UnitConverter.ElementBeginMarker);
        // Name and Formula are written only as a pair; if either is null or empty, the record
        // holds just the begin and end markers.
        if (!string.IsNullOrEmpty(this.Name) && !string.IsNullOrEmpty(this.Formula))
        {
            base.class121_0.method_79(0, this.Name);
            base.class121_0.method_79(2, this.Formula);
        }
        base.class121_0.method_54(UnitConverter.ElementEndMarker);
        return base.class121_0.method_121();
    }

    internal override void ReadXml(XmlNode node)
    {
        base.ReadXml(node);
        foreach (object obj in node.Attributes)
        {
            XmlAttribute attribute = (XmlAttribute)obj;
            string localName = attribute.LocalName;
            if (!(localName == "name"))
            {
                if (localName == "fmla")
                {
                    this.Formula = attribute.Value;
                }
            }
            else
            {
                this.Name = attribute.Value;
            }
        }
    }

    /// <summary>
    /// Codes 0 to 16 each map to an operator name, and any other code falls back to the same name
    /// as code 0.
    /// </summary>
    private string GetOperatorName(int code)
    {
        switch (code)
        {
            case 0:
                return "*/";
            case 1:
                return "+-";
            case 2:
                return "+/";
            case 3:
                return "?:";
            case 4:
                return "abs";
            case 5:
                return "at2";
            case 6:
                return "cat2";
            case 7:
                return "cos";
            case 8:
                return "max";
            case 9:
                return "mod";
            case 10:
                return "pin";
            case 11:
                return "sat2";
            case 12:
                return "sin";
            case 13:
                return "sqrt";
            case 14:
                return "tan";
            case 15:
                return "val";
            case 16:
                return "min";
        }
        return "*/";
    }

    internal override void ReadBinary(BinaryStream stream)
    {
        stream.method_92(5L);
        string text = "";
        byte tag;
        while ((tag = stream.method_93()) != UnitConverter.ElementEndMarker)
        {
            if (tag == 0)
            {
                this.Name = stream.method_108();
            }
            else if (1 == (int)tag)
            {
                // Tag 1 replaces text rather than appending to it, so an operator resets anything
                // gathered before it.
                text = this.GetOperatorName(stream.method_99());
            }
            else
            {
                // Operands after the first are separated by a space. For example, operator code 1
                // followed by tag 2 x and tag 3 y builds +-, then +- x, then +- x y. A lone tag 2
                // string, as ToBytes writes it, comes through unchanged.
                if (1 < (int)tag && text != "")
                {
                    text += " ";
                }
                text += stream.method_108();
            }
        }
        // An empty result leaves Formula as it was rather than clearing it.
        if ("" != text)
        {
            this.Formula = text;
        }
    }

    internal override string ToXml(string tagName)
    {
        base.stringBuilder_0.Append("<").Append(tagName);
        this.vmethod_35("name", this.Name);
        this.vmethod_35("fmla", this.Formula);
        base.stringBuilder_0.Append("/>");
        return base.stringBuilder_0.ToString();
    }
}
