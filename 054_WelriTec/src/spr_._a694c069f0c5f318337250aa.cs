/*
 * Draws a run of text and returns its measured width. Depending on the style, it draws the run in
 * one call or one character at a time. Each draw goes through DrawTextRun, which saves the
 * graphics state from ᜐ() and applies rotation through ApplyTextRotation. DrawScaledText then
 * applies horizontal scaling. Every transform sits inside a Save/Restore pair, so no change
 * outlives a single draw.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class spr᪼ : RendererBase, IDisposable
{
    /// <summary>
    /// Returns the measured width of the whole run, adjusted only for single punctuation. The
    /// per-character advance and the Offset gaps are not part of the result.
    /// </summary>
    private float ᜀ(string A_0, TextFrameDrawingInfo A_1, Font A_2, Color A_3, RectangleF A_4, StringFormat A_5, bool A_6)
    {
        float angle = 0f;
        float rotation = 0f;
        GetVertDirPosition(A_1, ref angle, ref rotation);
        using (SolidBrush brush = new SolidBrush(A_3))
        {
            // The two conditions exclude each other, so at most one of the two replacements runs.
            if (!GetIsFirstLine() && !GetHasHeader() && A_2.Underline && !string.IsNullOrEmpty(A_0))
            {
                A_0 = A_0.Replace(' ', '\u00A0');
            }
            if ((GetIsFirstLine() || GetHasHeader()) && !string.IsNullOrEmpty(A_0))
            {
                A_0 = A_0.Replace('\u00A0', ' ');
            }

            SizeF size = ᜀ(A_0, A_2, A_5, A_1.Scale);
            // Applies only to a single character when A_6 is set. An opening mark of width 10
            // counts as 5 and its X moves back by 5. A closing mark only has its width halved.
            if (A_0.Length == 1 && A_6)
            {
                if (PunctuationRules.IsOpeningPunctuation(A_0[0]))
                {
                    size.Width = size.Width / 2f;
                    A_4.X -= size.Width;
                }
                else if (PunctuationRules.IsClosingPunctuation(A_0[0]))
                {
                    size.Width = size.Width / 2f;
                }
            }

            float x = A_4.X;
            float y = A_4.Y;
            // Per-character drawing is used when the width is positive and there is a text
            // direction, a nonzero Offset or IsEnabled. Otherwise the run is drawn whole.
            if (size.Width > 0f && (A_1.TextDirection != 0 || A_1.Offset != 0f || A_1.IsEnabled))
            {
                foreach (char ch in A_0.ToCharArray())
                {
                    Font font = A_2;
                    string text = ch.ToString();
                    SizeF charSize = ᜀ(text, font, A_5, A_1.Scale);
                    PointF origin = MovePoint(new PointF(x, y), 0f, 0);
                    // With IsEnabled, lowercase letters and spaces are measured with the IsEnabled
                    // overload and upper-cased. They are drawn in the font from ᜆ(A_2), and y is
                    // shifted by the difference between the ᜇ() values of the two fonts.
                    if (A_1.IsEnabled && (char.IsLower(ch) || ch == '\u00A0' || ch == ' '))
                    {
                        charSize = ᜀ(text, font, A_5, A_1.IsEnabled);
                        text = text.ToUpper();
                        font = ᜆ(A_2);
                        ᜀ(A_2, A_3, new RectangleF(x, y, charSize.Width, A_4.Height), A_5);
                        double baseline = ᜉ(A_2).ᜇ();
                        origin = MovePoint(new PointF(x, y + (float)(baseline - ᜉ(font).ᜇ())), 0f, 0);
                    }

                    DrawTextRun(text, font, brush, A_1, angle, rotation, x, y, origin, charSize, A_5);

                    x += charSize.Width;
                    // The gap follows every character, including the last. For "ab" with widths 6
                    // and 7 and an Offset of 2, x advances by 6, 2, 7 and 2, for 17 in total.
                    if (A_1.Offset != 0f)
                    {
                        float spacing = A_1.Offset;
                        ᜀ(A_2, A_3, new RectangleF(x, y, spacing, A_4.Height), A_5);
                        x += spacing;
                    }
                }
            }
            else
            {
                // A negative width with drawing enabled moves x right by its magnitude before the
                // single draw.
                if (size.Width < 0f && IsDrawingEnabled())
                {
                    x -= size.Width;
                }
                PointF origin = MovePoint(new PointF(x, y), 0f, 0);
                DrawTextRun(A_0, A_2, brush, A_1, angle, rotation, x, y, origin, size, A_5);
            }
            return size.Width;
        }
    }

    private float ᜀ(string A_0, TextFrameDrawingInfo A_1, __ndf9c5f253ebabc29df565b46 A_2, Color A_3, RectangleF A_4, StringFormat A_5)
    {
        // Passes false for A_6, so single punctuation is never halved through this overload.
        return ᜀ(A_0, A_1, A_2.GetFont(), A_3, A_4, A_5, false);
    }

    private void DrawTextRun(string text, Font font, Brush brush, TextFrameDrawingInfo style, float angle, float rotation, float x, float y, PointF origin, SizeF size, StringFormat format)
    {
        // When ᜅ(text) holds, two states are saved and then restored in reverse order. This
        // discards both the rotation transform and the angle transform.
        if (ᜅ(text))
        {
            GraphicsState outerState = ᜐ().Save();
            origin = ApplyTextRotation(style, rotation, x, y, origin, true);
            GraphicsState innerState = ᜐ().Save();
            // Only angle 270 with rotation 0, or angle 0 with rotation 90, gets a transform around
            // origin. The text is then drawn at 0,0.
            if (angle == 270f && rotation == 0f)
            {
                ᜐ().TranslateTransform(origin.X, origin.Y);
                ᜐ().RotateTransform(angle);
                ᜐ().TranslateTransform(-size.Width, 0f);
                DrawScaledText(text, font, brush, origin, false, style.Scale, format);
            }
            else if (angle == 0f && rotation == 90f)
            {
                ᜐ().TranslateTransform(origin.X, origin.Y);
                ᜐ().RotateTransform(-rotation);
                ᜐ().TranslateTransform(-size.Height, 0f);
                DrawScaledText(text, font, brush, origin, false, style.Scale, format);
            }
            else
            {
                DrawScaledText(text, font, brush, origin, true, style.Scale, format);
            }
            ᜐ().Restore(innerState);
            ᜐ().Restore(outerState);
        }
        else
        {
            GraphicsState state = ᜐ().Save();
            origin = ApplyTextRotation(style, rotation, x, y, origin, false);
            DrawScaledText(text, font, brush, origin, true, style.Scale, format);
            ᜐ().Restore(state);
        }
    }

    private PointF ApplyTextRotation(TextFrameDrawingInfo style, float rotation, float x, float y, PointF origin, bool shiftDown)
    {
        // Only rotations of exactly 90 or 270 change anything; any other value leaves both the
        // transform and origin unchanged. With empty Bounds, the rotation pivots at 0,0 and shifts
        // by the size of ᜩ. Otherwise it pivots at the Bounds corner, and origin is recomputed by
        // GetPDFInitialPoint.
        if (rotation == 90f)
        {
            if (style.Bounds.IsEmpty)
            {
                ᜐ().TranslateTransform(0f, 0f);
                ᜐ().RotateTransform(rotation);
                ᜐ().TranslateTransform(0f, -ᜩ.Width);
            }
            else
            {
                ᜐ().TranslateTransform(style.Bounds.X, style.Bounds.Y);
                ᜐ().RotateTransform(rotation);
                ᜐ().TranslateTransform(0f, -style.Bounds.Width);
                origin = GetPDFInitialPoint(style, x, y);
            }
        }
        else if (rotation == 270f)
        {
            if (style.Bounds.IsEmpty)
            {
                ᜐ().TranslateTransform(0f, 0f);
                ᜐ().RotateTransform(rotation);
                // shiftDown is true only when called from the ᜅ(text) branch of DrawTextRun.
                if (shiftDown)
                {
                    ᜐ().TranslateTransform(0f, ᜩ.Height);
                }
                else
                {
                    ᜐ().TranslateTransform(-ᜩ.Height, 0f);
                }
            }
            else
            {
                ᜐ().TranslateTransform(style.Bounds.X, style.Bounds.Y);
                ᜐ().RotateTransform(rotation);
                ᜐ().TranslateTransform(-style.Bounds.Height, 0f);
                origin = GetPDFInitialPoint(style, x, y);
            }
        }
        return origin;
    }

    private void DrawScaledText(string text, Font font, Brush brush, PointF origin, bool drawAtOrigin, float scale, StringFormat format)
    {
        // Scale 1, zero, a negative value or NaN draws unscaled, since !(NaN > 0) is true. Any
        // other scale stretches only x, so 0.5 halves the width and leaves the height alone.
        if (scale == 1f || !(scale > 0f))
        {
            if (drawAtOrigin)
            {
                ᜐ().DrawString(text, font, brush, origin.X, origin.Y, format);
            }
            else
            {
                ᜐ().DrawString(text, font, brush, 0f, 0f, format);
            }
            return;
        }
        GraphicsState state = ᜐ().Save();
        ᜐ().TranslateTransform(drawAtOrigin ? origin.X : 0f, drawAtOrigin ? origin.Y : 0f);
        ᜐ().ScaleTransform(scale, 1f);
        ᜐ().DrawString(text, font, brush, 0f, 0f, format);
        ᜐ().Restore(state);
    }
}
