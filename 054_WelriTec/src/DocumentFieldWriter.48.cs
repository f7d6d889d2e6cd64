/*
 * Writes format objects as nested elements with attributes through the shared writer, looking up
 * each element's namespace in namespaceMap. Each method opens one element, adds child elements or
 * attributes only for properties the format reports through HasValue or HasKey, and then closes
 * that element. Every StartElementInNamespace is therefore paired with an EndElement, and the
 * order of the calls sets the order of the children in the output. WriteCharacterFormat and
 * WriteCellFormat are the outer methods: they call WriteBorders, WritePaddings, WriteFontFormat,
 * WriteRowFormat and WriteBorderFormat inside their own element. WriteLatentStyles copies
 * latent-style data from whichever of two document sources is present.
 */
using System;
using System.IO;
using WelriTec;

internal partial class DocumentFieldWriter : IDisposable
{
    /// <summary>
    /// Children are written in a fixed order: borders, font attributes, a flag element, paddings,
    /// and then the row element. The EndElement at the bottom closes the outer element only after
    /// WriteRowFormat has closed its own, so every nested call must stay balanced.
    /// </summary>
    private void WriteCharacterFormat(CharacterFormat2 format)
    {
        writer.StartElementInNamespace("paraStyleId", namespaceMap["paraStyleId"]);
        // Both tests must pass, so a non-default border without key 1 writes nothing, and neither
        // does key 1 with a default border.
        if (!format.acwo().IsDefault && format.HasValue(1))
        {
            writer.StartElementInNamespace("paraStyleId", namespaceMap["paraStyleId"]);
            WriteBorders(format.acwo(), 8);
            writer.EndElement();
        }
        WriteFontFormat(format);
        // The empty child appears only when acwr() is false, so its presence stands for the false
        // case.
        if (!format.acwr())
        {
            writer.StartElementInNamespace("paraStyleId", namespaceMap["paraStyleId"]);
            writer.EndElement();
        }
        if (!format.acwm().IsDefault && format.HasValue(2))
        {
            writer.StartElementInNamespace("paraStyleId", namespaceMap["paraStyleId"]);
            WritePaddings(format.acwm());
            writer.EndElement();
        }
        WriteRowFormat(format.acwq());
        writer.EndElement();
    }

    /// <summary>
    /// The outer element is always written, so when no condition below holds the output is an empty
    /// element.
    /// </summary>
    private void WriteRowFormat(BorderFormat rowFormat)
    {
        writer.StartElementInNamespace("rowStyleId", namespaceMap["rowStyleId"]);
        if (rowFormat.ezw())
        {
            writer.StartElementInNamespace("rowStyleId", namespaceMap["rowStyleId"]);
            writer.EndElement();
        }
        if (rowFormat.ezy())
        {
            writer.StartElementInNamespace("rowStyleId", namespaceMap["rowStyleId"]);
            writer.EndElement();
        }
        // Unlike the two checks above, this one is negated: the element is written when ezx()
        // returns false.
        if (!rowFormat.ezx())
        {
            writer.StartElementInNamespace("rowStyleId", namespaceMap["rowStyleId"]);
            writer.EndElement();
        }
        if (rowFormat.HasValue(4290))
        {
            writer.StartElementInNamespace("rowStyleId", namespaceMap["rowStyleId"]);
            // The value is multiplied by 20 before formatting, so 1.5 from faa() reaches
            // FormatRoundedNumber as 30.
            writer.WriteEncodedAttribute("rowStyleId", namespaceMap["rowStyleId"], FormatRoundedNumber(rowFormat.faa() * 20f));
            writer.WriteEncodedAttribute("rowStyleId", namespaceMap["rowStyleId"], "");
            writer.EndElement();
        }
        if (rowFormat.HasValue(4010))
        {
            writer.StartElementInNamespace("rowStyleId", namespaceMap["rowStyleId"]);
            // Center and Right have their own cases, and every other RowAlignment value falls to
            // the default branch.
            switch (rowFormat.fab())
            {
                case WelriTec.Documents.RowAlignment.Center:
                {
                    writer.WriteFullAttribute("", "", namespaceMap["rowStyleId"], "");
                    break;
                }
                case WelriTec.Documents.RowAlignment.Right:
                {
                    writer.WriteFullAttribute("", "", namespaceMap["rowStyleId"], "");
                    break;
                }
                default:
                {
                    writer.WriteFullAttribute("", "", namespaceMap["rowStyleId"], "");
                    break;
                }
            }
            writer.EndElement();
        }
        writer.EndElement();
    }

    private void WriteCellFormat(BorderFormat3 cellFormat)
    {
        writer.StartElementInNamespace("cellStyleId", namespaceMap["cellStyleId"]);
        // These two values are written only for a TableStyleDefinition owner, so values set under
        // 4500 or 4510 on any other owner are dropped.
        if (cellFormat.OwnerBase is TableStyleDefinition)
        {
            if (cellFormat.HasValue(4500))
            {
                writer.StartElementInNamespace("cellStyleId", namespaceMap["cellStyleId"]);
                writer.WriteFullAttribute("", "", namespaceMap["cellStyleId"], cellFormat.vpc().ToString());
                writer.EndElement();
            }
            if (cellFormat.HasValue(4510))
            {
                writer.StartElementInNamespace("cellStyleId", namespaceMap["cellStyleId"]);
                writer.WriteFullAttribute("", "", namespaceMap["cellStyleId"], cellFormat.vpb().ToString());
                writer.EndElement();
            }
        }
        if (cellFormat.HasValue(4010))
        {
            writer.StartElementInNamespace("cellStyleId", namespaceMap["cellStyleId"]);
            switch (cellFormat.vpa())
            {
                case WelriTec.Documents.RowAlignment.Center:
                {
                    writer.WriteFullAttribute("", "", namespaceMap["cellStyleId"], "");
                    break;
                }
                case WelriTec.Documents.RowAlignment.Right:
                {
                    writer.WriteFullAttribute("", "", namespaceMap["cellStyleId"], "");
                    break;
                }
                default:
                {
                    writer.WriteFullAttribute("", "", namespaceMap["cellStyleId"], "");
                    break;
                }
            }
            writer.EndElement();
        }
        if (cellFormat.HasValue(4290))
        {
            writer.StartElementInNamespace("cellStyleId", namespaceMap["cellStyleId"]);
            // The same scaling by 20 applies here, so 0.25 from voz() becomes 5.
            writer.WriteEncodedAttribute("cellStyleId", namespaceMap["cellStyleId"], FormatRoundedNumber(cellFormat.voz() * 20f));
            writer.WriteEncodedAttribute("cellStyleId", namespaceMap["cellStyleId"], "");
            writer.EndElement();
        }
        if (cellFormat.HasValue(4340))
        {
            writer.StartElementInNamespace("cellStyleId", namespaceMap["cellStyleId"]);
            writer.WriteEncodedAttribute("cellStyleId", namespaceMap["cellStyleId"], FormatRoundedNumber(cellFormat.vou() * 20f));
            writer.WriteEncodedAttribute("cellStyleId", namespaceMap["cellStyleId"], "");
            writer.EndElement();
        }
        // The cell uses key 1 for borders and key 3 for paddings, while WriteCharacterFormat
        // checks key 2 for its paddings.
        if (!cellFormat.vox().IsDefault && cellFormat.HasValue(1))
        {
            writer.StartElementInNamespace("cellStyleId", namespaceMap["cellStyleId"]);
            WriteBorders(cellFormat.vox(), 8);
            writer.EndElement();
        }
        if (!cellFormat.voy().IsDefault && cellFormat.HasValue(3))
        {
            writer.StartElementInNamespace("cellStyleId", namespaceMap["cellStyleId"]);
            WritePaddings(cellFormat.voy());
            writer.EndElement();
        }
        // Runs inside the cell element, so whatever it writes becomes the last child; it may write
        // nothing at all.
        WriteBorderFormat(cellFormat);
        writer.EndElement();
    }

    private void WriteFontFormat(CharacterFormat2 format)
    {
        // Returning before any element is opened leaves no empty element behind when keys 3, 4 and
        // 5 all lack values.
        if (!format.HasValue(3) && !format.HasValue(4) && !format.HasValue(5))
        {
            return;
        }
        writer.StartElementInNamespace("paraStyleId", namespaceMap["paraStyleId"]);
        // Once the element is open, the texture attribute is always written, even if only a color
        // key caused the method to continue.
        string texture = GetTextureName(format.acwp());
        writer.WriteFullAttribute("", "", namespaceMap["paraStyleId"], texture);
        // An Empty color writes an empty-valued attribute only when HasKey(4) is true; without the
        // key the attribute is left out, and any other color is written as hex by ColorToHex.
        if (format.acwn() == System.Drawing.Color.Empty)
        {
            if (format.HasKey(4))
            {
                writer.WriteEncodedAttribute("paraStyleId", namespaceMap["paraStyleId"], "");
            }
        }
        else
        {
            writer.WriteEncodedAttribute("paraStyleId", namespaceMap["paraStyleId"], ColorToHex(format.acwn()));
        }
        if (format.acwl() == System.Drawing.Color.Empty)
        {
            if (format.HasKey(3))
            {
                writer.WriteEncodedAttribute("paraStyleId", namespaceMap["paraStyleId"], "");
            }
        }
        else
        {
            writer.WriteEncodedAttribute("paraStyleId", namespaceMap["paraStyleId"], ColorToHex(format.acwl()));
        }
        writer.EndElement();
    }

    private void WriteBorderFormat(BorderFormat3 format)
    {
        // This follows the same pattern as WriteFontFormat, with vot() tied to key 111 and vos()
        // to key 108.
        if (!format.HasValue(108) && !format.HasValue(111) && !format.HasValue(110))
        {
            return;
        }
        writer.StartElementInNamespace("rowStyleId", namespaceMap["rowStyleId"]);
        string texture = GetTextureName(format.vov());
        writer.WriteFullAttribute("", "", namespaceMap["rowStyleId"], texture);
        if (format.vot() == System.Drawing.Color.Empty)
        {
            if (format.HasKey(111))
            {
                writer.WriteEncodedAttribute("rowStyleId", namespaceMap["rowStyleId"], "");
            }
        }
        else
        {
            writer.WriteEncodedAttribute("rowStyleId", namespaceMap["rowStyleId"], ColorToHex(format.vot()));
        }
        if (format.vos() == System.Drawing.Color.Empty)
        {
            if (format.HasKey(108))
            {
                writer.WriteEncodedAttribute("rowStyleId", namespaceMap["rowStyleId"], "");
            }
        }
        else
        {
            writer.WriteEncodedAttribute("rowStyleId", namespaceMap["rowStyleId"], ColorToHex(format.vos()));
        }
        writer.EndElement();
    }

    private void WriteLatentStyles()
    {
        // LatentStyles takes precedence, LatentStyles2010 is used only when it is null, and
        // nothing is written when both are null. The cast throws InvalidCastException if
        // LatentStyles2010 is not a Stream.
        if (document.LatentStyles != null)
        {
            document.LatentStyles.WriteTo(writer.Writer);
        }
        else if (document.LatentStyles2010 != null)
        {
            WriteStreamPart((Stream)document.LatentStyles2010);
        }
    }
}
