/*
 * Draws one text-showing operation: the operand strings are joined, a FontRenderer is looked up in
 * the page resources, the canvas transform is adjusted for negative font size or horizontal scale,
 * and the extracted text is handed to a StyledText for drawing. For Type 3 fonts the font renderer
 * calls back into BuildType3Graphics. That method either fills a cached glyph path or runs the
 * glyph's content through a nested PageContentRenderer on the same canvas, then fills the
 * resulting path. ShowTextString and BuildType3Graphics save the canvas state first and restore it
 * on every return path. The two dictionary helpers flatten a PDF dictionary into name-keyed
 * objects, resolving one level of indirect references.
 */
using LanvoDex.Actions;
using LanvoDex.General;
using LanvoDex.General.Render;
using LanvoDex.General.Render.Font;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Security;
using System.Security.Permissions;

internal partial class PageContentRenderer : IDisposable, IContentRenderer
{
    private void ShowTextString(string[] operands, string fontKey)
    {
        // The state is saved before any offset or matrix change, so the early returns below also
        // undo those changes.
        System.Drawing.Drawing2D.GraphicsState state = this.Canvas().Save();
        // Only for this one font key is the text offset written before the transform is altered.
        if (fontKey == PdfNamedAction.DecryptString("", 13))
        {
            this.WriteTextOffset();
        }
        if (this.transformMatrix != null)
        {
            this.ConcatenateMatrix(this.transformMatrix.Elements[0], this.transformMatrix.Elements[1], this.transformMatrix.Elements[2], this.transformMatrix.Elements[3], this.transformMatrix.Elements[4], this.transformMatrix.Elements[5]);
        }
        // When exactly one of font size and horizontal scale is negative, the glyphs are turned
        // 180 degrees and shifted by twice the font size. When both are negative, only the
        // vertical axis is mirrored. For example, size -12 with scale 100 concatenates (-1, 0, 0,
        // -1, 0, -24). A zero in either value skips both branches.
        if ((this.FontSize() < 0f && this.HorizontalScale() > 0f) || (this.FontSize() > 0f && this.HorizontalScale() < 0f))
        {
            this.ConcatenateMatrix(-1f, 0f, 0f, -1f, 0f, this.FontSize() * 2f);
        }
        else if (this.FontSize() < 0f && this.HorizontalScale() < 0f)
        {
            this.ConcatenateMatrix(1f, 0f, 0f, -1f, 0f, this.FontSize() * 2f);
        }
        // The operands are joined with no separator, so {"Hel", "lo"} becomes "Hello".
        string str = string.Join("", operands);
        // If neither the plain font name nor the suffixed name is a resource, nothing is drawn.
        if (!this.resources.ContainsKey(this.FontName()) && !this.resources.ContainsKey(this.currentFontName + PdfNamedAction.DecryptString("", 13)))
        {
            this.Canvas().Restore(state);
            return;
        }
        FontRenderer font = null;
        // The suffixed resource is preferred over the plain one when both exist.
        if (this.resources.ContainsKey(this.currentFontName + PdfNamedAction.DecryptString("", 13)))
        {
            font = this.resources.GetResource(this.FontName() + PdfNamedAction.DecryptString("", 13)) as FontRenderer;
        }
        else
        {
            font = this.resources.GetResource(this.FontName()) as FontRenderer;
        }
        // The resource can exist without being a FontRenderer; the as-cast then yields null and
        // the string is skipped.
        if (font == null)
        {
            this.Canvas().Restore(state);
            return;
        }
        // The horizontal offset is reset for each string, and the clip state is passed to the font
        // before the readiness check sets the refresh flag.
        font.HorizontalOffset = 0f;
        font.IsReady(this.IsPathClipped());
        if (font.IsReady())
        {
            font.NeedsRefresh(true);
        }
        // Both callbacks are installed before text extraction, so Type 3 glyphs are drawn through
        // BuildType3Graphics and font dictionaries are resolved through ToNamedDictionary.
        font.LoadState = new FontRenderer.FontCallback(this.BuildType3Graphics);
        font.Context = new FontContext(this.ToNamedDictionary);
        Type3Font type3Font = null;
        Matrix matrix = null;
        // The Type 3 font matrix is copied here and assigned back after drawing, so the font
        // leaves this call with the matrix values it had on entry, including null.
        if (font.fontViewer is Type3Font)
        {
            type3Font = font.fontViewer as Type3Font;
            if (type3Font != null && type3Font.FontMatrix != null)
            {
                float[] elements = type3Font.FontMatrix.Elements;
                matrix = new Matrix(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
            }
        }
        string glyphName = font.ExtractTextFromPage(this, fontKey, str);
        this.DrawGlyph(fontKey, font, glyphName, this.HasPendingText);
        if (type3Font != null)
        {
            type3Font.FontMatrix = matrix;
        }
        this.Canvas().Restore(state);
    }

    /// <summary>
    /// Callback for one Type 3 glyph. It returns null when a cached path is filled directly;
    /// otherwise it returns the graphics collected by the nested renderer.
    /// </summary>
    public Type3FontGraphics BuildType3Graphics(PdfObject charProc, PdfDictionary fontDictionary, System.Drawing.Drawing2D.Matrix fontMatrix, Type3FontGraphics cachedGraphics)
    {
        Type3FontGraphics result = null;
        System.Drawing.Drawing2D.GraphicsState state = this.Canvas().Save();
        // Before the glyph is drawn, the canvas is shifted one unit left or one unit up, depending
        // on flipHorizontal.
        if (this.flipHorizontal)
        {
            this.Canvas().TranslateTransform(-1f, 0f);
        }
        else
        {
            this.Canvas().TranslateTransform(0f, -1f);
        }
        bool useTranslate = false;
        // The font matrix is applied only when one is given and the dictionary entry is an array.
        // Its x and y scale and x offset are multiplied by the font size, and its y offset is
        // dropped. A matrix of (0.001, 0, 0, 0.001, 0, 0) at size 12 becomes (0.012, 0, 0, 0.012,
        // 0, 0) before it is combined with the canvas transform.
        if (fontMatrix != null && fontDictionary.GetItem(PdfNamedAction.DecryptString("", 0)) is PdfArray)
        {
            float[] elements = fontMatrix.Elements;
            float scaleX = elements[0] * this.FontSize();
            float scaleY = elements[3] * this.FontSize();
            float offsetX = elements[4] * this.FontSize();
            this.Canvas().Transform = MatrixHelper.Multiply(new System.Drawing.Drawing2D.Matrix(scaleX, elements[1], elements[2], scaleY, offsetX, 0f), this.Canvas().Transform);
            if (fontDictionary.GetItem(PdfNamedAction.DecryptString("", 0)) is PdfName)
            {
                string[] nameParts = (fontDictionary.GetItem(PdfNamedAction.DecryptString("", 0)) as PdfName).GetValue().Split(new char[] { '-' });
                if (nameParts[nameParts.Length - 1] == PdfNamedAction.DecryptString("", 0))
                {
                    useTranslate = true;
                }
            }
        }
        // A new cache is passed to the nested renderer in both resource positions.
        ResourceCache resource = new ResourceCache();
        PageContentRenderer renderer = null;
        // A cached, non-empty path is filled with the nonzero winding rule and the method returns
        // null without rendering. Other cached graphics have their content elements replayed by a
        // nested renderer.
        if (cachedGraphics != null)
        {
            if (cachedGraphics.Type3FontData is System.Drawing.Drawing2D.GraphicsPath)
            {
                System.Drawing.Drawing2D.GraphicsPath path = cachedGraphics.Type3FontData as System.Drawing.Drawing2D.GraphicsPath;
                if (path != null && path.PointCount > 0)
                {
                    this.FillOrStrokePath(System.Drawing.Drawing2D.FillMode.Winding, path, useTranslate);
                    this.Canvas().Restore(state);
                    return result;
                }
            }
            else
            {
                renderer = new PageContentRenderer(cachedGraphics.ContentElements, resource, this.Canvas(), this.PageContext(), false, resource);
                renderer.Type3Graphics(cachedGraphics);
            }
        }
        else
        {
            // Without a cache, the character procedure is serialized and parsed into content bytes
            // for the nested renderer.
            ContentStream textInstructionTransform = charProc as ContentStream;
            textInstructionTransform.WriteObjectTree();
            byte[] content = new ContentStreamParser(textInstructionTransform.GetBuffer().ToArray()).Parse();
            renderer = new PageContentRenderer(content, resource, this.Canvas(), this.PageContext(), false, resource);
        }
        // The nested renderer is linked to this one as its parent and flagged as inline image and
        // Type 3 font, while this renderer is flagged as a transparency group.
        renderer.ParentRenderer(this);
        this.IsTransparencyGroup(true);
        renderer.IsInlineImage(true);
        renderer.IsType3Font(true);
        // Bicubic interpolation is used only while the glyph renders; the previous mode is
        // restored right after.
        System.Drawing.Drawing2D.InterpolationMode interpolationMode = this.Canvas().InterpolationMode;
        this.Canvas().InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
        renderer.RenderElements();
        this.Canvas().InterpolationMode = interpolationMode;
        result = renderer.Type3Graphics();
        // A non-empty path produced by the glyph is filled here with the same winding rule and
        // translate choice.
        if (result != null && result.Type3FontData is System.Drawing.Drawing2D.GraphicsPath)
        {
            System.Drawing.Drawing2D.GraphicsPath glyphPath = result.Type3FontData as System.Drawing.Drawing2D.GraphicsPath;
            if (glyphPath != null && glyphPath.PointCount > 0)
            {
                this.FillOrStrokePath(System.Drawing.Drawing2D.FillMode.Winding, glyphPath, useTranslate);
            }
        }
        this.Canvas().Restore(state);
        return result;
    }

    /// <summary>
    /// The previously drawn StyledText is kept in clipPath. Its XPosition advances the current
    /// point vertically when the font name matches, otherwise horizontally, before it is replaced
    /// by a new StyledText built from the current text state and drawn.
    /// </summary>
    private void DrawGlyph(string fontKey, FontRenderer font, string text, bool pendingText)
    {
        if (this.clipPath != null)
        {
            if (font.HasMatchingFontName())
            {
                this.currentPoint.Y += this.clipPath.XPosition;
            }
            else
            {
                this.currentPoint.X += this.clipPath.XPosition;
            }
            this.clipPath = null;
        }
        StyledText styledText = new StyledText(text);
        styledText.Font = font;
        styledText.FontSize = this.FontSize();
        styledText.ScalePercent = this.horizontalScale;
        styledText.CharacterSpacing = this.characterSpacing2;
        styledText.HorizontalScale = this.fontSize;
        styledText.IsHidden = this.hasLineWidth;
        styledText.IsJustified = this.isStroked;
        this.clipPath = styledText;
        // An empty fill color falls back to black.
        if (this.FillColor() != System.Drawing.Color.Empty)
        {
            this.clipPath.Color = this.FillColor();
        }
        else
        {
            this.clipPath.Color = System.Drawing.Color.Black;
        }
        this.clipPath.WordSpacing = this.TextLeading();
        this.clipPath.Draw(this.Canvas(), this, pendingText);
        // The pending-text flag is cleared after drawing, so only the first string drawn while it
        // is set receives it.
        if (this.HasPendingText)
        {
            this.HasPendingText = false;
        }
    }

    /// <summary>
    /// Looks up the key, resolves a reference to a dictionary, and copies each entry, resolving
    /// reference values one level deep. A null source, a missing key, or a value that is not a
    /// dictionary gives an empty dictionary.
    /// </summary>
    private Dictionary<string, object> ToNamedDictionary(PdfDictionary source, string key)
    {
        Dictionary<string, object> dictionary = new Dictionary<string, object>();
        if (source != null)
        {
            PdfObject item = source.GetItem(key);
            if (item != null)
            {
                PdfDictionary resolved = item as PdfDictionary;
                if (item is PdfReference)
                {
                    resolved = ((PdfReference)item).GetObject() as PdfDictionary;
                }
                if (resolved != null)
                {
                    foreach (KeyValuePair<PdfName, PdfObject> current in resolved.Items())
                    {
                        if (current.Value is PdfReference)
                        {
                            dictionary.Add(current.Key.GetValue(), ((PdfReference)current.Value).GetObject());
                        }
                        else
                        {
                            dictionary.Add(current.Key.GetValue(), current.Value);
                        }
                    }
                }
            }
        }
        return dictionary;
    }

    /// <summary>
    /// Flattens the source directly, resolving reference values one level deep; references nested
    /// inside resolved objects are left as they are. A null source gives an empty dictionary.
    /// </summary>
    private Dictionary<string, object> ToDictionary(PdfDictionary source)
    {
        Dictionary<string, object> dictionary = new Dictionary<string, object>();
        if (source != null)
        {
            foreach (KeyValuePair<PdfName, PdfObject> current in source.Items())
            {
                if (current.Value is PdfReference)
                {
                    dictionary.Add(current.Key.GetValue(), ((PdfReference)current.Value).GetObject());
                }
                else
                {
                    dictionary.Add(current.Key.GetValue(), current.Value);
                }
            }
        }
        return dictionary;
    }
}
