/*
 * Turns parsed content-stream operators into changes of graphics state: colours, line settings,
 * pattern brushes and nested form execution. Each handler takes the operator's operands as
 * strings, parses the ones it needs and passes the values to the object returned by GetState().
 * The colour path resolves the current colour space, converts operands to three floats and builds
 * a GDI+ Color. When the operands name a pattern, PaintXObject and GetImageBrush render it into a
 * bitmap-backed TextureBrush, stored in ghw and in some cases also set as the fill brush.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Threading;
using LanvoDex.General.Render.Functions;
using LanvoDex.General.Render.ColorSpace;
using LanvoDex.Stream;
using LanvoDex.Primitives;
using LanvoDex.General.Content;

namespace LanvoDex.Graphics.Renderer
{
    internal partial class PDFFormOperators
    {
        #region ColorOperator
        /// <summary>
        /// Only the first operand is read, and it is parsed with the current thread culture.
        /// </summary>
        private void SetFillGray(string[] parameters)
        {
            var gray = float.Parse(parameters[0]);
            GetState().setFillGray(gray);
        }

        private void SetStrokingGray(string[] parameters)
        {
            var gray = float.Parse(parameters[0]);
            GetState().setStrokingGray(gray);
        }

        /// <summary>
        /// Only the first operand is read; it is parsed as an integer and passed to setRed.
        /// </summary>
        private void SetStrokingRgbColor(string[] parameters)
        {
            var red = int.Parse(parameters[0]);
            GetState().setRed(red);
        }

        /// <summary>
        /// Same handling as the stroking variant: the first operand is parsed as an integer and
        /// passed to setRed.
        /// </summary>
        private void SetFillRgbColor(string[] parameters)
        {
            var red = int.Parse(parameters[0]);
            GetState().setRed(red);
        }

        /// <summary>
        /// Only the first of the CMYK operands is read and passed on as the cyan value.
        /// </summary>
        private void SetStrokingCmykColor(string[] parameters)
        {
            var stroking = float.Parse(parameters[0]);
            GetState().setStrokingCyan(stroking);
        }

        private void SetFillCmykColor(string[] parameters)
        {
            var fill = float.Parse(parameters[0]);
            GetState().setFillCyan(fill);
        }

        private void SetStrokingCustomColor(string[] parameters)
        {
            GetState().setStrokingCustom(parameters[0]);
        }

        /// <summary>
        /// Returns null when the lookup throws, because the exception is swallowed, so callers must
        /// accept a null colour space.
        /// </summary>
        private PDFColorSpace ParseColorSpace(string[] parameters)
        {
            string name = parameters[0];
            // The name separator is stripped so the lookup gets the bare name.
            name = name.Replace(PdfName.Separator, string.Empty);
            PDFColorSpace colorSpace = null;
            try
            {
                colorSpace = PDFColorSpace.GetColorSpace(new PdfName(name), gig.GetPage().GetResources()
                    , ghk, ghl);
            }
            catch ( Exception)
            {
            }

            return colorSpace;
        }

        /// <summary>
        /// The array is read as [blue, green, red] with components in 0–1. For example {0.5, 0, 1}
        /// gives red 255, green 0 and blue 127, because 127.5 is truncated by the byte cast.
        /// </summary>
        private void SetColor(bool fill, float[] floatParameters)
        {
            var red = floatParameters[2]*255;
            var green = floatParameters[1]*255;
            var blue = floatParameters[0]*255;
            if (fill)
            {
                // The fill colour takes its alpha from the fill transparency of the ExtGState,
                // while the colour passed to SetFillColorSpace is opaque.
                GetState().SetFillColor(Color.FromArgb((int)GetState().GetExtGState().GetFillTransparency().GetAlpha(), (int)(byte)red, (int)(byte)green, (int)(byte)blue));
                SetFillColorSpace(Color.FromArgb(255,(int)(byte)red, (int)(byte)green, (int)(byte)blue));
                return;
            }
            GetState().SetColor(Color.FromArgb(255,(int)(byte)red, (int)(byte)green, (int)(byte)blue));
        }

        /// <summary>
        /// Three paths follow. An RGB colour space with an operand count other than 3 or 4 is
        /// treated as a pattern name only. No colour space means a gray value or a pattern name.
        /// Otherwise the operands are parsed and converted through the colour space.
        /// </summary>
        private void SetColor(string[] parameters, bool fil)
        {
            bool colorspaceIsPattern = false;
            float[] floatParameters = new float[3];
            PDFColorSpace colorSpace = fil ? GetState().GetFillColorSpace() : GetState().GetStrokeColorSpace();

            // With this branch no colour is set at all; at most the named pattern is painted
            // before returning.
            if (parameters.Length != 3 && parameters.Length != 4
                && colorSpace != null && colorSpace.BaseType == ColorSpaceType.RGB)
            {
                string watch = string.Join("", parameters);
                if (watch.Substring(0, 1) == "/")
                {
                    PaintXObject(watch.TrimStart('/'));
                }
                return;
            }

            if (colorSpace == null)
            {
                string value = string.Join("", parameters);
                if (value.Substring(0, 1) == "/")
                {
                    PaintXObject(value.TrimStart('/'));
                    // When the named pattern produced no brush, the colour falls back to white.
                    if (ghw == null)
                    {
                        floatParameters = new float[3] { 1, 1, 1 };
                    }
                }
                else
                {
                    float[] frontFloatParameters = new float[parameters.Length];

                    for (int i = 0; i < parameters.Length; i++)
                    {
                        float.TryParse(parameters[i], out frontFloatParameters[i]);
                    }
                    // A single gray operand is copied into all three channels, so "0.5" gives a
                    // mid gray.
                    floatParameters = new float[3] { frontFloatParameters[0], frontFloatParameters[0], frontFloatParameters[0] };
                }
            }
            else
            {
                CultureInfo oldCultureInfo = Thread.CurrentThread.CurrentCulture;
                // Invariant culture makes TryParse accept '.' as the decimal mark whatever the
                // user's locale; the previous culture is put back once the pattern check below is
                // done.
                Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
                float[] ParameterValues = new float[parameters.Length];
                for (int i = 0; i < parameters.Length; i++)
                {
                    // Unparsable operands are left at 0 by TryParse.
                    float.TryParse(parameters[i], out ParameterValues[i]);
                }

                // Only a plain RGB space with two or more operands and a component count other
                // than 2 or 4 skips ToRGB.
                if (colorSpace.ColorSpace != ColorSpaceType.RGB
                    || ParameterValues.Length == 1
                    || colorSpace is CalRGBColor
                    || colorSpace.NumComponents == 2
                    || colorSpace.NumComponents == 4)
                {
                    floatParameters = colorSpace.ToRGB(ParameterValues);
                }
                else
                {
                    // The operands are reversed into the [blue, green, red] order that
                    // SetColor(bool, float[]) reads, so "1 0 0" becomes red.
                    floatParameters[2] = ParameterValues[0];
                    floatParameters[1] = ParameterValues[1];
                    floatParameters[0] = ParameterValues[2];
                }

                // Four operands with a trailing name mean a colour plus a pattern: the colour is
                // set first, then the pattern colour space, then the pattern is painted, and
                // colorspaceIsPattern stops a second SetColor call.
                if (parameters != null && parameters.Length == 4 && parameters[3][0] == '/')
                {
                    this.SetColor(fil, floatParameters);
                    SetFillColorSpace(GetPatternColor());
                    PaintXObject(parameters[3].TrimStart(new char[] { '/' }));
                    colorspaceIsPattern = true;
                }
                Thread.CurrentThread.CurrentCulture = oldCultureInfo;
            }

            if (!colorspaceIsPattern)
            {
                this.SetColor(fil, floatParameters);
            }
        }
        #endregion

        #region XObjectPattern
        /// <summary>
        /// Unknown names are ignored. A template whose resources hold a dictionary under the
        /// looked-up key is rendered directly into a tile brush. Otherwise the pattern type picks a
        /// shading brush (type 2) or a tiling brush (type 1), and any other type leaves the state
        /// unchanged.
        /// </summary>
        private void PaintXObject(string value)
        {
            if (ghk == null || !ghk.Contains(value))
            {
                return;
            }
            PdfCanvasTemplate template = ghk.GetComponent(value) as PdfCanvasTemplate;
            PdfResources resources = template.GetResources();
            if (resources.Contains("") && resources.GetItems()[""] is PdfDictionary)
            {
                PdfDictionary tileDictionary = resources.GetItems()[""] as PdfDictionary;
                // Each tile side is the smaller of the number in that dictionary and twice the
                // page size in 96-DPI pixels; a 612-point page width caps it at 2 × 612 × 96 / 72
                // = 1632 pixels.
                int tileWidth = Math.Min((tileDictionary.GetItem("") as PdfNumber).GetIntValue(),
                    (int)Math.Ceiling(2 * gig.GetPageBounds().Width * 96f / 72f));
                int tileHeight = Math.Min((tileDictionary.GetItem("") as PdfNumber).GetIntValue(),
                    (int)Math.Ceiling(2 * gig.GetPageBounds().Height * 96f / 72f));
                // A zero or negative size would make the Bitmap constructor throw, so each side is
                // at least 1 pixel.
                tileWidth = tileWidth <= 0 ? 1 : tileWidth;
                tileHeight = tileHeight <= 0 ? 1 : tileHeight;
                Bitmap tileImage = new Bitmap(tileWidth,
                    tileHeight,
                    System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
                System.Drawing.Graphics tileGraphics = System.Drawing.Graphics.FromImage(tileImage);
                try
                {
                    // Point units let the template draw in PDF-sized coordinates on the pixel
                    // bitmap.
                    tileGraphics.PageUnit = GraphicsUnit.Point;
                    template.Render(tileGraphics, ghk, GetProcessor());
                }
                finally
                {
                    if (tileGraphics != null)
                    {
                        tileGraphics.Dispose();
                    }
                }
                TextureBrush tileBrush = new TextureBrush(tileImage);
                IPdfPrimitive scale = template.GetValue("");
                // Elements 0 and 3 of the array are used as the horizontal and vertical scale of
                // the brush.
                if (scale is PdfArray)
                {
                    PdfArray scaleArray = scale as PdfArray;
                    tileBrush.ScaleTransform((scaleArray.GetElement(0) as PdfNumber).GetFloatValue(),
                        (scaleArray.GetElement(3) as PdfNumber).GetFloatValue());
                }
                ghw = tileBrush;
                return;
            }

            PdfDictionary dictionary = template.GetDictionary();
            if (!dictionary.ContainsKey(new PdfName("")))
            {
                return;
            }
            PdfNumber patternType = dictionary.GetItem(new PdfName("")) as PdfNumber;
            if (patternType != null && patternType.GetIntValue() == 2)
            {
                PdfDictionary shading;
                // The shading entry can be an indirect reference or an inline dictionary, and both
                // are resolved to a PdfDictionary.
                if (dictionary.GetItem("") is PdfReferenceHolder)
                {
                    shading = (dictionary.GetItem("") as PdfReferenceHolder).GetObject() as PdfDictionary;
                }
                else
                {
                    shading = dictionary.GetItem("") as PdfDictionary;
                }
                if (!shading.ContainsKey(""))
                {
                    return;
                }
                PdfName colorSpaceName = shading.GetItem("") as PdfName;
                // A colour space that is not given as a name leaves the brush unchanged.
                if (colorSpaceName != null)
                {
                    PDFColorSpace colorSpace = ParseColorSpace(new string[] { colorSpaceName.GetValue() });
                    PDFShadingPattern pattern = new PDFShadingPattern(shading, colorSpace, false);
                    ghw = pattern.CreateBrush(dictionary.GetItem(""));
                    GetState().GetFill().SetBrush(ghw);
                }
                return;
            }
            if (patternType != null && patternType.GetIntValue() == 1)
            {
                template.SetKey("");
                this.GetImageBrush(template);
            }
        }

        /// <summary>
        /// Renders one cell of a tiling pattern into a bitmap at 96 DPI and wraps it in a tiling
        /// TextureBrush that maps bitmap pixels back to point units.
        /// </summary>
        private void GetImageBrush(PdfCanvasTemplate form)
        {
            PdfDictionary dictionary = form.GetDictionary();
            PdfArray box = dictionary.GetItem("") as PdfArray;
            PdfNumber xStep = dictionary.GetItem("") as PdfNumber;
            PdfNumber yStep = dictionary.GetItem("") as PdfNumber;
            PdfArray Matrix = dictionary.GetItem("") as PdfArray;
            RectangleF tempRec = box.ToRectangle();
            // The Y origin and height are negated to give a clip rectangle in the flipped, y-down
            // drawing space.
            RectangleF bounds = new RectangleF(tempRec.X, -tempRec.Y, tempRec.Width, -tempRec.Height);
            float temp1 = xStep.GetFloatValue();
            float temp2 = yStep.GetFloatValue();
            System.Drawing.Drawing2D.Matrix transform = new System.Drawing.Drawing2D.Matrix();
            System.Drawing.Drawing2D.Matrix previewmatrix = new System.Drawing.Drawing2D.Matrix();
            if (Matrix != null)
            {
                transform = new System.Drawing.Drawing2D.Matrix(
                    (Matrix.GetElement(0) as PdfNumber).GetFloatValue(), (Matrix.GetElement(1) as PdfNumber).GetFloatValue(),
                    (Matrix.GetElement(2) as PdfNumber).GetFloatValue(), (Matrix.GetElement(3) as PdfNumber).GetFloatValue(),
                    (Matrix.GetElement(4) as PdfNumber).GetFloatValue(), (Matrix.GetElement(5) as PdfNumber).GetFloatValue());
                // The Y translation is negated so the pattern matrix works in the y-down space of
                // GDI+.
                previewmatrix = new System.Drawing.Drawing2D.Matrix(transform.Elements[0], transform.Elements[1], transform.Elements[2], transform.Elements[3], transform.Elements[4], -transform.Elements[5]);
            }

            System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
            // The cell is at least one step in each direction, so tiles include the spacing
            // between repeats.
            graphicsPath.AddRectangle(new RectangleF(tempRec.X, tempRec.Y, Math.Max(tempRec.Width, temp1), Math.Max(tempRec.Height, temp2)));
            RectangleF transformed = graphicsPath.GetBounds(transform);
            // Width and height are capped at twice the page size to keep the bitmap bounded.
            if (transformed.Width > 2 * gig.GetPageBounds().Width)
            {
                transformed.Width = 2 * gig.GetPageBounds().Width;
            }
            if (transformed.Height > 2 * gig.GetPageBounds().Height)
            {
                transformed.Height = 2 * gig.GetPageBounds().Height;
            }
            // Flips the transformed bounds into y-down space: the new top is the negated bottom
            // edge.
            RectangleF patternBounds = new RectangleF(transformed.X, -transformed.Y - transformed.Height, transformed.Width, transformed.Height);
            if (patternBounds.X < -patternBounds.Width && transformed.Width == 2 * gig.GetPageBounds().Width)
            {
                // When the width was capped and the cell lies more than one width to the left, it
                // is moved right by one width.
                patternBounds.X += patternBounds.Width;
            }

            float points = 72f;
            float dpi = 96f;
            // Points are converted to pixels at 96/72, so a 72-point cell is 96 pixels wide.
            int width = Math.Abs((int)(patternBounds.Width * dpi / points));
            int height = Math.Abs((int)(patternBounds.Height * dpi / points));
            width = width == 0 ? 1 : width;
            height = height == 0 ? 1 : height;

            Bitmap graph = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            graph.SetResolution(dpi, dpi);
            System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(graph);
            try
            {
                System.Drawing.Drawing2D.Matrix drawTransform = new System.Drawing.Drawing2D.Matrix();
                // Matrix.Multiply prepends by default, so points go through the pattern matrix
                // first and are then shifted so the pattern bounds start at the bitmap origin.
                drawTransform.Translate(-patternBounds.X, -patternBounds.Y);
                drawTransform.Multiply(previewmatrix);

                graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                graphics.PageUnit = System.Drawing.GraphicsUnit.Point;
                graphics.Transform = drawTransform;
                // The two shear terms having opposite signs triggers a 180-degree turn of the
                // drawing.
                if (previewmatrix.Elements[1] * previewmatrix.Elements[2] < 0)
                {
                    graphics.RotateTransform(180);
                }

                // Color.Empty has zero alpha, so areas the form does not paint stay transparent in
                // the tile.
                graphics.Clear(Color.Empty);
                graphics.SetClip(bounds);
                form.PrepareTemplate(GetProcessor().GetMatrix());
                form.SetMaskTransform(GetMaskTransform());
                // The entry is removed only while the form draws and is then set back to the array
                // read at the start of the method.
                dictionary.Remove("");
                form.Draw(graphics, ghk, GetProcessor());
                dictionary.SetItem(new PdfName(""), Matrix);
            }
            finally
            {
                if (graphics != null)
                {
                    graphics.Dispose();
                }
            }

            System.Drawing.Drawing2D.Matrix transformed2 = new System.Drawing.Drawing2D.Matrix();
            transformed2.Translate(patternBounds.X, patternBounds.Y);
            // The scale turns one bitmap pixel at its resolution into point units, undoing the
            // 96/72 enlargement used when rendering.
            transformed2.Scale(new PdfUnitConvertor(graph.HorizontalResolution).ConvertFromPixels(1, PdfUnitConvertor.ToPdfGraphicsUnit(GraphicsUnit.Point)),
                new PdfUnitConvertor(graph.VerticalResolution).ConvertFromPixels(1, PdfUnitConvertor.ToPdfGraphicsUnit(GraphicsUnit.Point)));
            TextureBrush imageBrush = new TextureBrush(graph);
            // Tile wrap repeats the cell across the filled area.
            imageBrush.WrapMode = System.Drawing.Drawing2D.WrapMode.Tile;
            imageBrush.Transform = transformed2;
            ghw = imageBrush;
            GetState().GetFill().SetBrush(imageBrush);
        }
        #endregion

        /// <summary>
        /// The width is parsed with the current thread culture and passed on as a double.
        /// </summary>
        private void LineWidth(string[] parameters)
        {
            float v = float.Parse(parameters[0]);
            GetState().LineWidth((double)v);
        }

        private void SetLineCap(string[] parameters)
        {
            int v = int.Parse(parameters[0]);
            GetState().SetLineCap(v);
        }

        private void SetMiterLimit(string[] parameters)
        {
            float v = float.Parse(parameters[0]);
            GetState().SetMiterLimit(v);
        }

        /// <summary>
        /// Runs a named form XObject with this instance as its processor. Missing operands and
        /// unknown names are ignored, and an entry that is not yet a template is wrapped in one
        /// from its dictionary.
        /// </summary>
        private void ExecuteForm(string[] parameters)
        {
            if (parameters.Length <= 0)
            {
                return;
            }
            string name = parameters[0].Replace(PdfName.Separator, "");
            if (!ghk.Contains(name))
            {
                return;
            }
            PdfCanvasTemplate form = ghk.GetComponent(name) as PdfCanvasTemplate;
            if (form == null)
            {
                form = new PdfCanvasTemplate(ghk.GetComponent(name) as PdfDictionary, name);
            }
            // The parent is set only when IsCached() is false.
            if (!IsCached())
            {
                form.SetParent(GetParent());
            }
            // The form gets the processor's current matrix and mask transform before it executes,
            // so its content draws in the caller's coordinate space.
            form.PrepareTemplate(GetProcessor().GetMatrix());
            form.SetMaskTransform(GetMaskTransform());
            form.Execute(ghk, this);
        }

        /// <summary>
        /// Calls Dispose with false.
        /// </summary>
        internal void Release()
        {
            this.Dispose(false);
        }
    }
}
