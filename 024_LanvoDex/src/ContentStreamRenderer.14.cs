/*
 * Draws glyphs and text for a page, and turns PDF dictionaries into maps keyed by name.
 * RenderGlyph runs a glyph's content stream in a nested ContentStreamRenderer that shares this
 * renderer's canvas, page and resource bag, then fills any outline path the nested run reports.
 * SetStroke moves the current point past the previous text run, then builds and draws a new run
 * from the current text settings. The two dictionary helpers resolve one level of indirect
 * references in the values they copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing.Drawing2D;
using LanvoDex.General.Render.Font;
using LanvoDex.General.Render;
using LanvoDex.Graphics;
using System.IO;
using System.Drawing;
using LanvoDex.Xfa;

    internal partial class ContentStreamRenderer : IDisposable, IPageStyle
    {
        /// <summary>
        /// Saves the canvas state and restores it before either return, so the font-matrix
        /// transform stays local to this glyph. The return value is null when a cached non-empty
        /// path is filled directly; otherwise it is whatever the nested renderer reports.
        /// matrixYScale is always set to Offset.
        /// </summary>
        public Type3FontGraphics RenderGlyph(PdfObject fontObj, PdfDictionary fontDict, Matrix fontMatrix, Type3FontGraphics type3FontGraphics, ref float matrixYScale)
        {
            Type3FontGraphics fontGraphics = null;
            GraphicsState state = Canvas().Save();
            matrixYScale = Offset;
            bool isType0 = false;
            // The font matrix is applied only when the dictionary has a /DescendantFonts array.
            // For example, elements [0.001, 0, 0, 0.001, 5, 7] with Offset 12 give scale 0.012 on
            // both axes and x-offset 60; the y-offset is always forced to 0.
            if (fontMatrix != null && fontDict.GetItem("/DescendantFonts") is PdfArray)
            {
                float[] elements = fontMatrix.Elements;
                float scaleX = elements[0] * Offset;
                float scaleY = elements[3] * Offset;
                float offsetX = elements[4] * Offset;
                Canvas().Transform = TransformHelper.Multiply(new Matrix(scaleX, elements[1], elements[2], scaleY, offsetX, 0f), Canvas().Transform);
                if (fontDict.GetItem("/Subtype") is PdfName)
                {
                    // isType0 is set when the last hyphen-separated piece of the subtype name is
                    // "Type0"; the flag is passed on to both path fills below.
                    string[] subtypeParts = (fontDict.GetItem("/Subtype") as PdfName).GetName().Split('-');
                    if (subtypeParts[subtypeParts.Length - 1] == "Type0")
                    {
                        isType0 = true;
                    }
                }
            }
            // The nested renderer gets Background as its resources only when Background has
            // entries; otherwise it gets a new empty bag.
            PropertyBag2 block = new PropertyBag2();
            if (Background != null && Background.Entries().Count > 0)
            {
                block = Background;
            }
            ContentStreamRenderer cons = null;
            // With no cached graphics, fontObj is read as a PdfStream, and WriteValue runs before
            // its bytes are parsed into operations.
            if (type3FontGraphics == null)
            {
                PdfStream fontDes = fontObj as PdfStream;
                fontDes.WriteValue();
                ContentStreamParser des = new ContentStreamParser(fontDes.Stream.ToArray());
                cons = new ContentStreamRenderer(des.ParseOperations(), block, Canvas(), Page(), false, block);
            }
            else if (type3FontGraphics.Type3FontData is GraphicsPath)
            {
                // A cached non-empty path is filled at once, skipping the nested renderer.
                GraphicsPath cachedPath = type3FontGraphics.Type3FontData as GraphicsPath;
                if (cachedPath != null && cachedPath.PointCount != 0)
                {
                    FillPathWithPattern(FillMode.Winding, cachedPath, isType0);
                    Canvas().Restore(state);
                    return fontGraphics;
                }
            }
            else
            {
                // Otherwise the cached content elements are replayed, and the cached object is
                // handed to the nested renderer.
                cons = new ContentStreamRenderer(type3FontGraphics.ContentElements, block, Canvas(), Page(), false, block);
                cons.Type3Graphics2(type3FontGraphics);
            }
            // The inherited draw state is swapped crosswise: the child's current state becomes the
            // parent's inherited state, and the child's inherited state becomes the parent's
            // current state.
            cons.SetParentRenderer(this);
            IsFormContent(true);
            cons.IsPatternFill(true);
            cons.InTextBlock(true);
            cons.DrawState().CurrentState(DrawState().GetInheritedState());
            cons.DrawState().SetInheritedState(DrawState().CurrentState());
            InterpolationMode interpolationMode = Canvas().InterpolationMode;
            // High-quality bicubic interpolation applies only while the nested renderer runs; the
            // previous mode is put back right after.
            Canvas().InterpolationMode = InterpolationMode.HighQualityBicubic;
            cons.ApplyColorsToResources();
            Canvas().InterpolationMode = interpolationMode;
            fontGraphics = cons.Type3Graphics2();
            if (fontGraphics != null && fontGraphics.Type3FontData is GraphicsPath)
            {
                GraphicsPath glyphPath = fontGraphics.Type3FontData as GraphicsPath;
                if (glyphPath != null && glyphPath.PointCount != 0)
                {
                    FillPathWithPattern(FillMode.Winding, glyphPath, isType0);
                }
            }
            Canvas().Restore(state);
            return fontGraphics;
        }

        /// <summary>
        /// The pending run's advance is added to Y for vertical fonts and to X otherwise, then the
        /// new run replaces it. Its color is Tint when one is set, and black otherwise.
        /// </summary>
        private void SetStroke(string charName, FontCatalog font, string unicode, bool getWidthFromSystem)
        {
            if (ActiveResources != null)
            {
                if (font.IsVertical())
                {
                    currentPointValue.Y += ActiveResources.CurrentX();
                }
                else
                {
                    currentPointValue.X += ActiveResources.CurrentX();
                }
                ActiveResources = null;
            }
            TextRun4 textRun = new TextRun4(unicode);
            textRun.SetFont(font);
            textRun.SetOffset(Offset);
            textRun.SetLineWidth(lineWidth2);
            textRun.SetWordSpacing(WordSpacing);
            textRun.SetTextRise(TextRise);
            textRun.SetRendering(isRendering);
            textRun.SetFillPending(FillPending);
            textRun.SetClipping(IsClipping);
            textRun.SetFill(FillColor());
            ActiveResources = textRun;
            if (Tint != Color.Empty)
            {
                ActiveResources.SetColor(Tint);
            }
            else
            {
                ActiveResources.SetColor(Color.Black);
            }
            ActiveResources.SetFontSize(FontSize());
            ActiveResources.Draw(Canvas(), this, getWidthFromSystem);
            // The transform-changed flag is cleared once the run has been drawn.
            if (HasTransformChanged)
            {
                HasTransformChanged = false;
            }
        }

        /// <summary>
        /// Returns an empty map when the dictionary is null, the key is missing, or the value does
        /// not resolve to a dictionary. Only one level of indirect reference is followed, both for
        /// the value itself and for each entry.
        /// </summary>
        private Dictionary<string, object> ToNamedDictionary(PdfDictionary dictionary, string key)
        {
            Dictionary<string, object> result = new Dictionary<string, object>();
            if (dictionary == null)
            {
                return result;
            }
            PdfObject value = dictionary.GetItem(key);
            if (value == null)
            {
                return result;
            }
            PdfDictionary inner;
            if (value is IndirectReference)
            {
                inner = (value as IndirectReference).GetInnerObject() as PdfDictionary;
            }
            else
            {
                inner = value as PdfDictionary;
            }
            if (inner == null)
            {
                return result;
            }
            foreach (KeyValuePair<PdfName, PdfObject> entry in inner.GetDictionary())
            {
                if (entry.Value is IndirectReference)
                {
                    result.Add(entry.Key.GetName(), (entry.Value as IndirectReference).GetInnerObject());
                }
                else
                {
                    result.Add(entry.Key.GetName(), entry.Value);
                }
            }
            return result;
        }

        /// <summary>
        /// Works like ToNamedDictionary but copies the given dictionary itself, with no key lookup.
        /// </summary>
        private Dictionary<string, object> ToDictionary(PdfDictionary dictionary)
        {
            Dictionary<string, object> result = new Dictionary<string, object>();
            if (dictionary == null)
            {
                return result;
            }
            foreach (KeyValuePair<PdfName, PdfObject> entry in dictionary.GetDictionary())
            {
                if (entry.Value is IndirectReference)
                {
                    result.Add(entry.Key.GetName(), (entry.Value as IndirectReference).GetInnerObject());
                }
                else
                {
                    result.Add(entry.Key.GetName(), entry.Value);
                }
            }
            return result;
        }
    }
