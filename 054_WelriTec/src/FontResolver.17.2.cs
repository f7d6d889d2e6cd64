/*
 * Draws one text run on the graphics object returned by enb() and returns the run's measured
 * width. It first adjusts spaces and measures the run, and it can halve the width of a lone
 * opening or closing punctuation mark. When state.esm or state.ess is nonzero or state.esr is set,
 * the run is drawn one character at a time with its own advance. Otherwise the whole string is
 * drawn in a single call. Each draw sits inside saved graphics states, so frame rotation, text
 * rotation and horizontal scaling by state.esu are undone before the next draw or the return.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class FontResolver : DocumentLayouter, IDisposable
{
    /// <summary>
    /// The result is sizeF.Width from the first measurement, after any punctuation halving. It is
    /// not the distance x travels in the per-character loop, so per-character widths and extra
    /// spacing never change it. The brush created here is disposed in the finally block, whether
    /// the method returns or throws.
    /// </summary>
    private float DrawRunText(string text, DrawState state, Font font, Color color, RectangleF bounds, StringFormat format, bool compressPunctuation)
    {
        float textAngle = 0f;
        float frameAngle = 0f;
        // Both angles start at 0 and are filled by GetRotationOffset. Later branches only test for
        // the exact values 0, 90 and 270, so any other angle reaches the plain, unrotated draw
        // calls.
        GetRotationOffset(state, ref textAngle, ref frameAngle);
        SolidBrush solidBrush = new SolidBrush(color);
        try
        {
            // With neither eii() nor eig() true and an underlined font, ordinary spaces become
            // no-break spaces (U+00A0) before measuring. Measurement and drawing therefore both
            // see the replaced characters.
            if (!eii() && !eig() && font.Underline && !string.IsNullOrEmpty(text))
            {
                text = text.Replace(' ', '\u00a0');
            }
            // This is the reverse swap, taken when eii() or eig() holds. The two conditions
            // exclude each other, so at most one replacement runs per call.
            if ((eii() || eig()) && !string.IsNullOrEmpty(text))
            {
                text = text.Replace('\u00a0', ' ');
            }
            SizeF sizeF = MeasureText(text, font, format, state.esu);
            // Compression applies only to a one-character run. For an opening mark measured 12
            // wide, the width becomes 6 and bounds.X moves left by 6, so drawing starts 6 units
            // earlier and 6 is returned. A closing mark only halves the width and keeps its start.
            if (text.Length == 1 && compressPunctuation)
            {
                if (TextPunctuation.IsOpeningPunctuation(text[0]))
                {
                    sizeF.Width /= 2f;
                    bounds.X -= sizeF.Width;
                }
                else if (TextPunctuation.IsClosingPunctuation(text[0]))
                {
                    sizeF.Width /= 2f;
                }
            }
            // x and y are the pen position. Only x changes, advancing through the per-character
            // loop or shifting for a negative width in the whole-string path.
            float x = bounds.X;
            float y = bounds.Y;
            // Scaling is applied only when esu is positive and not exactly 1. For example, 0.5
            // draws at half width through ScaleTransform(0.5, 1), while 0, a negative value or 1
            // draws unscaled.
            bool stretch = state.esu > 0f && state.esu != 1f;
            // A zero or negative measured width always takes the whole-string path, even when
            // state.esm, state.ess or state.esr is set.
            if (sizeF.Width > 0f && (state.esm != 0 || state.ess != 0f || state.esr))
            {
                foreach (char ch in text.ToCharArray())
                {
                    // charFont stays the run's font unless the state.esr case below replaces it.
                    Font charFont = font;
                    string charText = ch.ToString();
                    SizeF charSize = MeasureText(charText, charFont, format, state.esu);
                    PointF position = RotatePointQuarter(new PointF(x, y), 0f, 0);
                    // In this case lowercase letters and both kinds of space are uppercased and
                    // drawn with the font from CreateSmallFont. The width is measured before
                    // uppercasing, and DrawFontRuns is called over that character's cell.
                    if (state.esr && (char.IsLower(ch) || ch == '\u00a0' || ch == ' '))
                    {
                        charSize = MeasureText(charText, charFont, format, state.esr);
                        charText = charText.ToUpper();
                        charFont = CreateSmallFont(font);
                        DrawFontRuns(font, color, new RectangleF(x, y, charSize.Width, bounds.Height), format);
                        double fontAscent = ene(font).erp();
                        // The glyph is moved down by the difference between ene(font).erp() and
                        // ene(charFont).erp(). For example, values of 10 and 7 put the smaller
                        // glyph 3 units lower.
                        position = RotatePointQuarter(new PointF(x, y + (float)(fontAscent - ene(charFont).erp())), 0f, 0);
                    }
                    // IsSingleByteText chooses between this branch, which applies both frame
                    // rotation and text rotation, and the else branch, which applies only frame
                    // rotation.
                    if (IsSingleByteText(charText))
                    {
                        // frameState is saved before any frame transform, so its restore returns
                        // the graphics to this draw's starting transform. textState is saved later
                        // and restored first, keeping the restores in reverse order of the saves.
                        GraphicsState frameState = enb().Save();
                        if (frameAngle == 90f)
                        {
                            // An empty state.esn means rotation about the origin with a shift by
                            // blankSize.Width. Otherwise the origin moves to the esn corner,
                            // rotates, and shifts back by esn.Width, and the position comes from
                            // GetAlignedPosition. For example, with esn at (10,20) and width 100,
                            // the origin goes to (10,20), rotates 90 degrees, then moves -100
                            // along the rotated y axis.
                            if (state.esn.IsEmpty)
                            {
                                // Translating by (0,0) leaves the matrix unchanged, so only the
                                // rotation and the following shift take effect.
                                enb().TranslateTransform(0f, 0f);
                                enb().RotateTransform(frameAngle);
                                enb().TranslateTransform(0f, -blankSize.Width);
                            }
                            else
                            {
                                enb().TranslateTransform(state.esn.X, state.esn.Y);
                                enb().RotateTransform(frameAngle);
                                enb().TranslateTransform(0f, -state.esn.Width);
                                position = GetAlignedPosition(state, x, y);
                            }
                        }
                        else if (frameAngle == 270f)
                        {
                            // The 270-degree frame mirrors the 90-degree case, but the shift uses
                            // the height: blankSize.Height, or esn.Height when esn is set.
                            if (state.esn.IsEmpty)
                            {
                                enb().TranslateTransform(0f, 0f);
                                enb().RotateTransform(frameAngle);
                                enb().TranslateTransform(0f, blankSize.Height);
                            }
                            else
                            {
                                enb().TranslateTransform(state.esn.X, state.esn.Y);
                                enb().RotateTransform(frameAngle);
                                enb().TranslateTransform(-state.esn.Height, 0f);
                                position = GetAlignedPosition(state, x, y);
                            }
                        }
                        GraphicsState textState = enb().Save();
                        // For text at 270 degrees in an unrotated frame, the origin moves to the
                        // glyph position and rotates. It then shifts by minus the character width
                        // along the rotated x axis, and the glyph is drawn at the new origin.
                        if (textAngle == 270f && frameAngle == 0f)
                        {
                            enb().TranslateTransform(position.X, position.Y);
                            enb().RotateTransform(textAngle);
                            enb().TranslateTransform(-charSize.Width, 0f);
                            if (stretch)
                            {
                                // The inner scale state is restored right after DrawString, so the
                                // x scale by esu never carries over to the next character.
                                GraphicsState scaleState = enb().Save();
                                enb().TranslateTransform(position.X, position.Y);
                                enb().ScaleTransform(state.esu, 1f);
                                enb().DrawString(charText, charFont, solidBrush, 0f, 0f, format);
                                enb().Restore(scaleState);
                            }
                            else
                            {
                                enb().DrawString(charText, charFont, solidBrush, 0f, 0f, format);
                            }
                        }
                        else if (textAngle == 0f && frameAngle == 90f)
                        {
                            enb().TranslateTransform(position.X, position.Y);
                            enb().RotateTransform(-frameAngle);
                            enb().TranslateTransform(-charSize.Height, 0f);
                            if (stretch)
                            {
                                GraphicsState scaleState = enb().Save();
                                enb().TranslateTransform(position.X, position.Y);
                                enb().ScaleTransform(state.esu, 1f);
                                enb().DrawString(charText, charFont, solidBrush, 0f, 0f, format);
                                enb().Restore(scaleState);
                            }
                            else
                            {
                                enb().DrawString(charText, charFont, solidBrush, 0f, 0f, format);
                            }
                        }
                        else if (stretch)
                        {
                            GraphicsState scaleState = enb().Save();
                            enb().TranslateTransform(position.X, position.Y);
                            enb().ScaleTransform(state.esu, 1f);
                            enb().DrawString(charText, charFont, solidBrush, 0f, 0f, format);
                            enb().Restore(scaleState);
                        }
                        else
                        {
                            enb().DrawString(charText, charFont, solidBrush, position.X, position.Y, format);
                        }
                        enb().Restore(textState);
                        enb().Restore(frameState);
                    }
                    else
                    {
                        // Other text gets the same frame rotation but no text rotation. Its
                        // 270-degree case with empty esn shifts by (-blankSize.Height, 0), not the
                        // (0, blankSize.Height) used in the single-byte branch.
                        GraphicsState frameState = enb().Save();
                        if (frameAngle == 90f)
                        {
                            if (state.esn.IsEmpty)
                            {
                                enb().TranslateTransform(0f, 0f);
                                enb().RotateTransform(frameAngle);
                                enb().TranslateTransform(0f, -blankSize.Width);
                            }
                            else
                            {
                                enb().TranslateTransform(state.esn.X, state.esn.Y);
                                enb().RotateTransform(frameAngle);
                                enb().TranslateTransform(0f, -state.esn.Width);
                                position = GetAlignedPosition(state, x, y);
                            }
                        }
                        else if (frameAngle == 270f)
                        {
                            if (state.esn.IsEmpty)
                            {
                                enb().TranslateTransform(0f, 0f);
                                enb().RotateTransform(frameAngle);
                                enb().TranslateTransform(-blankSize.Height, 0f);
                            }
                            else
                            {
                                enb().TranslateTransform(state.esn.X, state.esn.Y);
                                enb().RotateTransform(frameAngle);
                                enb().TranslateTransform(-state.esn.Height, 0f);
                                position = GetAlignedPosition(state, x, y);
                            }
                        }
                        if (stretch)
                        {
                            GraphicsState scaleState = enb().Save();
                            enb().TranslateTransform(position.X, position.Y);
                            enb().ScaleTransform(state.esu, 1f);
                            enb().DrawString(charText, charFont, solidBrush, 0f, 0f, format);
                            enb().Restore(scaleState);
                        }
                        else
                        {
                            enb().DrawString(charText, charFont, solidBrush, position.X, position.Y, format);
                        }
                        enb().Restore(frameState);
                    }
                    // x advances by the measured width of the character, taken before any
                    // uppercasing in the state.esr case.
                    x += charSize.Width;
                    // A nonzero state.ess calls DrawFontRuns over the gap and adds ess to x. With
                    // ess 2 and character widths 5 and 6, the second character starts at x+7 and
                    // the third at x+15. A negative ess pulls characters closer.
                    if (state.ess != 0f)
                    {
                        float spacing = state.ess;
                        DrawFontRuns(font, color, new RectangleF(x, y, spacing, bounds.Height), format);
                        x += spacing;
                    }
                }
            }
            else
            {
                // A negative width with emv() true moves the start right by its size, so a width
                // of -8 moves x to x+8. Without emv(), x stays where it is.
                if (sizeF.Width < 0f && emv())
                {
                    x -= sizeF.Width;
                }
                // The whole-string path repeats the per-character transforms. It uses the run's
                // own font, and the measured sizeF sets the rotation offsets instead of each
                // character's size.
                PointF position = RotatePointQuarter(new PointF(x, y), 0f, 0);
                if (IsSingleByteText(text))
                {
                    GraphicsState frameState = enb().Save();
                    if (frameAngle == 90f)
                    {
                        if (state.esn.IsEmpty)
                        {
                            enb().TranslateTransform(0f, 0f);
                            enb().RotateTransform(frameAngle);
                            enb().TranslateTransform(0f, -blankSize.Width);
                        }
                        else
                        {
                            enb().TranslateTransform(state.esn.X, state.esn.Y);
                            enb().RotateTransform(frameAngle);
                            enb().TranslateTransform(0f, -state.esn.Width);
                            position = GetAlignedPosition(state, x, y);
                        }
                    }
                    else if (frameAngle == 270f)
                    {
                        if (state.esn.IsEmpty)
                        {
                            enb().TranslateTransform(0f, 0f);
                            enb().RotateTransform(frameAngle);
                            enb().TranslateTransform(0f, blankSize.Height);
                        }
                        else
                        {
                            enb().TranslateTransform(state.esn.X, state.esn.Y);
                            enb().RotateTransform(frameAngle);
                            enb().TranslateTransform(-state.esn.Height, 0f);
                            position = GetAlignedPosition(state, x, y);
                        }
                    }
                    GraphicsState textState = enb().Save();
                    // The shift after rotating uses the whole run's width, so the rotated run is
                    // placed as one block.
                    if (textAngle == 270f && frameAngle == 0f)
                    {
                        enb().TranslateTransform(position.X, position.Y);
                        enb().RotateTransform(textAngle);
                        enb().TranslateTransform(-sizeF.Width, 0f);
                        if (stretch)
                        {
                            GraphicsState scaleState = enb().Save();
                            enb().TranslateTransform(position.X, position.Y);
                            enb().ScaleTransform(state.esu, 1f);
                            enb().DrawString(text, font, solidBrush, 0f, 0f, format);
                            enb().Restore(scaleState);
                        }
                        else
                        {
                            enb().DrawString(text, font, solidBrush, 0f, 0f, format);
                        }
                    }
                    else if (textAngle == 0f && frameAngle == 90f)
                    {
                        enb().TranslateTransform(position.X, position.Y);
                        enb().RotateTransform(-frameAngle);
                        enb().TranslateTransform(-sizeF.Height, 0f);
                        if (stretch)
                        {
                            GraphicsState scaleState = enb().Save();
                            enb().TranslateTransform(position.X, position.Y);
                            enb().ScaleTransform(state.esu, 1f);
                            enb().DrawString(text, font, solidBrush, 0f, 0f, format);
                            enb().Restore(scaleState);
                        }
                        else
                        {
                            enb().DrawString(text, font, solidBrush, 0f, 0f, format);
                        }
                    }
                    else if (stretch)
                    {
                        GraphicsState scaleState = enb().Save();
                        enb().TranslateTransform(position.X, position.Y);
                        enb().ScaleTransform(state.esu, 1f);
                        enb().DrawString(text, font, solidBrush, 0f, 0f, format);
                        enb().Restore(scaleState);
                    }
                    else
                    {
                        enb().DrawString(text, font, solidBrush, position.X, position.Y, format);
                    }
                    enb().Restore(textState);
                    enb().Restore(frameState);
                }
                else
                {
                    // Non-single-byte text in this path gets only the frame transforms. Its
                    // scale-or-direct draw matches the per-character branch.
                    GraphicsState frameState = enb().Save();
                    if (frameAngle == 90f)
                    {
                        if (state.esn.IsEmpty)
                        {
                            enb().TranslateTransform(0f, 0f);
                            enb().RotateTransform(frameAngle);
                            enb().TranslateTransform(0f, -blankSize.Width);
                        }
                        else
                        {
                            enb().TranslateTransform(state.esn.X, state.esn.Y);
                            enb().RotateTransform(frameAngle);
                            enb().TranslateTransform(0f, -state.esn.Width);
                            position = GetAlignedPosition(state, x, y);
                        }
                    }
                    else if (frameAngle == 270f)
                    {
                        if (state.esn.IsEmpty)
                        {
                            enb().TranslateTransform(0f, 0f);
                            enb().RotateTransform(frameAngle);
                            enb().TranslateTransform(-blankSize.Height, 0f);
                        }
                        else
                        {
                            enb().TranslateTransform(state.esn.X, state.esn.Y);
                            enb().RotateTransform(frameAngle);
                            enb().TranslateTransform(-state.esn.Height, 0f);
                            position = GetAlignedPosition(state, x, y);
                        }
                    }
                    if (stretch)
                    {
                        GraphicsState scaleState = enb().Save();
                        enb().TranslateTransform(position.X, position.Y);
                        enb().ScaleTransform(state.esu, 1f);
                        enb().DrawString(text, font, solidBrush, 0f, 0f, format);
                        enb().Restore(scaleState);
                    }
                    else
                    {
                        enb().DrawString(text, font, solidBrush, position.X, position.Y, format);
                    }
                    // Restoring frameState removes every transform applied to this run before the
                    // width is returned.
                    enb().Restore(frameState);
                }
            }
            // The returned width is the halved width for compressed punctuation and can be
            // negative when the measurement was negative.
            return sizeF.Width;
        }
        finally
        {
            // Disposing in finally releases the per-call brush even when measuring or drawing
            // throws.
            if (solidBrush != null)
            {
                solidBrush.Dispose();
            }
        }
    }

    /// <summary>
    /// This overload draws without punctuation compression by passing false for that flag.
    /// </summary>
    private float DrawRunText(string text, DrawState state, FontHandle font, Color color, RectangleF bounds, StringFormat format)
    {
        return DrawRunText(text, state, font, color, bounds, format, false);
    }
}
