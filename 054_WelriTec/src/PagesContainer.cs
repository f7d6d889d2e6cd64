/*
 * Draws a text run through System.Drawing, either with one DrawString call for the whole string or
 * with a loop that draws and advances one character at a time. Before drawing, spaces and
 * non-breaking spaces are swapped depending on line position and underlining, and a lone
 * punctuation symbol can have its width halved. Each draw is wrapped in saved GraphicsState
 * objects: a rotation is applied for a flow angle of 90 or 270, some angle pairs add a second
 * rotation, and a style scale other than 1 adds a horizontal scale, after which the states are
 * restored in reverse order. A second overload takes a wrapped font, passes on the Font its
 * GetFont returns, and turns symbol adjustment off.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class spr᪺ : RendererBase, IDisposable
{
    /// <summary>
    /// Draws one run and returns its measured width, which is halved for a single adjusted symbol
    /// and excludes any per-character spacing. Per-character drawing is used only when the measured
    /// width is positive and the style has one of the values TextDirection or Offset nonzero or IsEnabled set; otherwise the
    /// whole string is drawn in one call.
    /// </summary>
    private float ᜀ(string text, TextFrameDrawingInfo style, Font font, Color color, RectangleF bounds, StringFormat format, bool adjustSymbolWidth)
    {
        // Both angles start at zero and are filled by GetVertDirPosition through ref. Every later
        // branch tests them for exactly 0, 90 or 270, so any other value falls through to the
        // unrotated drawing path.
        float angle = 0f;
        float flowAngle = 0f;
        GetVertDirPosition(style, ref angle, ref flowAngle);
        // The one brush is shared by every DrawString call below and is disposed when the using
        // block ends, after all characters are drawn.
        using (SolidBrush brush = new SolidBrush(color))
        {
            if (GetIsFirstLine() || GetHasHeader())
            {
                text = !string.IsNullOrEmpty(text) ? text.Replace('\u00a0', ' ') : text;
            }
            else
            {
                text = (font.Underline && !string.IsNullOrEmpty(text)) ? text.Replace(' ', '\u00a0') : text;
            }
            SizeF size = ᜀ(text, font, format, style.Scale);
            // The halving applies only to a one-character string when the caller asks for it,
            // which the second overload never does.
            if (text.Length == 1 && adjustSymbolWidth)
            {
                if (PunctuationRules.IsOpeningPunctuation(text[0]))
                {
                    // With a width of 10 and bounds.X of 100, the width becomes 5 and X moves to
                    // 95. Since x is read from bounds.X afterwards, the shift also moves the
                    // drawing start.
                    size.Width /= 2f;
                    bounds.X -= size.Width;
                }
                else if (PunctuationRules.IsClosingPunctuation(text[0]))
                {
                    // Closing punctuation keeps its X, so only the trailing half of its width is
                    // dropped.
                    size.Width /= 2f;
                }
            }
            float x = bounds.X;
            float y = bounds.Y;
            // Per-character drawing needs a positive size and at least one of a nonzero
            // TextDirection, a nonzero Offset or IsEnabled. A zero or negative width always takes
            // the whole-string path.
            if (size.Width > 0f && (style.TextDirection != 0 || style.Offset != 0f || style.IsEnabled))
            {
                char[] array = text.ToCharArray();
                for (int i = 0; i < array.Length; i++)
                {
                    char c = array[i];
                    Font charFont = font;
                    string charText = c.ToString();
                    // Each character gets its own size with the same Scale, and x advances by that
                    // size rather than by a share of the whole-string width.
                    SizeF charSize = ᜀ(charText, charFont, format, style.Scale);
                    PointF charLocation = MovePoint(new PointF(x, y), 0f, 0);
                    // For a lowercase letter, space or non-breaking space with IsEnabled set, the
                    // size comes from the overload taking IsEnabled, the text is upper-cased with
                    // the current culture, and the font is replaced by ᜆ(font). The location is
                    // then lowered by the difference of ᜉ(...).ᜇ() between the original and
                    // replaced fonts.
                    if (style.IsEnabled && (char.IsLower(c) || c == '\u00a0' || c == ' '))
                    {
                        charSize = ᜀ(charText, charFont, format, style.IsEnabled);
                        charText = charText.ToUpper();
                        charFont = ᜆ(font);
                        // This call gets a rectangle as wide as the character and as tall as
                        // bounds, placed at the current x before the character is drawn.
                        ᜀ(font, color, new RectangleF(x, y, charSize.Width, bounds.Height), format);
                        charLocation = MovePoint(new PointF(x, y + (float)(ᜉ(font).ᜇ() - ᜉ(charFont).ᜇ())), 0f, 0);
                    }
                    // The result of ᜅ(charText) picks between the branch that also handles the
                    // 270/0 and 0/90 angle pairs and the branch below that applies only the flow
                    // rotation.
                    if (ᜅ(charText))
                    {
                        // The outer state is saved before any flow rotation, so restoring it
                        // removes both the flow transform and everything stacked on it.
                        GraphicsState outerState = ᜐ().Save();
                        if (flowAngle == 90f)
                        {
                            // With empty style bounds the rotation is about the origin followed by
                            // a shift of ᜩ.Width. With non-empty bounds the origin moves to the
                            // bounds corner, the shift uses the bounds width, and the location is
                            // recomputed by GetPDFInitialPoint.
                            if (style.Bounds.IsEmpty)
                            {
                                ᜐ().TranslateTransform(0f, 0f);
                                ᜐ().RotateTransform(flowAngle);
                                ᜐ().TranslateTransform(0f, -ᜩ.Width);
                            }
                            else
                            {
                                ᜐ().TranslateTransform(style.Bounds.X, style.Bounds.Y);
                                ᜐ().RotateTransform(flowAngle);
                                ᜐ().TranslateTransform(0f, -style.Bounds.Width);
                                charLocation = GetPDFInitialPoint(style, x, y);
                            }
                        }
                        else if (flowAngle == 270f)
                        {
                            // For 270 degrees with empty bounds this branch shifts along y by
                            // ᜩ.Height. The matching branches in the other paths shift along x by
                            // -ᜩ.Height.
                            if (style.Bounds.IsEmpty)
                            {
                                ᜐ().TranslateTransform(0f, 0f);
                                ᜐ().RotateTransform(flowAngle);
                                ᜐ().TranslateTransform(0f, ᜩ.Height);
                            }
                            else
                            {
                                ᜐ().TranslateTransform(style.Bounds.X, style.Bounds.Y);
                                ᜐ().RotateTransform(flowAngle);
                                ᜐ().TranslateTransform(-style.Bounds.Height, 0f);
                                charLocation = GetPDFInitialPoint(style, x, y);
                            }
                        }
                        // The inner state is saved after the flow transform and restored first,
                        // keeping the restores in reverse order of the saves.
                        GraphicsState innerState = ᜐ().Save();
                        // A 270-degree angle with no flow rotation turns the glyph about its own
                        // location and then shifts back by its width, so drawing happens at the
                        // new origin (0,0).
                        if (angle == 270f && flowAngle == 0f)
                        {
                            ᜐ().TranslateTransform(charLocation.X, charLocation.Y);
                            ᜐ().RotateTransform(angle);
                            ᜐ().TranslateTransform(-charSize.Width, 0f);
                            // Scaling applies only for a Scale above zero and not equal to 1;
                            // zero, negative values and 1 draw unscaled. The extra translation
                            // here composes with the rotation already applied, so charLocation is
                            // offset again in the rotated coordinates.
                            if (style.Scale > 0f && style.Scale != 1f)
                            {
                                GraphicsState scaleState = ᜐ().Save();
                                ᜐ().TranslateTransform(charLocation.X, charLocation.Y);
                                // Only the x axis is scaled, so a Scale of 0.5 halves glyph widths
                                // and keeps their height.
                                ᜐ().ScaleTransform(style.Scale, 1f);
                                ᜐ().DrawString(charText, charFont, brush, 0f, 0f, format);
                                ᜐ().Restore(scaleState);
                            }
                            else
                            {
                                ᜐ().DrawString(charText, charFont, brush, 0f, 0f, format);
                            }
                        }
                        else if (angle == 0f && flowAngle == 90f)
                        {
                            ᜐ().TranslateTransform(charLocation.X, charLocation.Y);
                            ᜐ().RotateTransform(-flowAngle);
                            ᜐ().TranslateTransform(-charSize.Height, 0f);
                            if (style.Scale > 0f && style.Scale != 1f)
                            {
                                GraphicsState scaleState = ᜐ().Save();
                                ᜐ().TranslateTransform(charLocation.X, charLocation.Y);
                                ᜐ().ScaleTransform(style.Scale, 1f);
                                ᜐ().DrawString(charText, charFont, brush, 0f, 0f, format);
                                ᜐ().Restore(scaleState);
                            }
                            else
                            {
                                ᜐ().DrawString(charText, charFont, brush, 0f, 0f, format);
                            }
                        }
                        else if (style.Scale > 0f && style.Scale != 1f)
                        {
                            GraphicsState scaleState = ᜐ().Save();
                            ᜐ().TranslateTransform(charLocation.X, charLocation.Y);
                            ᜐ().ScaleTransform(style.Scale, 1f);
                            ᜐ().DrawString(charText, charFont, brush, 0f, 0f, format);
                            ᜐ().Restore(scaleState);
                        }
                        else
                        {
                            // Without rotation or scaling, the character is drawn straight at its
                            // location.
                            ᜐ().DrawString(charText, charFont, brush, charLocation.X, charLocation.Y, format);
                        }
                        ᜐ().Restore(innerState);
                        ᜐ().Restore(outerState);
                    }
                    else
                    {
                        // This branch applies the same flow rotations as above but has no
                        // angle-pair handling, so one saved state is enough.
                        GraphicsState state = ᜐ().Save();
                        if (flowAngle == 90f)
                        {
                            if (style.Bounds.IsEmpty)
                            {
                                ᜐ().TranslateTransform(0f, 0f);
                                ᜐ().RotateTransform(flowAngle);
                                ᜐ().TranslateTransform(0f, -ᜩ.Width);
                            }
                            else
                            {
                                ᜐ().TranslateTransform(style.Bounds.X, style.Bounds.Y);
                                ᜐ().RotateTransform(flowAngle);
                                ᜐ().TranslateTransform(0f, -style.Bounds.Width);
                                charLocation = GetPDFInitialPoint(style, x, y);
                            }
                        }
                        else if (flowAngle == 270f)
                        {
                            if (style.Bounds.IsEmpty)
                            {
                                ᜐ().TranslateTransform(0f, 0f);
                                ᜐ().RotateTransform(flowAngle);
                                ᜐ().TranslateTransform(-ᜩ.Height, 0f);
                            }
                            else
                            {
                                ᜐ().TranslateTransform(style.Bounds.X, style.Bounds.Y);
                                ᜐ().RotateTransform(flowAngle);
                                ᜐ().TranslateTransform(-style.Bounds.Height, 0f);
                                charLocation = GetPDFInitialPoint(style, x, y);
                            }
                        }
                        // The scale rule matches the branch above: it applies only for a Scale
                        // above zero and not equal to 1, and only horizontally.
                        if (style.Scale > 0f && style.Scale != 1f)
                        {
                            GraphicsState scaleState = ᜐ().Save();
                            ᜐ().TranslateTransform(charLocation.X, charLocation.Y);
                            ᜐ().ScaleTransform(style.Scale, 1f);
                            ᜐ().DrawString(charText, charFont, brush, 0f, 0f, format);
                            ᜐ().Restore(scaleState);
                        }
                        else
                        {
                            ᜐ().DrawString(charText, charFont, brush, charLocation.X, charLocation.Y, format);
                        }
                        ᜐ().Restore(state);
                    }
                    // x advances by the character's own size, including the IsEnabled size when
                    // that case applied. For widths of 6 and 7 with Offset 2 starting at 100, x
                    // runs 106, 108, 115, 117, adding spacing after the last character too.
                    x += charSize.Width;
                    if (style.Offset != 0f)
                    {
                        float spacing = style.Offset;
                        // The spacing rectangle starts at the advanced x, is Offset wide and as
                        // tall as bounds. A negative Offset moves x back.
                        ᜀ(font, color, new RectangleF(x, y, spacing, bounds.Height), format);
                        x += spacing;
                    }
                }
            }
            else
            {
                // A negative width moves the start point right by its absolute value, but only
                // when IsDrawingEnabled() holds.
                if (size.Width < 0f && IsDrawingEnabled())
                {
                    x -= size.Width;
                }
                // The whole string is drawn from one location, so no spacing or per-character
                // upper-casing applies on this path.
                PointF location = MovePoint(new PointF(x, y), 0f, 0);
                // As in the per-character path, ᜅ decides whether the angle-pair rotations are
                // considered, here using the whole-string size for the shift-back.
                if (ᜅ(text))
                {
                    GraphicsState outerState = ᜐ().Save();
                    if (flowAngle == 90f)
                    {
                        if (style.Bounds.IsEmpty)
                        {
                            ᜐ().TranslateTransform(0f, 0f);
                            ᜐ().RotateTransform(flowAngle);
                            ᜐ().TranslateTransform(0f, -ᜩ.Width);
                        }
                        else
                        {
                            ᜐ().TranslateTransform(style.Bounds.X, style.Bounds.Y);
                            ᜐ().RotateTransform(flowAngle);
                            ᜐ().TranslateTransform(0f, -style.Bounds.Width);
                            location = GetPDFInitialPoint(style, x, y);
                        }
                    }
                    else if (flowAngle == 270f)
                    {
                        if (style.Bounds.IsEmpty)
                        {
                            ᜐ().TranslateTransform(0f, 0f);
                            ᜐ().RotateTransform(flowAngle);
                            ᜐ().TranslateTransform(-ᜩ.Height, 0f);
                        }
                        else
                        {
                            ᜐ().TranslateTransform(style.Bounds.X, style.Bounds.Y);
                            ᜐ().RotateTransform(flowAngle);
                            ᜐ().TranslateTransform(-style.Bounds.Height, 0f);
                            location = GetPDFInitialPoint(style, x, y);
                        }
                    }
                    GraphicsState innerState = ᜐ().Save();
                    // The shift-back by the whole-string width keeps the rotated string's far end
                    // at the original location, the same as for a single character above.
                    if (angle == 270f && flowAngle == 0f)
                    {
                        ᜐ().TranslateTransform(location.X, location.Y);
                        ᜐ().RotateTransform(angle);
                        ᜐ().TranslateTransform(-size.Width, 0f);
                        if (style.Scale > 0f && style.Scale != 1f)
                        {
                            GraphicsState scaleState = ᜐ().Save();
                            ᜐ().TranslateTransform(location.X, location.Y);
                            ᜐ().ScaleTransform(style.Scale, 1f);
                            ᜐ().DrawString(text, font, brush, 0f, 0f, format);
                            ᜐ().Restore(scaleState);
                        }
                        else
                        {
                            ᜐ().DrawString(text, font, brush, 0f, 0f, format);
                        }
                    }
                    else if (angle == 0f && flowAngle == 90f)
                    {
                        // The shift uses the height of the whole run, because after the -90
                        // rotation the x axis runs along what was the vertical.
                        ᜐ().TranslateTransform(location.X, location.Y);
                        ᜐ().RotateTransform(-flowAngle);
                        ᜐ().TranslateTransform(-size.Height, 0f);
                        if (style.Scale > 0f && style.Scale != 1f)
                        {
                            GraphicsState scaleState = ᜐ().Save();
                            ᜐ().TranslateTransform(location.X, location.Y);
                            ᜐ().ScaleTransform(style.Scale, 1f);
                            ᜐ().DrawString(text, font, brush, 0f, 0f, format);
                            ᜐ().Restore(scaleState);
                        }
                        else
                        {
                            ᜐ().DrawString(text, font, brush, 0f, 0f, format);
                        }
                    }
                    else if (style.Scale > 0f && style.Scale != 1f)
                    {
                        GraphicsState scaleState = ᜐ().Save();
                        ᜐ().TranslateTransform(location.X, location.Y);
                        ᜐ().ScaleTransform(style.Scale, 1f);
                        ᜐ().DrawString(text, font, brush, 0f, 0f, format);
                        ᜐ().Restore(scaleState);
                    }
                    else
                    {
                        ᜐ().DrawString(text, font, brush, location.X, location.Y, format);
                    }
                    ᜐ().Restore(innerState);
                    ᜐ().Restore(outerState);
                }
                else
                {
                    // The fallback path for the whole string handles the flow angle and scale
                    // only, with a single saved state.
                    GraphicsState state = ᜐ().Save();
                    if (flowAngle == 90f)
                    {
                        if (style.Bounds.IsEmpty)
                        {
                            ᜐ().TranslateTransform(0f, 0f);
                            ᜐ().RotateTransform(flowAngle);
                            ᜐ().TranslateTransform(0f, -ᜩ.Width);
                        }
                        else
                        {
                            ᜐ().TranslateTransform(style.Bounds.X, style.Bounds.Y);
                            ᜐ().RotateTransform(flowAngle);
                            ᜐ().TranslateTransform(0f, -style.Bounds.Width);
                            location = GetPDFInitialPoint(style, x, y);
                        }
                    }
                    else if (flowAngle == 270f)
                    {
                        if (style.Bounds.IsEmpty)
                        {
                            ᜐ().TranslateTransform(0f, 0f);
                            ᜐ().RotateTransform(flowAngle);
                            ᜐ().TranslateTransform(-ᜩ.Height, 0f);
                        }
                        else
                        {
                            ᜐ().TranslateTransform(style.Bounds.X, style.Bounds.Y);
                            ᜐ().RotateTransform(flowAngle);
                            ᜐ().TranslateTransform(-style.Bounds.Height, 0f);
                            location = GetPDFInitialPoint(style, x, y);
                        }
                    }
                    if (style.Scale > 0f && style.Scale != 1f)
                    {
                        GraphicsState scaleState = ᜐ().Save();
                        ᜐ().TranslateTransform(location.X, location.Y);
                        ᜐ().ScaleTransform(style.Scale, 1f);
                        ᜐ().DrawString(text, font, brush, 0f, 0f, format);
                        ᜐ().Restore(scaleState);
                    }
                    else
                    {
                        ᜐ().DrawString(text, font, brush, location.X, location.Y, format);
                    }
                    ᜐ().Restore(state);
                }
                x += size.Width;
            }
            // The returned width is the string's size, halved for adjusted punctuation and without
            // any Offset spacing, whichever path drew it.
            return size.Width;
        }
    }

    /// <summary>
    /// The wrapped font is turned into a Font through GetFont, and adjustSymbolWidth is always
    /// false, so no punctuation halving happens through this overload.
    /// </summary>
    private float ᜀ(string text, TextFrameDrawingInfo style, __ndf9c5f253ebabc29df565b46 font, Color color, RectangleF bounds, StringFormat format)
    {
        return ᜀ(text, style, font.GetFont(), color, bounds, format, adjustSymbolWidth: false);
    }
}
