/*
 * Partial canvas code that saves and restores graphics state, sets clipping and transparency, and
 * writes pen, brush, font and color-space settings into the content stream. Save copies the
 * current matrix, brush, pen, font, color space and text settings into a PdfGraphicsState and
 * pushes it onto graphicsStateStack. PopState copies those values back into the fields.
 * ApplyAllState picks a color space, then applies the pen, brush and font. ApplyFont and
 * SetTransparency look up resource names through resourceProvider. SetSize flushes the stream and
 * resets every field, which drops the whole state stack.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex;
using LanvoDex.ColorSpace;

namespace LanvoDex.Graphics
{
    public sealed partial class PdfCanvas
    {
        /// <summary>
        /// Pushes a snapshot that holds a duplicate of the matrix, so later transforms do not
        /// change it. If content is pending, a new layer is started and the flag is cleared first.
        /// SetFillRule is written on every call.
        /// </summary>
        public PdfGraphicsState Save()
        {
            PdfGraphicsState state = new PdfGraphicsState(this, Matrix.Duplicate());
            state.Brush = brush;
            state.Pen = pen;
            state.Font = currentFont;
            state.ColorSpace = colorSpace;
            state.CharacterSpacing = characterSpacing;
            state.WordSpacing = charSpacing;
            state.TextScaling = textScalePercent;
            state.TextRenderingMode = textRenderingMode;
            graphicsStateStack.Push(state);
            if (HasPendingContent)
            {
                contentStream.StartLayer();
                HasPendingContent = false;
            }
            contentStream.SetFillRule();
            return state;
        }

        /// <summary>
        /// Does nothing on an empty stack; otherwise pops one state and restores its fields.
        /// </summary>
        public void Restore()
        {
            if (graphicsStateStack.Count > 0)
            {
                PopState();
            }
        }
        /// <summary>
        /// Throws if the state is null or belongs to another canvas, and returns quietly if it is
        /// no longer on the stack. Otherwise it pops down to and including the given state. With
        /// the stack A, B, C (C on top), Restore(B) pops C and then B, leaves A, and ends with the
        /// values captured when B was saved.
        /// </summary>
        public void Restore(PdfGraphicsState state)
        {
            if (state == null)
            {
                throw new ArgumentNullException("state");
            }
            if (state.Graphics != this)
            {
                throw new ArgumentException("Invalid or already used state object.", "state");
            }
            if (!graphicsStateStack.Contains(state))
            {
                return;
            }
            while (graphicsStateStack.Count != 0)
            {
                PdfGraphicsState state2 = PopState();
                if (state2 == state)
                {
                    break;
                }
            }
        }

        public void SetClip(RectangleF rectangle)
        {
            SetClip(rectangle, PdfFillMode.Winding);
        }
        /// <summary>
        /// Writes the rectangle and then passes whether the mode is Alternate, so Winding gives
        /// false.
        /// </summary>
        public void SetClip(RectangleF rectangle, PdfFillMode mode)
        {
            contentStream.AppendRectangle(rectangle);
            contentStream.SetLineDashPattern(mode == PdfFillMode.Alternate);
        }
        /// <summary>
        /// Uses the fill mode stored on the path itself.
        /// </summary>
        public void SetClip(PdfPath path)
        {
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }
            SetClip(path, path.FillMode);
        }
        public void SetClip(PdfPath path, PdfFillMode mode)
        {
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }
            // Writes the path's outline before the mode, just as the rectangle overload does.
            this.ProcessPath(path);
            contentStream.SetLineDashPattern(mode == PdfFillMode.Alternate);
        }

        public void SetTransparency(float alpha)
        {
            SetTransparency(alpha, alpha, PdfBlendMode.Normal);
        }
        public void SetTransparency(float alphaPen, float alphaBrush)
        {
            SetTransparency(alphaPen, alphaBrush, PdfBlendMode.Normal);
        }
        /// <summary>
        /// The dictionary is created on first use and keyed by all three arguments. Repeated calls
        /// with equal values therefore reuse one PdfTransparencyState object when asking for its
        /// resource name. ResetState clears the cache.
        /// </summary>
        public void SetTransparency(float alphaPen, float alphaBrush, PdfBlendMode blendMode)
        {
            if (resourceEntries == null)
            {
                resourceEntries = new Dictionary<ResourceKey, PdfTransparencyState>();
            }
            PdfTransparencyState item = null;
            ResourceKey key = new ResourceKey(alphaPen, alphaBrush, blendMode);
            if (!resourceEntries.ContainsKey(key))
            {
                item = new PdfTransparencyState(alphaPen, alphaBrush, blendMode);
                resourceEntries[key] = item;
            }
            else
            {
                item = resourceEntries[key];
            }
            sprិ name = resourceProvider.Invoke().GetResourceName(item);
            PdfStreamWriter streamWriter = StreamWriter;
            streamWriter.WriteNameChecked(name);
        }

        /// <summary>
        /// Text for a PdfFont, or for a TrueType font that is not Unicode, goes through PdfFont.ᜀ.
        /// Any other font, including null, returns the text unchanged.
        /// </summary>
        internal static string EncodeText(PdfFontBase font, string text)
        {
            PdfTrueTypeFont trueTypeFont = font as PdfTrueTypeFont;
            if (font is PdfFont || (trueTypeFont != null && !trueTypeFont.Unicode))
            {
                text = PdfFont.ᜀ(text);
            }
            return text;
        }
        /// <summary>
        /// Returns the canvas to its starting values: RGB color space, Fill rendering mode, no pen,
        /// brush, font or matrix, and an empty state stack. It also rebuilds canvasBounds from Size
        /// and registers the name "BT" with the resource provider.
        /// </summary>
        private void ResetState()
        {
            HasPendingContent = false;
            pen = null;
            brush = null;
            currentFont = null;
            colorSpace = PdfColorSpace.RGB;
            colorSpaceApplied = false;
            matrix = null;
            textRenderingMode = TextRenderingMode.Fill;
            characterSpacing = -1f;
            charSpacing = -1f;
            textScalePercent = -100f;
            resourceEntries = null;
            stringFormat = null;
            canvasBounds = new RectangleF(PointF.Empty, Size);
            graphicsStateStack = new Stack<PdfGraphicsState>();
            resourceProvider.Invoke().RegisterName("BT");
        }
        /// <summary>
        /// The layer's page must be a PdfNewPage or a PdfPageWidget. For any other type the as-cast
        /// yields null and the event subscription throws. Either way, OnBeginSave runs when the
        /// page starts saving.
        /// </summary>
        internal void AttachToLayer(PdfPageLayer layer)
        {
            pageLayer = layer;
            PdfNewPage page = layer.Page as PdfNewPage;
            if (page != null)
            {
                page.BeginSave += new EventHandler(this.OnBeginSave);
            }
            else
            {
                PdfPageWidget widget = layer.Page as PdfPageWidget;
                widget.BeginSave += new EventHandler(this.OnBeginSave);
            }
        }
        /// <summary>
        /// Draws each automatic field at its stored location and scales at save time. If the list
        /// is null, nothing happens.
        /// </summary>
        private void OnBeginSave(object sender, EventArgs e)
        {
            if (automaticFields != null)
            {
                foreach (AutomaticField field in automaticFields)
                {
                    field.Field().PerformDraw(this, field.Location(), field.HorizontalScale(), field.VerticalScale());
                }
            }
        }
        internal static float Negate(float value)
        {
            return -value;
        }
        internal void ShowText(string text)
        {
            this.contentStream.WriteTextString(text);
        }
        /// <summary>
        /// Flushes existing content before ResetState discards the state stack and sets matrix to
        /// null. TranslateToPageBottom runs after the reset so that clearing matrix does not undo
        /// it.
        /// </summary>
        internal void SetSize(SizeF size)
        {
            canvasSize = size;
            contentStream.FlushStream();
            this.ResetState();
            TranslateToPageBottom();
        }


        /// <summary>
        /// Restores the fields that Save captured, then starts a new layer on every pop. It throws
        /// if the stack is empty, so callers check Count first.
        /// </summary>
        private PdfGraphicsState PopState()
        {
            PdfGraphicsState state = graphicsStateStack.Pop();
            matrix = state.Matrix;
            brush = state.Brush;
            pen = state.Pen;
            currentFont = state.Font;
            colorSpace = state.ColorSpace;
            characterSpacing = state.CharacterSpacing;
            charSpacing = state.WordSpacing;
            textScalePercent = state.TextScaling;
            textRenderingMode = state.TextRenderingMode;
            contentStream.StartLayer();
            return state;
        }

        /// <summary>
        /// Same as ApplyAllState with no string format, so any sub- or superscript is treated as
        /// None.
        /// </summary>
        private void ApplyDrawingState(PdfPen pen, PdfBrush brush, PdfFontBase font)
        {
            this.ApplyAllState(pen, brush, font, null);
        }
        /// <summary>
        /// Gradient and tiling brushes are given the current ColorSpace, and colorSpaceApplied is
        /// cleared. The color space is written only when a pen or brush is given.
        /// </summary>
        private void ApplyAllState(PdfPen pen, PdfBrush brush, PdfFontBase font, PdfStringFormat format)
        {
            PdfSolidBrush solidBrush;
            if ((brush != null) && (brush is PdfGradientBrush))
            {
                PdfGradientBrush brush2 = brush as PdfGradientBrush;
                brush2.ColorSpace = ColorSpace;
                colorSpaceApplied = false;
            }
            else if ((brush != null) && (brush is PdfTilingBrush))
            {
                PdfTilingBrush brush3 = brush as PdfTilingBrush;
                brush3.Graphics.ColorSpace = ColorSpace;
                colorSpaceApplied = false;
            }

            solidBrush = brush as PdfSolidBrush;
            if ((brush != null) || (pen != null))
            {
                // A pen's own color spaces win only when there is no brush. Otherwise a solid
                // brush's color spaces are used.
                if ((brush == null) && (pen.Colorspaces != null))
                {
                    this.ApplyColorSpace(pen.Colorspaces.ColorSpace);
                }
                else if ((solidBrush != null) && (solidBrush.Colorspaces != null))
                {
                    this.ApplyColorSpace(solidBrush.Colorspaces.ColorSpace);
                }
                else
                {
                    if (pageLayer != null)
                    {
                        // The document's color space is copied into both the property and the
                        // field for a PdfNewPage whose section's parent document type is not named
                        // "PdfDocument", and for a PdfPageWidget. Other pages keep the canvas's
                        // current colorSpace.
                        if ((pageLayer.Page is PdfNewPage) && ((PdfNewPage)pageLayer.Page).Section.ParentDocument.GetType().Name != "PdfDocument")
                        {
                            ColorSpace = ((PdfNewPage)pageLayer.Page).Document.ColorSpace;
                            colorSpace = ((PdfNewPage)pageLayer.Page).Document.ColorSpace;
                        }
                        else if (pageLayer.Page is PdfPageWidget)
                        {
                            ColorSpace = ((PdfPageWidget)pageLayer.Page).Document.ColorSpace;
                            colorSpace = ((PdfPageWidget)pageLayer.Page).Document.ColorSpace;
                        }
                    }
                    this.ApplyColorSpace(colorSpace);
                }
            }
            // The pen, brush and font are applied without forcing, so each Apply method decides
            // for itself whether to write.
            this.ApplyPen(pen, false);
            this.ApplyBrush(brush, false);
            this.ApplyFont(font, format, false);
        }
        /// <summary>
        /// A null font writes nothing. A null format counts as None for the sub- and superscript
        /// comparison. The font is rewritten when forced, when it differs from currentFont, or when
        /// the script setting changed. For example, the same font with a previous Superscript
        /// format and a new null format gives None against Superscript, so it is written again.
        /// </summary>
        private void ApplyFont(PdfFontBase font, PdfStringFormat format, bool forceApply)
        {
            PdfSubSuperScript superScript;
            PdfSubSuperScript script2;
            if (font == null)
            {
                return;
            }

            if (format != null)
            {
                superScript = format.SubSuperScript;
            }
            else
            {
                superScript = PdfSubSuperScript.None;
            }
            if (stringFormat != null)
            {
                script2 = stringFormat.SubSuperScript;
            }
            else
            {
                script2 = PdfSubSuperScript.None;
            }
            if (forceApply || font != currentFont || superScript != script2)
            {
                sprិ name = resourceProvider.Invoke().GetResourceName(font);
                currentFont = font;
                stringFormat = format;
                // The size passed to the stream comes from the font's metrics for this format, and
                // the format is stored as stringFormat for the next comparison.
                float size = font.Metrics.ᜃ(format);
                contentStream.SetFontByName(font, name, size);
            }
        }
        /// <summary>
        /// A null set is skipped. Otherwise it gets a resource name from the provider and writes
        /// the color space under that name.
        /// </summary>
        private void ApplyColorSpace(PdfColorSpaces colorSpaces)
        {
            if (colorSpaces != null)
            {
                PdfResources reference = resourceProvider.Invoke();
                sprិ name = reference.GetResourceName(colorSpaces);
                this.contentStream.SetColorSpace(colorSpaces, name);
            }
        }
    }
}
