/*
 * Turns shape properties, merge fields and symbols into the exporter's text markup. SerializeShape
 * reads its list of property codes by reflection from ShapeFieldTable and writes only codes the
 * shape carries that also have a name in rtfShapeAttr. It hands point lists to SerializePairs and
 * path segments to SerializeRecords. WriteMergeField and WriteSymbol build each piece in a local
 * TextBuffer and then append it to the section buffer in one call.
 */
using System;
using System.Drawing;
using System.Reflection;

using WelriTec.Core.DataStreamParser;
using WelriTec.Core.DataStreamParser.Escher;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocumentDescriber : ExporterBase, IDisposable
{
    private string SerializeShape(ShapeObject2 shape)
    {
        using (TextBuffer sb = new TextBuffer())
        {
            // Every static non-public field of ShapeFieldTable is taken as a property code, so
            // each one must hold a boxed int or the cast below throws. Output follows the order
            // GetFields returns, which .NET does not guarantee.
            Type type = typeof(ShapeFieldTable);
            FieldInfo[] fields = type.GetFields(BindingFlags.NonPublic | BindingFlags.Static);
            for (int i = 0; i < fields.Length; i++)
            {
                FieldInfo field = fields[i];
                int prmCode = (int)field.GetValue(field.FieldType);
                // Codes the shape lacks are skipped, so absent properties write nothing rather
                // than a default.
                if (!shape.GetShapeProperties().HasKey(prmCode))
                    continue;
                // A code with no rtfShapeAttr name is skipped here, so the default branch can rely
                // on the name lookup giving a key.
                if (Enum.GetName(typeof(rtfShapeAttr), prmCode) == null)
                    continue;

                switch (prmCode)
                {
                    case 824:
                        if (shape.Owner is GroupShape)
                            sb.AppendText(WrapBetween("", BuildToggleWord((bool)shape.GetProperty(824))));
                        else
                            sb.AppendText(WrapBetween("", BuildToggleWord((bool)shape.GetProperty(824))));
                        break;
                    case 825:
                        if (shape.Owner is GroupShape)
                            sb.AppendText(WrapBetween("", BuildToggleWord((bool)shape.GetProperty(825))));
                        else
                            sb.AppendText(WrapBetween("", BuildToggleWord((bool)shape.GetProperty(825))));
                        break;
                    case 325:
                        {
                            // Properties 325 and 899 must hold Coordinate arrays and 326 a
                            // PathSegment array, or these casts throw.
                            Coordinate[] points = (Coordinate[])shape.GetProperty(325);
                            sb.AppendText(WrapBetween("", SerializePairs(points)));
                        }
                        break;
                    case 326:
                        {
                            PathSegment[] segments = (PathSegment[])shape.GetProperty(326);
                            sb.AppendText(WrapBetween("", SerializeRecords(segments)));
                        }
                        break;
                    case 899:
                        {
                            Coordinate[] tabs = (Coordinate[])shape.GetProperty(899);
                            sb.AppendText(WrapBetween("", SerializePairs(tabs)));
                        }
                        break;
                    case 4125:
                        // Page-relative edges are written only when the anchor kind converts to 0;
                        // otherwise these four codes write nothing. Right and bottom are derived,
                        // e.g. left 100 and width 50 give 150.
                        if ((int)shape.GetAnchorKind() == 0)
                            sb.AppendText(WrapBetween("", shape.GetLeft().ToString()));
                        break;
                    case 4126:
                        if ((int)shape.GetAnchorKind() == 0)
                            sb.AppendText(WrapBetween("", shape.GetTop().ToString()));
                        break;
                    case 4127:
                        if ((int)shape.GetAnchorKind() == 0)
                            sb.AppendText(WrapBetween("", (shape.GetLeft() + shape.GetWidth()).ToString()));
                        break;
                    case 4128:
                        if ((int)shape.GetAnchorKind() == 0)
                            sb.AppendText(WrapBetween("", (shape.GetTop() + shape.GetHeight()).ToString()));
                        break;
                    case 4129:
                        // Group coordinates are written only for shapes owned by a GroupShape, so
                        // a top-level shape writes nothing for codes 4129–4132.
                        if (shape.Owner is GroupShape)
                            sb.AppendText(WrapBetween("", shape.GetGroupLeft().ToString()));
                        break;
                    case 4130:
                        if (shape.Owner is GroupShape)
                            sb.AppendText(WrapBetween("", shape.GetGroupTop().ToString()));
                        break;
                    case 4131:
                        if (shape.Owner is GroupShape)
                            sb.AppendText(WrapBetween("", (shape.GetGroupLeft() + shape.GetGroupWidth()).ToString()));
                        break;
                    case 4132:
                        if (shape.Owner is GroupShape)
                            sb.AppendText(WrapBetween("", (shape.GetGroupTop() + shape.GetGroupHeight()).ToString()));
                        break;
                    default:
                        {
                            string keystr = Enum.GetName(typeof(rtfShapeAttr), prmCode);
                            // The value's runtime type picks the formatter. Any type other than
                            // bool, Color, float or long falls through to an int cast, which
                            // throws for other types.
                            if (shape.GetShapeProperties().GetValue(prmCode) is bool)
                            {
                                sb.AppendText(WrapBetween(keystr, BuildToggleWord((bool)shape.GetShapeProperties().GetValue(prmCode))));
                            }
                            else if (shape.GetShapeProperties().GetValue(prmCode) is Color)
                            {
                                sb.AppendText(WrapBetween(keystr, ColorText((Color)shape.GetShapeProperties().GetValue(prmCode))));
                            }
                            else if (shape.GetShapeProperties().GetValue(prmCode) is float)
                            {
                                // Float values are multiplied by 12700 before writing, e.g. 1.5
                                // becomes 19050.
                                float space = (float)shape.GetShapeProperties().GetValue(prmCode) * 12700f;
                                sb.AppendText(WrapBetween(keystr, space.ToString()));
                            }
                            else if (shape.GetShapeProperties().GetValue(prmCode) is long)
                            {
                                long longValue = (long)shape.GetShapeProperties().GetValue(prmCode);
                                sb.AppendText(WrapBetween(keystr, longValue.ToString()));
                            }
                            else
                            {
                                int intValue = (int)shape.GetShapeProperties().GetValue(prmCode);
                                sb.AppendText(WrapBetween(keystr, intValue.ToString()));
                            }
                        }
                        break;
                }
            }
            return sb.ToString();
        }
    }

    private string SerializeRecords(PathSegment[] records)
    {
        using (TextBuffer sb = new TextBuffer())
        {
            // The first segment's type is read, so the array must not be empty.
            sb.AppendText(((int)records[0].GetSegmentType()).ToString() + "");
            sb.AppendText(records.Length.ToString() + "");
            for (int i = 0; i < records.Length; i++)
            {
                PathSegment record = records[i];
                sb.AppendText(PathCodec.EncodePathSegment(record).ToString());
                sb.AppendText("");
            }
            sb.RemoveRange(sb.CharCount() - 1, 1);
            return sb.ToString();
        }
    }

    private string SerializePairs(Coordinate[] pairs)
    {
        using (TextBuffer sb = new TextBuffer())
        {
            // Writes the count and then every pair as "|x|y|", then drops the final character. For
            // example, (1,2),(3,4) gives "|2||1|2||3|4", and an empty array gives "|0".
            sb.AppendText("|" + pairs.Length.ToString() + "|");
            for (int i = 0; i < pairs.Length; i++)
            {
                Coordinate pair = pairs[i];
                sb.AppendText("|");
                sb.AppendText(pair.GetX().ToString());
                sb.AppendText("|");
                sb.AppendText(pair.GetY().ToString());
                sb.AppendText("|");
            }
            sb.RemoveRange(sb.CharCount() - 1, 1);
            return sb.ToString();
        }
    }

    private void WriteMergeField(MergeField fld)
    {
        const string separator = "0x15";

        // A field already turned into text is written as a plain text range with no field markup,
        // and the method returns. This needs a non-null Text.
        if (fld.ConvertedToText && fld.Text != null)
        {
            this.GetSectionBuffer().AppendText(RenderTextRange(fld));
            return;
        }

        using (TextBuffer sb = new TextBuffer())
        {
            sb.AppendText(separator + this.controlPrefix + separator);
            // Locked fields get one extra control word after the opening group.
            if (fld.IsLocked)
            {
                sb.AppendText(this.controlPrefix + separator);
            }
            sb.AppendText(separator + this.controlPrefix + separator + this.controlPrefix + separator);
            sb.AppendText(this.BuildCharacterStyle(fld.CharacterFormat));
            sb.AppendText(separator);
            sb.AppendText(this.FieldTypeName(fld.Type));
            // A non-empty Value is written in preference to FieldName.
            if (!string.IsNullOrEmpty(fld.Value))
            {
                sb.AppendText(fld.Value);
            }
            else
            {
                sb.AppendText(fld.FieldName);
            }
            // Every separator token is stripped from the formatting string so it cannot end the
            // surrounding part early. FormattingString must not be null, or Replace throws.
            sb.AppendText(separator + this.controlPrefix + this.controlPrefix + separator + fld.FormattingString.Replace(separator, string.Empty));
            sb.AppendText(separator);
            sb.AppendText(separator + this.controlPrefix + separator);

            // Null parts join as empty strings under C# concatenation. The result text is encoded
            // and wrapped in the field's character format.
            string docString = fld.TextBefore + fld.Text + fld.TextAfter;
            sb.AppendText(this.BuildCharacterRun(fld.CharacterFormat, EncodeText(docString)));
            sb.AppendText(separator);
            sb.AppendText(separator);

            this.GetSectionBuffer().AppendText(sb.ToString());
        }
    }

    private void WriteSymbol(Symbol symbol)
    {
        const string separator = "0x15";

        using (TextBuffer sb = new TextBuffer())
        {
            sb.AppendText(separator);
            sb.AppendText(this.BuildCharacterStyle(symbol.CharacterFormat));
            // The character code is written as a decimal number and the font name in quotes. The
            // font is also passed to DefineEntry.
            sb.AppendText(separator + this.controlPrefix + separator + this.controlPrefix + separator + this.controlPrefix + separator);
            sb.AppendText(symbol.CharacterCode.ToString());
            sb.AppendText(separator + this.controlPrefix + this.controlPrefix + separator + "\"" + symbol.FontName + "\"" + separator);
            sb.AppendText(separator + controlPrefix + separator + this.DefineEntry(false, symbol.FontName));
            // The size part is written only when format property 3 is set. The font size is
            // doubled, e.g. 10.5 is written as 21.
            if (symbol.CharacterFormat.HasValue(3))
            {
                sb.AppendText(this.controlPrefix + separator);
                sb.AppendFloat(symbol.CharacterFormat.FontSize * 2f);
            }
            sb.AppendText(separator);
            sb.AppendText(separator);
            this.GetSectionBuffer().AppendText(sb.ToString());
        }
    }
}
