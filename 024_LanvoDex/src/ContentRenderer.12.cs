/*
 * Renders Type 3 font glyphs and text runs, and turns PDF dictionaries into string-keyed maps.
 * RenderGlyph either paints a cached glyph path directly or runs a nested ContentRenderer over the
 * glyph's content. That nested renderer takes this renderer's state and context, builds the glyph
 * graphics, and RenderGlyph paints the resulting path, restoring the saved graphics state before
 * each return. ShowText moves the current point past the previous text region before building and
 * drawing a new one from the current text state. The dictionary helpers resolve indirect
 * references one level deep.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;
using LanvoDex.General.Render.Font;

internal partial class ContentRenderer : IDisposable, IDrawingOptions
{
    public Type3FontGraphics RenderGlyph(PdfObject glyphStream, PdfDictionary fontDictionary, Matrix fontMatrix, Type3FontGraphics cachedGlyph, ref float width)
    {
        Type3FontGraphics paintedType3FontData = null;
        // The state is saved before the transform below is changed, so restoring it at each return
        // undoes the glyph scaling.
        GraphicsState graphicsState = GetGraphics().Save();
        width = Thickness();
        bool knockout = false;

        // The glyph transform is changed only when a font matrix is given and the looked-up font
        // dictionary entry is an array.
        if (fontMatrix != null && fontDictionary.GetValue(PdfNamedAction.DecryptString("", 18)) is PdfArray)
        {
            float[] elements = fontMatrix.Elements;
            float scaleX = elements[0] * Thickness();
            float scaleY = elements[3] * Thickness();
            float offsetX = elements[4] * Thickness();
            // The scale and x-offset of the font matrix are multiplied by Thickness(), and the
            // y-offset is dropped. For example, elements [0.001, 0, 0, 0.001, 5, 7] with
            // Thickness() 12 give [0.012, 0, 0, 0.012, 60, 0], which is then applied before the
            // current transform.
            GetGraphics().Transform = MatrixUtil.Multiply(new Matrix(scaleX, elements[1], elements[2], scaleY, offsetX, 0f), GetGraphics().Transform);

            if (fontDictionary.GetValue(PdfNamedAction.DecryptString("", 18)) is PdfName)
            {
                // The entry's encoded name is split on hyphens, and knockout is set only when the
                // last segment equals the looked-up string.
                string[] values = (fontDictionary.GetValue(PdfNamedAction.DecryptString("", 18)) as PdfName).EncodedName().Split(new char[] { '-' });
                if (values[values.Length - 1] == PdfNamedAction.DecryptString("", 18))
                {
                    knockout = true;
                }
            }
        }

        // The glyph falls back to an empty resource set unless Dash() returns a non-empty one.
        ResourceDictionary2 resources = new ResourceDictionary2();
        if (Dash() != null && Dash().GetItems().Count > 0)
        {
            resources = Dash();
        }

        ContentRenderer renderer = null;
        // With no cache, the glyph stream is decoded and parsed afresh. With a cached path, the
        // path is painted directly. With any other cache, its stored content elements are
        // replayed.
        if (cachedGlyph == null)
        {
            MetadataStream stream = glyphStream as MetadataStream;
            stream.Decode();
            ByteContentStream content = new ByteContentStream(stream.GetData().ToArray());
            renderer = new ContentRenderer(content.GetContentElements(), resources, GetGraphics(), GetPage(), false, resources);
        }
        else if (cachedGlyph.Type3FontData is GraphicsPath)
        {
            GraphicsPath cachedPath = cachedGlyph.Type3FontData as GraphicsPath;
            if (cachedPath != null && cachedPath.PointCount != 0)
            {
                PaintPath(FillMode.Winding, cachedPath, knockout);
                GetGraphics().Restore(graphicsState);
                // This early return passes back null, not the cached glyph, so the caller receives
                // no new glyph data.
                return paintedType3FontData;
            }
        }
        else
        {
            renderer = new ContentRenderer(cachedGlyph.ContentElements, resources, GetGraphics(), GetPage(), false, resources);
            renderer.SetType3Graphics(cachedGlyph);
        }

        // The nested renderer needs this renderer's state, context type and inheritable resources
        // so that the glyph is drawn as part of the current page.
        renderer.CopyStateFrom(this);
        SetGlyphMode(true);
        renderer.SetContentGraphics(true);
        renderer.SetIsType3Context(true);
        renderer.GetContext().SetContextType(GetContext().GetContextType());
        renderer.GetContext().SetInheritableResources(GetContext().GetInheritableResources());

        InterpolationMode interpolationMode = GetGraphics().InterpolationMode;
        // Bicubic interpolation is set only while the glyph graphics are built, then the previous
        // mode is put back.
        GetGraphics().InterpolationMode = InterpolationMode.HighQualityBicubic;
        renderer.CreateType3Graphics();
        GetGraphics().InterpolationMode = interpolationMode;

        paintedType3FontData = renderer.GetType3Graphics();
        if (paintedType3FontData != null && paintedType3FontData.Type3FontData is GraphicsPath)
        {
            GraphicsPath path = paintedType3FontData.Type3FontData as GraphicsPath;
            if (path != null && path.PointCount != 0)
            {
                PaintPath(FillMode.Winding, path, knockout);
            }
        }

        GetGraphics().Restore(graphicsState);
        return paintedType3FontData;
    }

    private void ShowText(string operatorValue, FontResource font, string stringText, bool drawNow)
    {
        if (clipRegion != null)
        {
            // The previous region's advance is added along Y for vertical fonts and along X
            // otherwise, so each new run starts where the last one ended.
            if (font.IsVertical())
            {
                currentPoint.Y += clipRegion.GetAdvance();
            }
            else
            {
                currentPoint.X += clipRegion.GetAdvance();
            }

            clipRegion = null;
        }

        ClipRegion region = new ClipRegion(stringText);
        region.SetFont(font);
        region.SetFontSize(Thickness());
        region.SetHorizontalScaling(horizontalScaling);
        region.SetCharacterSpacing(characterSpacing2);
        region.SetLineWidth(lineWidth2);
        region.SetForceRender(forceRender);
        region.SetStrokeEnabled(isStrokeEnabled);
        region.SetClipTextMode(clipTextMode);
        region.SetTransform(GetCurrentTransform());
        clipRegion = region;

        // Color.Empty from Tint() means no colour is set, so the text is drawn black.
        if (Tint() != Color.Empty)
        {
            clipRegion.SetColor(Tint());
        }
        else
        {
            clipRegion.SetColor(Color.Black);
        }

        clipRegion.SetTextMatrix(GetTextMatrix());
        clipRegion.Draw(GetGraphics(), this, drawNow);

        if (IsPathOpen)
        {
            IsPathOpen = false;
        }
    }

    private Dictionary<string, object> ToNamedDictionary(PdfDictionary dictionary, string key)
    {
        Dictionary<string, object> result = new Dictionary<string, object>();
        // An empty map is returned for a null dictionary, a missing key, or a value that does not
        // resolve to a dictionary.
        if (dictionary == null)
        {
            return result;
        }

        PdfObject value = dictionary.GetValue(key);
        if (value == null)
        {
            return result;
        }

        PdfDictionary child;
        if (value is PdfReference)
        {
            child = (value as PdfReference).Resolve() as PdfDictionary;
        }
        else
        {
            child = value as PdfDictionary;
        }

        if (child == null)
        {
            return result;
        }

        foreach (KeyValuePair<PdfName, PdfObject> entry in child.GetEntries())
        {
            if (entry.Value is PdfReference)
            {
                // Only one level of reference is resolved. Add throws if two entries share an
                // encoded name.
                result.Add(entry.Key.EncodedName(), (entry.Value as PdfReference).Resolve());
            }
            else
            {
                result.Add(entry.Key.EncodedName(), entry.Value);
            }
        }

        return result;
    }

    private Dictionary<string, object> ToDictionary(PdfDictionary dictionary)
    {
        // This is the same conversion as ToNamedDictionary but applied to the dictionary itself,
        // with an empty map for null input.
        Dictionary<string, object> result = new Dictionary<string, object>();
        if (dictionary == null)
        {
            return result;
        }

        foreach (KeyValuePair<PdfName, PdfObject> entry in dictionary.GetEntries())
        {
            if (entry.Value is PdfReference)
            {
                result.Add(entry.Key.EncodedName(), (entry.Value as PdfReference).Resolve());
            }
            else
            {
                result.Add(entry.Key.EncodedName(), entry.Value);
            }
        }

        return result;
    }
}
