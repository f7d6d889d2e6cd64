using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.IO;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Win32;

using LanvoDex.FormFields;
using LanvoDex.Annotations;
using LanvoDex.Graphics;
using LanvoDex.Actions;

/// <summary>
/// GDI+ drawing backend helper for LanvoDex.
/// </summary>
internal partial class PdfGraphicsAdapter : IDisposable
{
    #region for convert
    /// <summary>
    /// Class constructor.
    /// </summary>
    static PdfGraphicsAdapter()
    {
        sharedImage = new Bitmap(1, 1);
    }

    /// <summary>
    /// Determines whether all points lie on one line.
    /// </summary>
    /// <param name="points"></param>
    /// <returns></returns>
    private bool PolygonHasEdgeCrossing(PointF[] points)
    {
        int pCount = points.Length;
        float firstX = points[0].X;
        bool include = false;
        for (int j = 1; j < pCount; j++)
        {
            include = false;
            if (firstX != points[j].X)
            {
                break;
            }
            include = true;
        }
        if (!include)
        {
            float firstY = points[0].Y;
            for (int k = 1; k < pCount; k++)
            {
                include = false;
                if (firstY != points[k].Y)
                {
                    break;
                }
                include = true;
            }
        }
        if (include)
        {
            return include;
        }
        float deltaX = points[1].X - points[0].X;
        float deltaY = points[1].Y - points[0].Y;
        float slope = deltaY / deltaX;
        for (int index = 2; index < pCount; index++)
        {
            deltaX = points[index].X - points[index - 1].X;
            deltaY = points[index].Y - points[index - 1].Y;
            float nextSlope = deltaY / deltaX;
            include = false;
            if (Math.Abs(slope - nextSlope) > float.Epsilon)
            {
                return include;
            }
            include = true;
        }
        return include;
    }

    /// <summary>
    /// Converts GDI+ line cap into LanvoDex.Graphics line cap.
    /// </summary>
    /// <param name="cap">GDI+ line cap to convert.</param>
    /// <returns>Converted PDF line cap.</returns>
    internal static PdfLineCap ToPdfLineCap(LineCap cap)
    {
        PdfLineCap cap2 = PdfLineCap.Flat;
        switch (cap)
        {
            case LineCap.Flat:
                return cap2;

            case LineCap.Square:
                cap2 = PdfLineCap.Square;
                return cap2;

            case LineCap.Round:
                cap2 = PdfLineCap.Round;
                return cap2;
        }
        return PdfLineCap.Flat;
    }

    /// <summary>
    /// Converts GDI+ line join into LanvoDex.Graphics line join.
    /// </summary>
    /// <param name="join">GDI+ line join to convert.</param>
    /// <returns>Converted PDF line join.</returns>
    internal static PdfLineJoin ToPdfLineJoin(LineJoin join)
    {
        PdfLineJoin join2 = PdfLineJoin.Miter;
        switch (join)
        {
            case LineJoin.Miter:
            case LineJoin.MiterClipped:
                return join2;
            case LineJoin.Bevel:
                join2 = PdfLineJoin.Bevel;
                return join2;

            case LineJoin.Round:
                join2 = PdfLineJoin.Round;
                return join2;
        }
        return join2;
    }

    /// <summary>
    /// Converts GDI+ dash style into LanvoDex.Graphics line dash style.
    /// </summary>
    /// <param name="style">GDI+ dash style to convert.</param>
    /// <returns>Converted PDF dash style.</returns>
    internal static PdfDashStyle ToPdfDashStyle(DashStyle style)
    {
        PdfDashStyle style2 = PdfDashStyle.Solid;
        switch (style)
        {
            case System.Drawing.Drawing2D.DashStyle.Solid:
                style2 = PdfDashStyle.Solid;
                break;

            case System.Drawing.Drawing2D.DashStyle.Dash:
                style2 = PdfDashStyle.Dash;
                break;

            case System.Drawing.Drawing2D.DashStyle.Dot:
                style2 = PdfDashStyle.Dot;
                break;

            case System.Drawing.Drawing2D.DashStyle.DashDot:
                style2 = PdfDashStyle.DashDot;
                break;

            case System.Drawing.Drawing2D.DashStyle.DashDotDot:
                style2 = PdfDashStyle.DashDotDot;
                break;

            case System.Drawing.Drawing2D.DashStyle.Custom:
                style2 = PdfDashStyle.Custom;
                break;
        }
        return style2;
    }

    /// <summary>
    /// Helper mathod for creating transformation matrix for PDF content stream
    /// and dictionary from GDI+ matrix.
    /// </summary>
    /// <param name="matrix">GDI+ matrix, which needs to be converted into PDF matrix.</param>
    /// <returns>Converted PDF matrix.</returns>
    private static Transform2 BuildFlippedTransform(Matrix matrix)
    {
        Transform2 item = new Transform2();
        Transform2 matrix3 = new Transform2();
        matrix3.Matrix = matrix;
        item.Scale(1f, -1f);
        item.Multiply(matrix3);
        item.Scale(1f, -1f);
        return item;
    }

    /// <summary>
    /// Helper mathod for creating transformation matrix for PDF content stream
    /// and dictionary from GDI+ matrix.
    /// </summary>
    /// <param name="matrix">GDI+ matrix, which needs to be converted into PDF matrix.</param>
    /// <param name="dpiRatio">Scale ratio applied before the matrix.</param>
    /// <returns>Converted PDF matrix.</returns>
    private static Transform2 BuildScaledTransform(Matrix matrix, float dpiRatio)
    {
        Transform2 item = new Transform2();
        Transform2 matrix3 = new Transform2();
        matrix3.Matrix = matrix;
        item.Scale(dpiRatio, -dpiRatio);
        item.Multiply(matrix3);
        item.Scale(1f, -1f);
        return item;
    }

    /// <summary>
    /// Helper method for drawing a centered cross.
    /// </summary>
    private static void DrawCenterCross(PdfCanvas page, PdfPen pen, SizeF size)
    {
        float x = size.Width / 2f;
        float y = size.Height / 2f;
        page.DrawLine(pen, x, 0f, x, size.Height);
        page.DrawLine(pen, 0f, y, size.Width, y);
    }

    /// <summary>
    /// Helper method for drawing backward diagonal.
    /// </summary>
    private static void DrawDiagonalMarks(PdfCanvas page, PdfPen pen, SizeF size)
    {
        page.DrawLine(pen, size.Width, 0f, 0f, size.Height);
        page.DrawLine(pen, -1f, 1f, 1f, -1f);
        page.DrawLine(pen, size.Width - 1f, size.Height + 1f, size.Width + 1f, size.Height - 1f);
    }

    /// <summary>
    /// Helper method for drawing forward diagonal.
    /// </summary>
    private static void DrawBackslashMarks(PdfCanvas page, PdfPen pen, SizeF size)
    {
        page.DrawLine(pen, 0f, 0f, size.Width, size.Height);
        page.DrawLine(pen, -1f, -1f, 1f, 1f);
        page.DrawLine(pen, size.Width - 1f, size.Height - 1f, size.Width + 1f, size.Height + 1f);
    }

    private static void DrawHorizontalRules(PdfCanvas page, PdfPen pen, SizeF size)
    {
        float num = 0f;
        float y = size.Height / 2f;
        float num3 = size.Height;
        page.DrawLine(pen, num, 0f, size.Width, num);
        page.DrawLine(pen, num, y, size.Width, y);
        page.DrawLine(pen, num, num3, size.Width, num3);
    }

    private static void DrawVerticalRules(PdfCanvas page, PdfPen pen, SizeF size)
    {
        float num = 0f;
        float x = size.Height / 2f;
        float num3 = size.Height;
        page.DrawLine(pen, num, 0f, num, size.Height);
        page.DrawLine(pen, x, 0f, x, size.Height);
        page.DrawLine(pen, num3, 0f, num3, size.Height);
    }

    /// <summary>
    /// Helps to draw the wide forward diagonal hatch.
    /// </summary>
    /// <param name="page">PDF page.</param>
    /// <param name="pen">PDF pen.</param>
    /// <param name="size">Size of the hatch.</param>
    private static void DrawDiagonalGrid(PdfCanvas page, PdfPen pen, SizeF size)
    {
        float y = size.Height / 2f;
        float x = size.Width / 2f;
        page.DrawLine(pen, 0f, 0f, size.Width, size.Height);
        page.DrawLine(pen, 0f, y, x, size.Height);
        page.DrawLine(pen, x, 0f, size.Width, y);
        page.DrawLine(pen, -1f, -1f, 1f, 1f);
        page.DrawLine(pen, size.Width - 1f, size.Height - 1f, size.Width + 1f, size.Height + 1f);
    }

    /// <summary>
    /// Helps to draw the fixed stroke pattern of the hatch.
    /// </summary>
    /// <param name="page">PDF page.</param>
    /// <param name="pen">PDF pen.</param>
    /// <param name="size">Size of the hatch.</param>
    private void DrawIconStrokes(PdfCanvas page, PdfPen pen, SizeF size)
    {
        page.TranslateTransform(-0.5f, -0.5f);
        page.DrawLine(pen, new PointF(0f, 0f), new PointF(0.5f, 0.5f));
        page.DrawLine(pen, new PointF(0f, 1f), new PointF(1f, 0f));
        page.DrawLine(pen, new PointF(0f, 5f), new PointF(5f, 0f));
        page.DrawLine(pen, new PointF(0f, 4f), new PointF(5f, 9f));
        page.DrawLine(pen, new PointF(2.5f, 2.5f), new PointF(9f, 9f));
        page.DrawLine(pen, new PointF(4f, 0f), new PointF(6.5f, 2.5f));
        page.DrawLine(pen, new PointF((float)(6.5f - Math.Sqrt(0.125)), (float)(2.5f + Math.Sqrt(0.125))), new PointF(9f, 0f));
        page.DrawLine(pen, new PointF(6.5f, 6.5f), new PointF(9f, 4f));
        page.DrawLine(pen, new PointF(2.5f, 6.5f), new PointF(0.5f, 8.5f));
    }

    private static void DrawDiamondMarks(PdfCanvas page, PdfPen pen, SizeF size)
    {
        float num = size.Height / 2f;
        float num2 = size.Width / 2f;
        page.DrawLine(pen, size.Width, 0f, 0f, size.Height);
        page.DrawLine(pen, 0f, num, num2, 0f);
        page.DrawLine(pen, num2, size.Height, size.Width, num);
        page.DrawLine(pen, -1f, 1f, 1f, -1f);
        page.DrawLine(pen, size.Width - 1f, size.Height + 1f, size.Width + 1f, size.Height - 1f);
    }

    /// <summary>
    /// Helps to draw the diagonal from the center to the corner.
    /// </summary>
    /// <param name="page">PDF page.</param>
    /// <param name="pen">PDF pen.</param>
    /// <param name="size">Size of the hatch.</param>
    private static void DrawCenterDiagonal(PdfCanvas page, PdfPen pen, SizeF size)
    {
        float x = size.Width / 2f;
        float y = size.Height / 2f;
        page.DrawLine(pen, x, y, size.Width, size.Height);
    }

    /// <summary>
    /// Helps to draw the brick pattern.
    /// </summary>
    /// <param name="page">PDF page.</param>
    /// <param name="pen">PDF pen.</param>
    /// <param name="size">Size of the hatch.</param>
    private static void DrawBoxFrame(PdfCanvas page, PdfPen pen, SizeF size)
    {
        float num = size.Width / 2f;
        float num2 = size.Height / 2f;
        page.DrawLine(pen, 0f, 0f, size.Width, 0f);
        page.DrawLine(pen, 0f, size.Height, size.Width, size.Height);
        page.DrawLine(pen, 0f, num2, size.Width, num2);
        page.DrawLine(pen, num, 0f, num, num2);
        page.DrawLine(pen, 0f, num2, 0f, size.Height);
        page.DrawLine(pen, size.Width, num2, size.Width, size.Height);
    }

    /// <summary>
    /// Helps to fill the hatch area with tiles.
    /// </summary>
    /// <param name="page">PDF page.</param>
    /// <param name="pen">PDF pen.</param>
    /// <param name="size">Size of the hatch.</param>
    /// <param name="spacing">Size of a tile.</param>
    private static void FillTiledPattern(PdfCanvas page, PdfPen pen, SizeF size, int spacing)
    {
        int num = (int)(size.Width / spacing);
        int num2 = (int)(size.Height / spacing);
        PdfSolidBrush brush = new PdfSolidBrush(pen.Color);
        for (int i = 0; i < num2; i++)
        {
            for (int j = 0; j < num; j++)
            {
                float y = i * spacing;
                float x = j * spacing;
                page.DrawRectangle(brush, x, y, spacing, spacing);
            }
        }
    }

    /// <summary>
    /// Helps to find the installed font file of a GDI+ font.
    /// </summary>
    /// <param name="font">GDI+ font, to find the file for.</param>
    /// <param name="fontFile">Receives the font file name.</param>
    /// <returns>Path of the font file or empty string.</returns>
    private string LookupInstalledFontPath(Font font, ref string fontFile)
    {
        string subkey = PdfNamedAction.DecryptString("", 6);
        RegistryKey key = Registry.LocalMachine.OpenSubKey(subkey, false);
        string[] valueNames = key.GetValueNames();
        string fontDirectory = Environment.GetEnvironmentVariable(PdfNamedAction.DecryptString("", 6));
        string fileName = "";
        string styledName = String.Format(PdfNamedAction.DecryptString("", 6), font.Name, this.GetFontStyleSuffix(font.Style));
        for (int index = 0; index < valueNames.Length; index++)
        {
            if (valueNames[index].Contains(styledName))
            {
                fileName = key.GetValue(valueNames[index]).ToString();
                fontFile = fileName;
                return String.Format(PdfNamedAction.DecryptString("", 6), fontDirectory, fileName);
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Helps to get font file name from GDI+ font.
    /// </summary>
    /// <param name="font">GDI+ font, to get file name from.</param>
    /// <returns>Font file name if success, empty string otherwise.</returns>
    private string BuildFontKey(Font font)
    {
        string fontName = font.Name.ToLower().Trim();
        string cacheKey = string.Format(PdfNamedAction.DecryptString("", 4), font.Name, this.GetFontStyleSuffix(font.Style)).ToLower().Trim();
        if (fontNameCache.ContainsKey(cacheKey))
        {
            return (string)fontNameCache[cacheKey];
        }
        string str = string.Empty;
        List<string> list = new List<string>();
        string fontDirectory = Environment.GetEnvironmentVariable(PdfNamedAction.DecryptString("", 4));
        int length = LoadValueNames().Length;
        for (int index = 0; index < length; index++)
        {
            string valueName = LoadValueNames()[index];
            if (valueName.Contains(cacheKey))
            {
                string fileName = OpenRegistryKey().GetValue(valueName).ToString();
                str = string.Format(PdfNamedAction.DecryptString("", 4), fontDirectory, fileName);
                break;
            }
            if (valueName.Contains(fontName))
            {
                list.Add(valueName);
            }
        }
        if (string.IsNullOrEmpty(str) && list.Count > 0)
        {
            int count = list.Count;
            for (int i = 0; i < count; i++)
            {
                bool flag = false;
                string candidate = list[i];
                string[] familyNames = candidate.Substring(0, candidate.IndexOf('(')).Trim().Split(new char[] { '&' });
                for (int j = 0; j < familyNames.Length; j++)
                {
                    if (familyNames[j].StartsWith(fontName))
                    {
                        flag = true;
                        break;
                    }
                }
                if (flag)
                {
                    string fileName = OpenRegistryKey().GetValue(list[i]).ToString();
                    str = string.Format(PdfNamedAction.DecryptString("", 4), fontDirectory, fileName);
                    break;
                }
            }
        }
        if (!fontNameCache.ContainsKey(cacheKey) && !string.IsNullOrEmpty(str))
        {
            fontNameCache.Add(cacheKey, str);
        }
        list.Clear();
        list = null;
        return str;
    }

    /// <summary>
    /// Helps to convert font style into string representation.
    /// </summary>
    /// <param name="fontStyle"></param>
    /// <returns></returns>
    private string GetFontStyleSuffix(FontStyle fontStyle)
    {
        string str = string.Empty;
        switch (fontStyle)
        {
            case System.Drawing.FontStyle.Bold:
                str = PdfNamedAction.DecryptString("", 16);
                break;

            case System.Drawing.FontStyle.Italic:
                str = PdfNamedAction.DecryptString("", 16);
                break;

            case System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic:
                str = PdfNamedAction.DecryptString("", 16);
                break;
        }
        return str;
    }
    #endregion
}
