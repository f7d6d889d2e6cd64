using System;
using System.Collections;
using System.Drawing;
using System.IO;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

// A piece of the HTML reader HtmlDocumentImporter, whose other pieces stay out of the build (see WelriTec.csproj).
#if WELRITEC_HTMLDOCUMENTIMPORTER_PIECE
internal partial class HtmlDocumentImporter : ContentWriterBase, IDisposable
{
    internal enum ColorMode
    {
        Default,
        Custom,
        Inherited
    }

    internal enum AlignmentMode
    {
        Unset,
        Low,
        Medium,
        High,
        Full
    }

    internal partial class BorderSet
    {
        internal void ApplyRowBorders(RowFormat rowFormat)
        {
            if (DefaultWidth != -1f)
            {
                SetAllWidths(rowFormat.Borders, DefaultWidth);
                SetAllStyles(rowFormat.Borders, BorderStyle.Outset);
                if (DefaultColor == Color.Empty)
                {
                    SetAllColors(rowFormat.Borders, Color.Silver);
                }
            }
            else
            {
                rowFormat.Borders.Left.HasNoneStyle = true;
                rowFormat.Borders.Right.HasNoneStyle = true;
                rowFormat.Borders.Top.HasNoneStyle = true;
                rowFormat.Borders.Bottom.HasNoneStyle = true;
                rowFormat.Borders.Vertical.HasNoneStyle = true;
                rowFormat.Borders.Horizontal.HasNoneStyle = true;
            }

            if (DefaultStyle != BorderStyle.None)
            {
                SetAllStyles(rowFormat.Borders, DefaultStyle);
                SetAllColors(rowFormat.Borders, Color.Silver);
                if (DefaultWidth == -1f)
                {
                    SetAllWidths(rowFormat.Borders, 1f);
                }
            }

            if (DefaultColor != Color.Empty)
            {
                SetAllColors(rowFormat.Borders, DefaultColor);
            }

            ApplyBorder(rowFormat.Borders.Top, TopStyle, TopWidth, TopColor);
            ApplyBorder(rowFormat.Borders.Bottom, BottomStyle, BottomWidth, BottomColor);
            ApplyBorder(rowFormat.Borders.Left, LeftStyle, LeftWidth, LeftColor);
            ApplyBorder(rowFormat.Borders.Right, RightStyle, RightWidth, RightColor);
        }

        internal void ApplyCellBorders(CellFormat cellFormat)
        {
            bool inheritBase = true;
            if (DefaultWidth != -1f)
            {
                inheritBase = false;
                if (DefaultStyle != BorderStyle.None)
                {
                    SetAllWidths(cellFormat.Borders, DefaultWidth);
                    SetAllStyles(cellFormat.Borders, BorderStyle.Outset);
                }
            }

            if (DefaultStyle != BorderStyle.None)
            {
                inheritBase = false;
                SetAllStyles(cellFormat.Borders, DefaultStyle);
                SetAllColors(cellFormat.Borders, Color.Silver);
                if (DefaultWidth == -1f)
                {
                    SetAllWidths(cellFormat.Borders, 1f);
                }
            }

            if (DefaultColor != Color.Empty)
            {
                SetAllColors(cellFormat.Borders, DefaultColor);
            }

            ApplyBorder(cellFormat.Borders.Top, TopStyle, TopWidth, TopColor);
            ApplyBorder(cellFormat.Borders.Bottom, BottomStyle, BottomWidth, BottomColor);
            ApplyBorder(cellFormat.Borders.Left, LeftStyle, LeftWidth, LeftColor);
            ApplyBorder(cellFormat.Borders.Right, RightStyle, RightWidth, RightColor);

            if (!inheritBase || BaseSettings == null)
            {
                return;
            }

            if (TopStyle == BorderStyle.None)
            {
                Color topColor = ResolveColor(TopColor, BaseSettings.TopColor, BaseSettings.DefaultColor);
                float topWidth = ResolveWidth(TopWidth, BaseSettings.TopWidth, BaseSettings.DefaultWidth);
                BorderStyle topStyle = ResolveStyle(TopStyle, BaseSettings.TopStyle, BaseSettings.DefaultStyle);
                ApplyBorder(cellFormat.Borders.Top, topStyle, topWidth, topColor);
            }

            if (BottomStyle == BorderStyle.None)
            {
                Color bottomColor = ResolveColor(BottomColor, BaseSettings.BottomColor, BaseSettings.DefaultColor);
                float bottomWidth = ResolveWidth(BottomWidth, BaseSettings.BottomWidth, BaseSettings.DefaultWidth);
                BorderStyle bottomStyle = ResolveStyle(BottomStyle, BaseSettings.BottomStyle, BaseSettings.DefaultStyle);
                ApplyBorder(cellFormat.Borders.Bottom, bottomStyle, bottomWidth, bottomColor);
            }

            if (LeftStyle == BorderStyle.None)
            {
                Color leftColor = ResolveColor(LeftColor, BaseSettings.LeftColor, BaseSettings.DefaultColor);
                float leftWidth = ResolveWidth(LeftWidth, BaseSettings.LeftWidth, BaseSettings.DefaultWidth);
                BorderStyle leftStyle = ResolveStyle(LeftStyle, BaseSettings.LeftStyle, BaseSettings.DefaultStyle);
                ApplyBorder(cellFormat.Borders.Left, leftStyle, leftWidth, leftColor);
            }

            if (RightStyle == BorderStyle.None)
            {
                Color rightColor = ResolveColor(RightColor, BaseSettings.RightColor, BaseSettings.DefaultColor);
                float rightWidth = ResolveWidth(RightWidth, BaseSettings.RightWidth, BaseSettings.DefaultWidth);
                BorderStyle rightStyle = ResolveStyle(RightStyle, BaseSettings.RightStyle, BaseSettings.DefaultStyle);
                ApplyBorder(cellFormat.Borders.Right, rightStyle, rightWidth, rightColor);
            }
        }

        private Color ResolveColor(Color own, Color inherited, Color fallback)
        {
            if (own != Color.Empty)
            {
                return own;
            }
            if (inherited != Color.Empty)
            {
                return inherited;
            }
            return fallback;
        }

        private float ResolveWidth(float own, float inherited, float fallback)
        {
            if (own != -1f)
            {
                return own;
            }
            if (inherited != -1f)
            {
                return inherited;
            }
            return fallback;
        }

        private BorderStyle ResolveStyle(BorderStyle own, BorderStyle inherited, BorderStyle fallback)
        {
            if (own != BorderStyle.None)
            {
                return own;
            }
            if (inherited != BorderStyle.None)
            {
                return inherited;
            }
            return fallback;
        }

        private void ApplyBorder(Border border, BorderStyle style, float width, Color color)
        {
            if (width != -1f)
            {
                if (style != BorderStyle.None)
                {
                    border.LineWidth = width;
                }
                border.BorderType = style;
                if (color == Color.Empty)
                {
                    border.Color = Color.Silver;
                }
            }

            if (style != BorderStyle.None)
            {
                border.BorderType = style;
                border.Color = Color.Silver;
                if (width == -1f)
                {
                    border.LineWidth = 1f;
                }
            }

            if (color != Color.Empty)
            {
                border.Color = color;
            }
        }

        private void SetAllWidths(Borders borders, float width)
        {
            borders.LineWidth = width;
            borders.Horizontal.LineWidth = width;
            borders.Vertical.LineWidth = width;
        }

        private void SetAllColors(Borders borders, Color color)
        {
            borders.Color = color;
            borders.Horizontal.Color = color;
            borders.Vertical.Color = color;
        }

        private void SetAllStyles(Borders borders, BorderStyle style)
        {
            borders.BorderType = style;
            borders.Horizontal.BorderType = style;
            borders.Vertical.BorderType = style;
        }

        private BorderStyle ParseBorderStyle(string value)
        {
            switch (value.ToLower())
            {
                case "solid":
                    return BorderStyle.DashLargeGap;
                case "dotted":
                    return BorderStyle.Dot;
                case "double":
                    return BorderStyle.Double;
                case "3dEmboss":
                    return BorderStyle.Engrave3D;
                case "3dEngrave":
                    return BorderStyle.Inset;
                case "outset":
                    return BorderStyle.Outset;
                case "moireBlack":
                    return BorderStyle.Emboss3D;
                case "inset":
                    return BorderStyle.Single;
                case "moireWhite":
                case "shadowed":
                    return BorderStyle.None;
            }

            return BorderStyle.None;
        }
    }
}
#endif

internal class ItemGroup
{
    internal string Label;

    internal ArrayList Items = new ArrayList();
}

internal class TabSerializer
{
    internal static TabCollection ReadTabs(BinaryReader reader, TabCollection tabs, bool hasTolerances)
    {
        if (tabs.Count != 0)
        {
            tabs.Clear();
        }
        int deleteCount = reader.ReadByte();
        int[] deletePositions = new int[deleteCount];
        for (int i = 0; i < deleteCount; i++)
        {
            deletePositions[i] = reader.ReadInt16();
        }
        if (hasTolerances)
        {
            for (int i = 0; i < deleteCount; i++)
            {
                reader.ReadInt16();
            }
        }
        for (int i = 0; i < deleteCount; i++)
        {
            Tab deletedTab = new Tab((IDocument)tabs.Document, (float)deletePositions[i] / 20f, TabJustification.Clear, TabLeader.NoLeader);
            deletedTab.DeletePosition = deletePositions[i];
            deletedTab.Position = 0f;
            tabs.cls(deletedTab);
        }
        int addCount = reader.ReadByte();
        int[] positions = new int[addCount];
        for (int j = 0; j < addCount; j++)
        {
            positions[j] = reader.ReadInt16();
        }
        byte[] descriptors = new byte[addCount];
        Stream baseStream = reader.BaseStream;
        int remaining = (int)(baseStream.Length - baseStream.Position);
        baseStream.Read(descriptors, 0, Math.Min(addCount, remaining));
        for (int k = 0; k < addCount; k++)
        {
            if (k > 0 && positions[k] <= positions[k - 1])
            {
                break;
            }
            Tab tab = tabs.AddTab((float)positions[k] / 20f, (TabJustification)(descriptors[k] & 7), (TabLeader)((descriptors[k] & 0x38) >> 3));
            if (tab.Justification == (TabJustification)5)
            {
                tab.Justification = TabJustification.Left;
            }
            tab.Undocumented40 = (descriptors[k] & 0x40) != 0;
        }
        return tabs;
    }

    internal static void WriteTabs(TabCollection tabs, ShapeWriter3 writer)
    {
        if (tabs.Count == 0)
        {
            return;
        }
        int deleteCount = 0;
        int addCount = 0;
        for (int i = 0; i < tabs.Count; i++)
        {
            if (tabs[i].IsClear || (tabs[i].Position == 0f && tabs[i].DeletePosition != 0f))
            {
                deleteCount++;
            }
            else
            {
                addCount++;
            }
        }
        bool withTolerances = false;
        writer.WriteFlagKind(withTolerances ? SprmCode.PChgTabs : SprmCode.PChgTabsPapx);
        int length = 1 + deleteCount * 2 + (withTolerances ? (deleteCount * 2) : 0) + 1 + addCount * 2 + addCount;
        writer.Write((byte)length);
        writer.Write((byte)deleteCount);
        for (int i = 0; i < tabs.Count; i++)
        {
            if (tabs[i].IsClear || (tabs[i].Position == 0f && tabs[i].DeletePosition != 0f))
            {
                writer.Write((short)tabs[i].DeletePosition);
            }
        }
        writer.Write((byte)addCount);
        for (int j = 0; j < tabs.Count; j++)
        {
            if (!tabs[j].IsClear && (tabs[j].Position != 0f || tabs[j].DeletePosition == 0f))
            {
                writer.Write((short)FloatComparer.cnw(tabs[j].Position * 20f, 0));
            }
        }
        for (int k = 0; k < tabs.Count; k++)
        {
            Tab tab = tabs[k];
            if (!tab.IsClear && (tabs[k].Position != 0f || tabs[k].DeletePosition == 0f))
            {
                int descriptor = 0;
                descriptor |= (int)tab.Justification;
                descriptor |= (int)tab.TabLeader << 3;
                descriptor |= (tab.Undocumented40 ? 64 : 0);
                writer.Write((byte)descriptor);
            }
        }
    }
}
