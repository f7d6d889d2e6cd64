/*
 * Copies cell formatting onto output objects and supports that with a few lookup and number
 * helpers. CollectRuns feeds text segments to a rich-text sink as runs and reports whether they
 * all share one font and RGB color. ClassifyToken and IsDelimiterChar map token kinds to a label
 * position or a flag. RoundToPrecision relies on GetDecimalExponent, which counts fractional
 * digits in a number's string form. WriteFormulaCell, WriteCellProperties and WriteCellStyle copy
 * font, color, alignment, text, offsets and size onto targets, and WriteFormulaCell goes through
 * WriteCellStyle first.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;

internal partial class CellRecordWriter : IDisposable
{
/// <summary>
/// Every segment becomes a run, even after a mismatch is found. The sink is cleared only at the
/// end, so a false result leaves it empty. An empty segment list adds nothing and returns true.
/// </summary>
bool CollectRuns(ArrayList segments, String text, IRichTextSink sink)
{
bool sameFormat = true;
Segment segment = null;
String runText = null;
Color firstColor = Color.Empty;
Font firstFont = null;
Font font = null;
for (int index = 0; index < segments.Count; index++)
{
segment = (Segment)segments[index];
runText = text.Substring(segment.GetStart(), segment.GetLength());
font = this.CreateFont(segment.GetFontInfo());
if (index == 0)
{
firstFont = font;
firstColor = segment.GetFontInfo().GetColor();
}
else if (sameFormat)
{
// Each run is compared with the first run only, and alpha is ignored, so colors that differ only
// in A still count as the same format.
if (!this.FontsEqual(firstFont, font) || !(segment.GetFontInfo().GetColor().R == firstColor.R && segment.GetFontInfo().GetColor().G == firstColor.G && segment.GetFontInfo().GetColor().B == firstColor.B))
{
sameFormat = false;
}
}
// The run color is always made fully opaque by forcing alpha to 255, while its RGB value is kept.
sink.AddRun(runText, font, Color.FromArgb(255, segment.GetFontInfo().GetColor()), RunKind3.GraphicsUnit);
}

if (!sameFormat)
{
sink.Clear();
}
    return sameFormat;
}


/// <summary>
/// Any kind not listed falls to Center. For example, Kind17 gives Outside and Kind44 gives None.
/// </summary>
LabelPosition4 ClassifyToken(TokenKind3 kind)
{
switch(kind)
{
case TokenKind3.Kind6:
case TokenKind3.Kind9:
case TokenKind3.Kind14:
case TokenKind3.Kind17:
case TokenKind3.Kind18:
case TokenKind3.Kind21:
case TokenKind3.Kind24:
case TokenKind3.Kind27:
case TokenKind3.Kind28:
case TokenKind3.Kind31:
case TokenKind3.Kind34:
case TokenKind3.Kind50:
case TokenKind3.Kind53:
case TokenKind3.Kind56:
            return LabelPosition4.Outside;
case TokenKind3.Kind12:
case TokenKind3.Kind13:
case TokenKind3.Kind37:
case TokenKind3.Kind38:
case TokenKind3.Kind39:
case TokenKind3.Kind40:
case TokenKind3.Kind41:
case TokenKind3.Kind42:
case TokenKind3.Kind43:
case TokenKind3.Kind60:
case TokenKind3.Kind61:
case TokenKind3.Kind62:
case TokenKind3.Kind63:
case TokenKind3.Kind64:
                   return LabelPosition4.Inside;
case TokenKind3.Kind44:
case TokenKind3.Kind45:
case TokenKind3.Kind46:
case TokenKind3.Kind47:
case TokenKind3.Kind48:
case TokenKind3.Kind49:
    return LabelPosition4.None;
default:
    return LabelPosition4.Center;
}
}

bool IsDelimiterChar(Worksheet2 sheet)
{
switch(sheet.Layout())
{
case TokenKind3.Kind3:
case TokenKind3.Kind17:
case TokenKind3.Kind27:
case TokenKind3.Kind34:
case TokenKind3.Kind43:
case TokenKind3.Kind56:
            return true;
default:
    return false;
}
}

/// <summary>
/// Values above 1 are returned unchanged. So are values whose digit count from GetDecimalExponent
/// is 15 or less.
/// </summary>
double RoundToPrecision(double value)
{
if (value > 1)
return value;
int exponent = GetDecimalExponent(value);
if (exponent <= 15)
        return value;
// With a count of 17, the value is multiplied by 10^1, rounded to 15 decimals, then multiplied by
// 10^(16-17), which brings it back to scale.
double scaled = value * Math.Pow(10, exponent - 15 - 1);
double rounded = Math.Round(scaled, 15);
return rounded * Math.Pow(10, 16 - exponent);
}

/// <summary>
/// Returns one plus the number of characters after the current culture's decimal separator in the
/// number's text, so "0.125" gives 4 and text with no separator gives 1. Scientific notation is
/// first rewritten without the exponent.
/// </summary>
int GetDecimalExponent(double value)
{
char separator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
int digitCount = 1;
        String digits = "";
String text = value.ToString();
int upperIndex = text.IndexOf("E"), lowerIndex = text.IndexOf("e");

if (upperIndex > 0 || lowerIndex > 0)
{
    String[] parts = upperIndex > 0 ? text.Split('E') : text.Split('e');
    // The sign is dropped so that index positions count only digits.
    if (parts[0][0] == '-')
    {
        parts[0] = parts[0].Substring(1);
    }
    int pointIndex = parts[0].IndexOf(separator);
    int exponent = Math.Abs(Convert.ToInt32(parts[1]));
    bool negativeExponent = parts[1][0] == '-';
    if (pointIndex > 0)
    {
        //Remove the decimal separator [.]
        digits = parts[0].Substring(0, pointIndex) + parts[0].Substring(pointIndex + 1);
        if (negativeExponent)
        {
            // Tells how far the separator must move left past the existing leading digits. For
            // "1.5E-05", pointIndex is 1 and the exponent is 5, so shift is 5.
            int shift = exponent - (pointIndex - 1);
            if (shift > 0)
            {
                for (; shift > 0; shift--)
                {
                    digits = String.Concat(13, digits);
                }
                digits = String.Concat(digits[0].ToString(), separator, digits.Substring(1));
            }
            else if (shift < 0)
            {
                digits = String.Concat(digits.Substring(0, pointIndex + shift), separator, digits.Substring(pointIndex + shift));
            }
        }
        else
        {
            for (; exponent > 0; exponent--)
            {
                digits += 13;
            }
        }
    }
    else
    {
        digits = parts[0];
        if (negativeExponent)
        {
            int shift = exponent - (digits.Length - 1);
            if (shift > 0)
            {
                for (; shift > 0; shift--)
                {
                    digits = String.Concat(13, digits);
                }
                digits = String.Concat(digits[0].ToString(), separator, digits.Substring(1));
            }
            else if (shift < 0)
            {
                digits = String.Concat(digits.Substring(0, digits.Length + shift), separator, digits.Substring(digits.Length + shift));
            }
        }
        else
        {
            for (; exponent > 0; exponent--)
            {
                digits += 13;
            }
        }
    }
    text = digits;
}

// The loop adds one per character after the separator, so the result equals text.Length -
// separatorIndex.
int separatorIndex = text.IndexOf(separator, 0);
if (separatorIndex > 0)
{
    for (int position = separatorIndex + 1; position < text.Length; position++)
    {
        digitCount++;
    }
}
return digitCount;
}



/// <summary>
/// Style is written first, then the converted alignments and rotation. Null or empty text leaves
/// the cache's text untouched.
/// </summary>
void WriteFormulaCell(ShapeFormat2 format,CacheBase cache)
{
WriteCellStyle(format, cache.GetStyle());
cache.SetHorizontalAlignment(UnitConverter2.ConvertAlignment(format.HorizontalAlignment()));
cache.SetVerticalAlignment(UnitConverter2.ConvertAlignment(format.VerticalAlignment()));
cache.SetRotation(format.Rotation());
if (format.Text() != null && format.Text()!= "")
{
    cache.SetText(format.Text());
}
}



void WriteCellProperties(CellProperties properties,Coordinate2 coordinate,
CellWriter2 writer)
{
// The font is written when entries exist or an index is set. The color is written only if it is
// non-empty, and it is made opaque first.
if (coordinate.GetEntries() != null || coordinate.CurrentIndex() != -1)
{
    writer.SetFont(CreateFont(coordinate.PrepareEntries()));
    Color color = coordinate.PrepareEntries().GetColor();
    if (!color.IsEmpty)
    {
        writer.SetColor(ToOpaque(coordinate.PrepareEntries().GetColor()));
    }
}
writer.SetLabelPending(coordinate.LabelPending());
// Text is written only when no label is pending. An explicit label takes precedence over a
// number-format string looked up by Seconds, and a Seconds value of zero writes no text.
if (!coordinate.LabelPending())
{
int seconds = coordinate.Seconds();
String label = coordinate.Label();
if (label != null && label != "")
{
    writer.SetText(label);
}
else if (seconds != 0)
{
    writer.SetText(palette.BookModel().NumberFormats().GetFormatString(seconds));
}
}
writer.SetScale(coordinate.Scale());
if (!coordinate.LatitudeUnset())
{
    writer.SetLatitude(coordinate.LatitudeValue());
}
}

void WriteCellStyle(LayerState layer, CellBase cell)
{
// Binding and animation targets are written before the font and color.
WriteElement(layer.GetBindingTracker(), cell.GetBindingTarget());
WriteElement(layer.GetAnimator(), cell.GetAnimationTarget());
if (layer.ResolveContent() != null || layer.GetIndex() != -1)
{
    cell.SetFont(CreateFont(layer.BuildContent()));
    if (!layer.BuildContent().ColorInfo.IsAutomatic())
    {
        Color color = layer.BuildContent().GetColor();
        if (!color.IsEmpty)
        {
            Color fontColor = layer.BuildContent().GetColor();
            // A color with zero alpha has its alpha set to 255 by OR-ing with 0xFF000000
            // (-16777216), which keeps its RGB value.
            if (fontColor.A != 0)
                cell.SetColor(layer.BuildContent().GetColor());
            else
            {
                Color baseColor = layer.BuildContent().GetColor();
                cell.SetColor(Color.FromArgb(baseColor.ToArgb() | -16777216));
            }
        }
    }
}

// When both flags hold, position and size are left as they are. Otherwise automatic positioning is
// turned off and the raw offsets and size are copied.
if (layer.CanPresent() && layer.IsQueuedFlag())
    return;
cell.SetAutoPosition(false);
cell.SetOffsetX(layer.GetOffsetXRaw());
cell.SetOffsetY(layer.GetOffsetYRaw());

cell.SetHeight(layer.GetHeight());
cell.SetWidth(layer.GetWidth());
}
}
