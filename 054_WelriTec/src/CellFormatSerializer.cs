using System;
using System.IO;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Documents.Converters.BinaryDoc;
using WelriTec.Documents.Converters.BinaryDoc.Tables;

internal class CellFormatSerializer
{
    internal const int TwipsPerPoint = 20;

    internal static void ReadCellFormat(BinaryReader reader, CellFormat format)
    {
        int attr = reader.ReadInt16();
        bool fFirstMerged = ((attr & 0x1) != 0);
        bool fMerged = ((attr & 0x2) != 0);

        CellMerge hmerge = CellMerge.None;
        if (fFirstMerged)
        {
            hmerge = CellMerge.Start;
        }
        else if (fMerged)
        {
            hmerge = CellMerge.Continue;
        }
        format.SetAttr(3040, hmerge);
        int textDirection = ((attr >> 0x2) & 0x0007);
        format.SetAttr(3050, ScreenSizeConverter.ToTextDirection(textDirection));

        bool fVertMerge = ((attr & 0x20) != 0);
        bool fVertRestart = ((attr & 0x40) != 0);
        CellMerge vmerge = CellMerge.None;
        if (fVertRestart)
        {
            vmerge = CellMerge.Start;
        }
        else if (fVertMerge)
        {
            vmerge = CellMerge.Continue;
        }
        format.SetAttr(3030, vmerge);
        format.SetAttr(3060, (VerticalAlignment)((attr >> 7) & 0x3));

        FtsWidth preferredWidthUnit = (FtsWidth)((attr >> 9) & 0x7);
        int width = reader.ReadInt16();

        if (preferredWidthUnit == FtsWidth.Auto)
        {
            format.SetAttr(3014, preferredWidthUnit);
            format.SetAttr(3012, 0f);
        }
        else if (preferredWidthUnit == FtsWidth.Point)
        {
            format.SetAttr(3014, preferredWidthUnit);
            format.SetAttr(3012, width / 20f);
        }
        else if (preferredWidthUnit == FtsWidth.Percentage)
        {
            format.SetAttr(3014, preferredWidthUnit);
            format.SetAttr(3012, width / 50f);
        }

        format.SetAttr(3190, (attr & 0x1000) != 0);
        format.SetAttr(3180, (attr & 0x2000) == 0);

        ApplyCellBorderSprm(reader, format, 3110);
        ApplyCellBorderSprm(reader, format, 3120);
        ApplyCellBorderSprm(reader, format, 3130);
        ApplyCellBorderSprm(reader, format, 3140);
    }

    internal static void WriteCellFormat(CellFormat format, BinaryWriter writer)
    {
        int attr = 0;

        attr |= format.HorizontalMerge == CellMerge.Start ? 1 : 0;
        attr |= format.HorizontalMerge == CellMerge.Continue ? 0x2 : 0;
        attr |= ScreenSizeConverter.DirectionToByte(format.TextDirection) << 2;
        attr |= format.VerticalMerge != CellMerge.None ? 0x20 : 0;
        attr |= format.VerticalMerge == CellMerge.Start ? 0x40 : 0;
        attr |= (int)format.VerticalAlignment << 7;
        attr |= (int)format.WidthUnit << 9;
        attr |= format.FitText ? 0x1000 : 0;
        attr |= format.TextWrap ? 0 : 0x2000;

        writer.Write((Int16)attr);
        writer.Write((Int16)(format.CellWidth * 20));
        WriteCellBorderSprm(format, 3110, writer);
        WriteCellBorderSprm(format, 3120, writer);
        WriteCellBorderSprm(format, 3130, writer);
        WriteCellBorderSprm(format, 3140, writer);
    }

    private static void ApplyCellBorderSprm(BinaryReader reader, CellFormat format, int key)
    {
        Border border = format.GetDefComposite(key) as Border;
        BorderSerializer.Read(reader, border);
    }

    private static void WriteCellBorderSprm(CellFormat format, int key, BinaryWriter writer)
    {
        Border border = (Border)format.GetAttr(key);
        if (border == null)
        {
            writer.Write((uint)0);
            return;
        }
        if (border.IsDefault)
        {
            writer.Write((uint)0);
            return;
        }
        if (border.BorderType == BorderStyle.Cleared)
        {
            writer.Write((uint)0xffffffff);
        }
        else
        {
            BorderSerializer.Write(border, writer, false);
        }
    }


    #region Cell Format
    internal static void WriteCellAlignSprm(SprmWriter sprms, SprmCode code, CellAlign cellAlignment, object value)
    {
        WriteCellAlignSprmRange(sprms, code, 0, 1, cellAlignment, value);
    }

    internal static void WriteCellAlignSprmRange(SprmWriter sprms, SprmCode code, int val, int count, CellAlign cellAlignment, object value)
    {
        if (value != null)
        {
            float single = float.Parse(value.ToString());
            if (single >= 0f)
            {
                sprms.WriteCode(code);
                sprms.Write((byte)6);
                sprms.Write((byte)val);
                sprms.Write((byte)count);
                sprms.Write((byte)cellAlignment);
                sprms.Write((byte)3);
                int width = (int)Math.Round((double)(float.Parse(value.ToString()) * 20f));
                sprms.Write((short)width);
            }
        }
    }

    #endregion
}
