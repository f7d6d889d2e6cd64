/*
 * Holds a shape's style references: line, fill, effect and font. LoadFromXml builds them from the
 * lnRef, fillRef, effectRef and fontRef children, and GetRelationshipTarget writes them back in
 * that order inside tagName. GetBytes and ReadFrom carry them as child tags 0 to 3 with no marker
 * bytes of their own, so the tag numbers in both methods must stay in step.
 */
using System.Xml;
internal class ShapeStyle : DrawingElement
{
    internal StyleReference LineReference;

    internal StyleReference FillReference;

    internal StyleReference EffectReference;

    internal FontStyleReference FontReference;

    internal ElementKind GetElementKind()
        {
            return ElementKind.ShapeStyle;
        }

    internal ShapeStyle()
        {
            // Only the parameterless constructor sets string_1 to "a".
            string_1 = "a";
        }

    internal ShapeStyle(string tagName) : 
        base(tagName)
        {
        }

    internal override string GetRelationshipTarget(string tagName)
        {
            stringBuilder_0.Append("<").Append(tagName).Append(">");
            vmethod_39(LineReference, null);
            vmethod_39(FillReference, null);
            vmethod_39(EffectReference, null);
            vmethod_39(FontReference, null);
            stringBuilder_0.Append("</").Append(tagName).Append(">");
            return stringBuilder_0.ToString();
        }

    internal override void LoadFromXml(XmlNode node)
        {
            base.LoadFromXml(node);
            foreach (XmlNode item in node.ChildNodes)
            {
                string localName = item.LocalName;
                // Unknown children are ignored, and a repeated reference replaces the earlier one.
                if (!(localName == "lnRef"))
                {
                    if (!(localName == "fillRef"))
                    {
                        if (!(localName == "effectRef"))
                        {
                            if (localName == "fontRef")
                            {
                                FontReference = new FontStyleReference();
                                FontReference.vmethod_7(item);
                            }
                        }
                        else
                        {
                            EffectReference = new StyleReference();
                            EffectReference.vmethod_7(item);
                        }
                    }
                    else
                    {
                        FillReference = new StyleReference();
                        FillReference.vmethod_7(item);
                    }
                }
                else
                {
                    LineReference = new StyleReference();
                    LineReference.vmethod_7(item);
                }
            }
        }

    internal override byte[] GetBytes()
        {
            // Tags 0 to 3 must match the cases in ReadFrom; a null reference is passed to method_8
            // like any other.
            method_8(0, LineReference);
            method_8(1, FillReference);
            method_8(2, EffectReference);
            method_8(3, FontReference);
            return class121_0.method_121();
        }

    internal override void ReadFrom(BinaryStream stream)
        {
            long num;
            // Record bound: the method_116 value plus the method_99 value plus 4. No byte is
            // skipped before the loop, matching GetBytes, which writes no marker.
            num = stream.method_116() + stream.method_99() + 4;
            while (stream.method_116() < num)
            {
                byte b = stream.method_93();
                switch (b)
                {
                    case 0:
                        LineReference = new StyleReference();
                        // Each reference is built with the parameterless constructor, and method_3
                        // is given its qualified tag name before vmethod_10 reads its data; a tag
                        // other than 0 to 3 consumes only that byte.
                        LineReference.method_3("a:lnRef");
                        LineReference.vmethod_10(stream);
                        break;
                    case 1:
                        FillReference = new StyleReference();
                        FillReference.method_3("a:fillRef");
                        FillReference.vmethod_10(stream);
                        break;
                    case 2:
                        EffectReference = new StyleReference();
                        EffectReference.method_3("a:effectRef");
                        EffectReference.vmethod_10(stream);
                        break;
                    case 3:
                        FontReference = new FontStyleReference();
                        FontReference.method_3("a:fontRef");
                        FontReference.vmethod_10(stream);
                        break;
                }
            }
            stream.method_90(num);
        }
}
