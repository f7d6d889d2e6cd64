/*
 * Renders a Type 3 glyph by running its character procedure through a child PageRenderer on the
 * same Graphics, and builds the text pens that draw strings. RenderType3Glyph saves the graphics
 * state and applies the font matrix scaled by the font size. It then either fills a cached glyph
 * path directly or renders content elements and fills the path the child produced, restoring the
 * state on both return paths. Two helpers turn PDF dictionaries into string-keyed dictionaries
 * with references resolved.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;
using LanvoDex.General.Render.Font;

internal partial class PageRenderer : IDisposable, IRenderTarget
{
    /// <summary>
    /// Returns the Type3FontGraphics the child renderer built, or null when a non-empty cached path
    /// was filled directly; fontSize is overwritten with the current font size before any drawing.
    /// </summary>
    public Type3FontGraphics RenderType3Glyph(PdfObject charProc, PdfDictionary fontDictionary, Matrix fontMatrix, Type3FontGraphics cachedGraphics, ref float fontSize)
    {
        Type3FontGraphics result = null;
        // Saved here so the shift and font matrix below are undone by Restore on both return
        // paths.
        GraphicsState state = GetGraphics().Save();
        fontSize = GetFontSize();

        // Shifts the origin by one unit before the font matrix is applied: along x when skipped,
        // along y otherwise.
        if (IsSkipped)
        {
            GetGraphics().TranslateTransform(-1f, 0f);
        }
        else
        {
            GetGraphics().TranslateTransform(0f, -1f);
        }

        bool matchesStyle = false;
        if (fontMatrix != null && fontDictionary.Get(PdfNamedAction.DecryptString("", 16)) is PdfArray)
        {
            // Only a, b, c, d and e are used: a, d and e are multiplied by the font size, and f is
            // replaced by 0. With a=0.001 and size 12, the x scale becomes 0.012.
            float[] elements = fontMatrix.Elements;
            float scaleX = elements[0] * GetFontSize();
            float scaleY = elements[3] * GetFontSize();
            float offsetX = elements[4] * GetFontSize();
            // Prepended to the current transform, so glyph space passes through the scaled font
            // matrix before the page transform.
            GetGraphics().Transform = MatrixHelper.Multiply(new Matrix(scaleX, elements[1], elements[2], scaleY, offsetX, 0f), GetGraphics().Transform);

            if (fontDictionary.Get(PdfNamedAction.DecryptString("", 16)) is PdfName)
            {
                // The name is split on '-' and only its last segment is compared; the outcome is
                // passed to FillGlyphPath.
                string[] parts = (fontDictionary.Get(PdfNamedAction.DecryptString("", 16)) as PdfName).GetValue().Split(new char[] { '-' });
                if (parts[parts.Length - 1] == PdfNamedAction.DecryptString("", 16))
                {
                    matchesStyle = true;
                }
            }
        }

        // An empty ResourceDictionary2 is used when this renderer has no resources or no items, so
        // the child never receives null.
        ResourceDictionary2 resources = new ResourceDictionary2();
        if (GetResources() != null && GetResources().GetItems().Count > 0)
        {
            resources = GetResources();
        }

        PageRenderer renderer = null;
        // Without a cache, the character procedure must be a PdfStream; it is decompressed and
        // parsed into content elements for a new child.
        if (cachedGraphics == null)
        {
            PdfStream stream = charProc as PdfStream;
            stream.Decompress();
            PdfContentStream content = new PdfContentStream(stream.GetData().ToArray());
            renderer = new PageRenderer(content.GetElements(), resources, GetGraphics(), GetDocument(), false, resources);
        }
        else
        {
            GraphicsPath cachedPath = cachedGraphics.Type3FontData as GraphicsPath;
            // A cached outline that has points is filled straight away, and no child is rendered.
            if (cachedPath != null && cachedPath.PointCount != 0)
            {
                FillGlyphPath(FillMode.Winding, cachedPath, matchesStyle);
                GetGraphics().Restore(state);
                return result;
            }
            renderer = new PageRenderer(cachedGraphics.ContentElements, resources, GetGraphics(), GetDocument(), false, resources);
            renderer.SetType3Graphics(cachedGraphics);
        }

        // The child shares this renderer's Graphics and copies its fill and stroke state.
        renderer.SetParent(this);
        SetGlyphMode(true);
        renderer.SetInType3Glyph(true);
        renderer.SetNestedRendering(true);
        renderer.GetState().SetFill(GetState().GetFill());
        renderer.GetState().SetStroke(GetState().GetStroke());

        // Interpolation is raised only for the child's Render call and is put back afterwards.
        InterpolationMode interpolation = GetGraphics().InterpolationMode;
        GetGraphics().InterpolationMode = InterpolationMode.HighQualityBicubic;
        renderer.Render();
        GetGraphics().InterpolationMode = interpolation;

        result = renderer.GetType3Graphics();
        // Only a path result with points is filled; any other Type3FontData is returned unfilled.
        if (result != null && result.Type3FontData is GraphicsPath)
        {
            GraphicsPath path = result.Type3FontData as GraphicsPath;
            if (path != null && path.PointCount != 0)
            {
                FillGlyphPath(FillMode.Winding, path, matchesStyle);
            }
        }

        GetGraphics().Restore(state);
        return result;
    }

    /// <summary>
    /// Before a new pen replaces the previous one, its advance is added to CurrentPosition. It
    /// moves along Y for vertical fonts and along X otherwise, so each string starts where the last
    /// one ended.
    /// </summary>
    private void ApplyPaint(string operatorName, FontResource font, string text, bool clip)
    {
        if (CurrentPen != null)
        {
            if (font.IsVertical())
            {
                CurrentPosition.Y += CurrentPen.GetAdvance();
            }
            else
            {
                CurrentPosition.X += CurrentPen.GetAdvance();
            }
            CurrentPen = null;
        }

        ClipPath2 pen = new ClipPath2(text);
        pen.SetFont(font);
        pen.SetFontSize(GetFontSize());
        pen.SetHorizontalScale(ScaleX);
        pen.SetAdvance(TextAdvance);
        pen.SetLineWidth(lineWidth2);
        pen.SetUseDash(UseDash);
        pen.SetEvenOdd(EvenOddFill);
        pen.SetStroked(IsStroked);
        pen.SetRenderMode(GetRenderingMode());
        CurrentPen = pen;

        // An empty fill colour falls back to black.
        if (GetFillColor() != Color.Empty)
        {
            CurrentPen.SetColor(GetFillColor());
        }
        else
        {
            CurrentPen.SetColor(Color.Black);
        }

        CurrentPen.SetInType3Glyph(GetInType3Glyph());
        CurrentPen.Draw(GetGraphics(), this, clip);

        // Any pending flush is cleared once the string has been drawn.
        if (IsPendingFlush)
        {
            IsPendingFlush = false;
        }
    }

    /// <summary>
    /// Resolves the entry at key, either directly or through one reference, and copies its items
    /// into a string-keyed dictionary. A null dictionary, a missing entry or a non-dictionary value
    /// gives an empty result.
    /// </summary>
    private Dictionary<string, object> GetNestedDictionary(PdfDictionary dictionary, string key)
    {
        Dictionary<string, object> result = new Dictionary<string, object>();
        if (dictionary == null)
        {
            return result;
        }

        PdfObject value = dictionary.Get(key);
        if (value == null)
        {
            return result;
        }

        PdfDictionary nested;
        if (value is PdfReference)
        {
            nested = (value as PdfReference).Target() as PdfDictionary;
        }
        else
        {
            nested = value as PdfDictionary;
        }

        if (nested == null)
        {
            return result;
        }

        foreach (KeyValuePair<PdfName, PdfObject> entry in nested.GetItems())
        {
            if (entry.Value is PdfReference)
            {
                // Reference values are replaced by their targets; Dictionary.Add throws if two
                // keys give the same string.
                result.Add(entry.Key.GetValue(), (entry.Value as PdfReference).Target());
            }
            else
            {
                result.Add(entry.Key.GetValue(), entry.Value);
            }
        }
        return result;
    }

    /// <summary>
    /// Makes the same copy as GetNestedDictionary, but over the given dictionary itself; null gives
    /// an empty result.
    /// </summary>
    private Dictionary<string, object> ToPlainDictionary(PdfDictionary dictionary)
    {
        Dictionary<string, object> result = new Dictionary<string, object>();
        if (dictionary == null)
        {
            return result;
        }

        foreach (KeyValuePair<PdfName, PdfObject> entry in dictionary.GetItems())
        {
            if (entry.Value is PdfReference)
            {
                result.Add(entry.Key.GetValue(), (entry.Value as PdfReference).Target());
            }
            else
            {
                result.Add(entry.Key.GetValue(), entry.Value);
            }
        }
        return result;
    }
}
