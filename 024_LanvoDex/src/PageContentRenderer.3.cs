/*
 * Turns named pattern resources into GDI+ fill brushes, reads font information out of content
 * operators, draws named resources onto the current graphics and runs content for a Type 3 glyph.
 * LoadPatternBrush looks the name up in secondaryResources or resources and picks a brush by the
 * pattern's numbers; for a painted tile it calls RenderPatternTile, which paints the tile into a
 * bitmap and leaves a tiling TextureBrush in fillBrush. fillBrush is shared state:
 * LoadPatternBrush disposes the old brush first and stores a clone of the new one in brushCache.
 * CollectProperties passes the operands of the matching operator to ParseOperands, while
 * InitializeType3Font runs every element through wki under the invariant culture and keeps the
 * path that wlc() returns.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;
using LanvoDex.General.Render.ColorSpace;
using LanvoDex.General.Render.Font;

internal partial class PageContentRenderer : IDisposable, IRenderTarget
	{
		/// <summary>
		/// creates the fill brush of the named pattern and caches it
		/// </summary>
		private void LoadPatternBrush(string patternName)
		{
			// The old brush is disposed and cleared up front, so a lookup that finds nothing
			// leaves fillBrush null and nothing gets cached for this name.
			if (fillBrush != null)
			{
				fillBrush.Dispose();
				fillBrush = null;
			}
			PdfDictionary patternResources = null;
			// When secondaryResources is present it takes priority over resources, both for the
			// pattern dictionary here and for the pattern itself below.
			bool hasSecondaryResources = secondaryResources != null;
			if (hasSecondaryResources && secondaryResources.akks(LanvoDex.Actions.PdfNamedAction.b("", 3)))
			{
				patternResources = secondaryResources.akkt(LanvoDex.Actions.PdfNamedAction.b("", 3)) as PdfDictionary;
			}
			else if (resources.akks(LanvoDex.Actions.PdfNamedAction.b("", 3)))
			{
				patternResources = resources.akkt(LanvoDex.Actions.PdfNamedAction.b("", 3)) as PdfDictionary;
			}
			if ((resources != null && resources.akks(patternName))
				|| (patternResources != null && patternResources.ContainsName(patternName)))
			{
				ContentStreamHelper pattern;
				// The pattern is read from secondaryResources whenever that exists, even if the
				// name was only found in resources; the reference fallback below then resolves the
				// entry from patternResources through aivy.
				if (hasSecondaryResources)
				{
					pattern = secondaryResources.akkt(patternName) as ContentStreamHelper;
				}
				else
				{
					pattern = resources.akkt(patternName) as ContentStreamHelper;
				}
				if (pattern == null && patternResources.GetEntry(patternName) is PdfReference)
				{
					pattern = new ContentStreamHelper((patternResources.GetEntry(patternName) as PdfReference).aivy() as PdfDictionary, patternName);
				}
				// A name that resolves neither directly nor through a reference ends the method
				// with fillBrush still null.
				if (pattern == null)
				{
					return;
				}
				// wpe is called before wpb is read, and the three numbers below all come from the
				// dictionary wpb returns.
				pattern.wpe();
				if (pattern.wpb().ContainsKey(new PdfName(LanvoDex.Actions.PdfNamedAction.b("", 3))))
				{
					PdfDictionary patternDict = pattern.wpb();
					PdfNumber patternType = patternDict.kcw(new PdfName(LanvoDex.Actions.PdfNamedAction.b("", 3))) as PdfNumber;
					PdfNumber paintType = patternDict.kcw(new PdfName(LanvoDex.Actions.PdfNamedAction.b("", 3))) as PdfNumber;
					PdfNumber tilingType = patternDict.kcw(new PdfName(LanvoDex.Actions.PdfNamedAction.b("", 3))) as PdfNumber;
					// For patternType 2 the brush comes from a dictionary that is stored either as
					// a reference, resolved with aivy, or inline; its colour space name is turned
					// into a PDFColorSpace and ColorSpaceResolver.wmn builds the brush.
					if (patternType != null && patternType.acam() == 2)
					{
						PdfDictionary shadingDict;
						if (patternDict.GetEntry(LanvoDex.Actions.PdfNamedAction.b("", 3)) is PdfReference)
						{
							shadingDict = (patternDict.GetEntry(LanvoDex.Actions.PdfNamedAction.b("", 3)) as PdfReference).aivy() as PdfDictionary;
						}
						else
						{
							shadingDict = patternDict.GetEntry(LanvoDex.Actions.PdfNamedAction.b("", 3)) as PdfDictionary;
						}
						if (shadingDict.ContainsName(LanvoDex.Actions.PdfNamedAction.b("", 3)))
						{
							PdfName colorSpaceName = shadingDict.GetEntry(LanvoDex.Actions.PdfNamedAction.b("", 3)) as PdfName;
							if (colorSpaceName != null)
							{
								PDFColorSpace colorSpace = ResolveColorSpace(new string[] { colorSpaceName.acay() });
								ColorSpaceResolver resolver = new ColorSpaceResolver(shadingDict, colorSpace, false);
								fillBrush = resolver.wmn(patternDict.GetEntry(LanvoDex.Actions.PdfNamedAction.b("", 3)));
							}
						}
					}
					else if (patternType != null && patternType.acam() == 1)
					{
						// With patternType 1, paintType 2 gives a hatch brush only when tilingType
						// is also 1; any other tilingType leaves fillBrush null. Every other
						// paintType has its tile drawn into a bitmap.
						if (paintType != null && paintType.acam() == 2)
						{
							if (tilingType != null && tilingType.acam() == 1)
							{
								// The background colour has alpha 0, so only the cross-hatch lines
								// in the colour from __n3fdba35f04dc8c462986c992 are painted.
								fillBrush = new HatchBrush(HatchStyle.DiagonalCross, __n3fdba35f04dc8c462986c992(), Color.FromArgb(0, 0, 0, 0));
							}
						}
						else
						{
							pattern.woy(LanvoDex.Actions.PdfNamedAction.b("", 3));
							RenderPatternTile(pattern);
						}
					}
				}
			}
			// Only the first brush made for a name is cached. It is stored as a clone, so
			// disposing fillBrush at the next call leaves the cached copy usable.
			if (fillBrush != null && !brushCache.ContainsKey(patternName))
			{
				brushCache.Add(patternName, fillBrush.Clone() as Brush);
			}
		}

		/// <summary>
		/// returns the font properties given by the matching operator of the content
		/// </summary>
		internal Dictionary<string,object> CollectProperties()
		{
			// Stays null when contentElements is null or no operator matches. When several
			// operators match, the last one's result replaces the earlier ones.
			Dictionary<string, object> retStrFontSizeContent = null;
			if ((contentElements!=null))
			{
				foreach(ContentOperator element in contentElements)
				{
					string operatorString = element.wpp();
					string[] operatorParams = element.wpo();
					element.wpq();
					// Every character found in contentBuffer is removed from the operator text
					// before the trimmed text is compared.
					foreach(char charStr in contentBuffer)
					{
						if (operatorString.Contains(charStr.ToString()))
							operatorString = operatorString.Replace(charStr.ToString(), "");
					}
					operatorString = operatorString.Trim();
					if (operatorString == LanvoDex.Actions.PdfNamedAction.b("", 14))
					{
						retStrFontSizeContent = ParseOperands(operatorParams);
					}
				}
			}
			return retStrFontSizeContent;
		}

		/// <summary>
		/// draws the resource named by the first operand with the current graphics
		/// </summary>
	    private void ApplyOperator(string[] operatorParams) 
        {
                GraphicsState state;
                string key;
                ContentStreamHelper fontInfo;
                // An empty operand array draws nothing and leaves the graphics state untouched.
                if (operatorParams.Length > 0)
                {
                    // Saving here and restoring at the end keeps the one-unit shift and anything
                    // woy changes from leaking into later drawing.
                    state = this.wlb().Save();
                    if (this.IsClipping)
                    {
                        // The shift is one unit left along x when IsClipping is set, otherwise one
                        // unit up along y.
                        this.wlb().TranslateTransform(-1, 0);
                    }
                    else
                    {
                        this.wlb().TranslateTransform(0, -1);
                    }
                    key = operatorParams[0].Replace(LanvoDex.Actions.PdfNamedAction.b("", 19), "");
                    if (this.resources.akks(key))
                    {
                        fontInfo = this.resources.akkt(key) as ContentStreamHelper;
                        if (fontInfo == null)
                        {
                            // A resource that is not already a ContentStreamHelper is wrapped from
                            // its dictionary under the same key.
                            fontInfo = new ContentStreamHelper(this.resources.akkt(key) as PdfDictionary, key);
                        }
                        // wkm is passed to wpa only when wko is false; wlj().ybp() and wku are
                        // always passed before woy draws with the current graphics and resources.
                        if (!this.wko())
                        {
                            fontInfo.wpa(this.wkm());
                        }
                        fontInfo.wpa(this.wlj().ybp());
                        fontInfo.woz(this.wku());
                        fontInfo.woy(this.wlb(), this.resources, this);
                    }
                    this.wlb().Restore(state);
                }
        }
		
		private void SetHorizontalScale(string[] operatorParams)
		{
			// float.Parse uses the current thread culture, so an operand such as "0.5" reads as
			// one half only under a culture whose decimal separator is a period, as
			// InitializeType3Font sets while it runs; at least one operand is expected.
			StrokeWidth = float.Parse(operatorParams[0]);
		}
		
		private void SetVerticalScale(string[] operatorParams)
		{
			// The first operand goes into LineWidth, parsed with the same culture rule as above.
			LineWidth = float.Parse(operatorParams[0]);
		}

		/// <summary>
		/// return font information in parameters
		/// </summary>
		private Dictionary<string,object> ParseOperands(string[] fontParams)
		{
			string key;
			ContentStreamHelper fontInfo;
			Dictionary<string,object> props = null;
			if (fontParams.Length > 0)
			{
			    key = fontParams[0].Replace(LanvoDex.Actions.PdfNamedAction.b("", 2),"");
			    if (this.resources.akks(key))
			    {
			        fontInfo = this.resources.akkt(key) as ContentStreamHelper;
			        if (fontInfo == null)
			        {
					    fontInfo = new ContentStreamHelper(resources.akkt(key) as PdfDictionary, key);
			        }
				    // wpg() is compared with two values: the first match returns a new dictionary
				    // holding wpg() and the resource key, the second returns what wpa builds from
				    // resources, and anything else returns null.
				    if (fontInfo.wpg() == LanvoDex.Actions.PdfNamedAction.b("", 2))
				    {
					    props = new Dictionary<string,object>();
					    props.Add(LanvoDex.Actions.PdfNamedAction.b("", 2),fontInfo.wpg());
					    props.Add(LanvoDex.Actions.PdfNamedAction.b("", 2),key);
				    }
				    else if (fontInfo.wpg() == LanvoDex.Actions.PdfNamedAction.b("", 2))
				    {
					    props = fontInfo.wpa(this.resources);
				    }
			    }
			}
			return props;
		}
		
         private void RenderPatternTile(ContentStreamHelper fontInfo)
        {
            System.Drawing.RectangleF pathRectf;
            System.Drawing.RectangleF pathInfoRectf;
            int bitmapWidth;
            int bitmapHeight;
            PdfDictionary glyphDict;
            glyphDict = fontInfo.wpb();
            PdfArray xobjBBoxArr;
            // BBox, XStep, YStep and Matrix are read with as-casts. Only Matrix may be missing, in
            // which case both matrices stay identity.
            xobjBBoxArr = glyphDict.GetEntry("BBox") as PdfArray;
            PdfNumber xobjHscaleNum;
            xobjHscaleNum = glyphDict.GetEntry("XStep") as PdfNumber;
            PdfNumber xobjVscaleNum;
            xobjVscaleNum = glyphDict.GetEntry("YStep") as PdfNumber;
            PdfArray xobjMatrixArr;
            xobjMatrixArr = glyphDict.GetEntry("Matrix") as PdfArray;
            System.Drawing.RectangleF xobjBBoxfloatArr;
            xobjBBoxfloatArr = xobjBBoxArr.GetBounds();
            System.Drawing.RectangleF pathCoordinate;
            // The clip rectangle negates the y origin and the height, so a BBox of (0, 0, 10, 20)
            // clips to (0, 0, 10, -20).
            pathCoordinate = new System.Drawing.RectangleF(xobjBBoxfloatArr.X, -xobjBBoxfloatArr.Y, xobjBBoxfloatArr.Width, -xobjBBoxfloatArr.Height);
            float xstep;
            xstep = xobjHscaleNum.acan();
            float ystep;
            ystep = xobjVscaleNum.acan();
            System.Drawing.Drawing2D.Matrix pathPoint2pixelMatrix;
            System.Drawing.Drawing2D.Matrix pathPoint2pixelMatrixTemp;
            pathPoint2pixelMatrix = new System.Drawing.Drawing2D.Matrix();
            pathPoint2pixelMatrixTemp = new System.Drawing.Drawing2D.Matrix();
            if (xobjMatrixArr != null)
            {
                pathPoint2pixelMatrix = new System.Drawing.Drawing2D.Matrix((xobjMatrixArr.aluf(0) as PdfNumber).acan(), (xobjMatrixArr.aluf(1) as PdfNumber).acan(), (xobjMatrixArr.aluf(2) as PdfNumber).acan(), (xobjMatrixArr.aluf(3) as PdfNumber).acan(), (xobjMatrixArr.aluf(4) as PdfNumber).acan(), (xobjMatrixArr.aluf(5) as PdfNumber).acan());
                // The copy differs only in the negated y translation; it is the one used to draw
                // into the bitmap, while the unchanged matrix measures the tile bounds.
                pathPoint2pixelMatrixTemp = new System.Drawing.Drawing2D.Matrix(pathPoint2pixelMatrix.Elements[0], pathPoint2pixelMatrix.Elements[1], pathPoint2pixelMatrix.Elements[2], pathPoint2pixelMatrix.Elements[3], pathPoint2pixelMatrix.Elements[4], -pathPoint2pixelMatrix.Elements[5]);
            }
            {
                System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
                // The tile covers at least one step in each direction. With a BBox 10 wide and an
                // XStep of 12, the rectangle is 12 wide, so the tiles keep a gap of 2.
                path.AddRectangle(new System.Drawing.RectangleF(xobjBBoxfloatArr.X,xobjBBoxfloatArr.Y,System.Math.Max(xobjBBoxfloatArr.Width,xstep),System.Math.Max(xobjBBoxfloatArr.Height,ystep)));
                pathRectf = path.GetBounds(pathPoint2pixelMatrix);
            }
            float coordinateWidth;
            coordinateWidth = 2 * Page.ybq().Width;
            // Width and height are each capped at twice the page's size from Page.ybq(), which
            // bounds the bitmap size for large steps or matrices.
            if (!(pathRectf.Width <= coordinateWidth))
            {
                float boundWideth;
                boundWideth = 2 * Page.ybq().Width;
                pathRectf.Width = boundWideth;
            }
            
            float coordinateHeight;
            coordinateHeight = 2 * Page.ybq().Height;
            if (!(pathRectf.Height <= coordinateHeight))
            {
                float boundHeight;
                boundHeight = 2 * Page.ybq().Height;
                pathRectf.Height = boundHeight;
            }
            // Flips the bounds vertically. Bounds at y 10 with height 30 become y -40.
            pathInfoRectf = new System.Drawing.RectangleF(pathRectf.X, -pathRectf.Y - pathRectf.Height, pathRectf.Width, pathRectf.Height);
            float doubleTemp = 72;
            // Points become pixels at the target's DPI. A tile 100 points wide at 96 DPI gives 100
            // * 96 / 72 = 133 pixels after truncation.
            bitmapWidth = System.Math.Abs((int)((pathInfoRectf.Width * wlb().DpiX / doubleTemp)));
            bitmapHeight = System.Math.Abs((int)((pathInfoRectf.Height * wlb().DpiY / doubleTemp)));
            // A tile narrower than one pixel is still given a one-pixel bitmap, since a Bitmap
            // cannot be created with a zero size.
            if ((bitmapWidth == 0))
            {
                bitmapWidth = 1;
            }
            if ((bitmapHeight == 0))
            {
                bitmapHeight = 1;
            }
            
            {
                System.Drawing.Bitmap bitmap;
                bitmap = new System.Drawing.Bitmap(bitmapWidth, bitmapHeight, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                // Matching the target's resolution lets the Point page unit below map the tile's
                // points to the same pixel count computed above.
                bitmap.SetResolution(this.wlb().DpiX, this.wlb().DpiY);
                System.Drawing.Graphics tempGraph;
                tempGraph = System.Drawing.Graphics.FromImage(bitmap);
                try
                {
                    System.Drawing.Drawing2D.Matrix pointSpaceMatrix;
                    pointSpaceMatrix = new System.Drawing.Drawing2D.Matrix();
                    // The translation moves the tile's top-left corner to the bitmap origin,
                    // combined with the flipped pattern matrix.
                    pointSpaceMatrix.Translate(-pathInfoRectf.X, -pathInfoRectf.Y);
                    pointSpaceMatrix.Multiply(pathPoint2pixelMatrixTemp);
                    tempGraph.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                    tempGraph.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                    tempGraph.PageUnit = System.Drawing.GraphicsUnit.Point;
                    {
                        tempGraph.Transform = pointSpaceMatrix;
                        // Color.Empty has alpha 0, so areas the tile does not paint stay
                        // transparent in the texture.
                        tempGraph.Clear(System.Drawing.Color.Empty);
                        tempGraph.SetClip(pathCoordinate);
                        fontInfo.wpa(this.wlj().ybp());
                        fontInfo.woz(this.wku());
                        // The entry is removed only while woy draws into the tile and is then set
                        // back to xobjMatrixArr.
                        glyphDict.RemoveName(LanvoDex.Actions.PdfNamedAction.b("", 6));
                        fontInfo.woy(tempGraph, this.resources, this);
                        glyphDict.kcx(new PdfName(LanvoDex.Actions.PdfNamedAction.b("", 6)), (PdfObject)xobjMatrixArr);
                    }
                }
                finally
                {
                    if (tempGraph != null)
                    {
                        ((IDisposable)tempGraph).Dispose();
                    }
                }
                System.Drawing.Drawing2D.Matrix coordinateTranslate;
                coordinateTranslate = new System.Drawing.Drawing2D.Matrix();
                // Places the texture back at the tile's position and scales one bitmap pixel to
                // the size of one pixel in the target's page unit, so the tile repeats at its own
                // size.
                coordinateTranslate.Translate(pathInfoRectf.X, pathInfoRectf.Y);
                coordinateTranslate.Scale(new LanvoDex.Graphics.PdfUnitConvertor(bitmap.HorizontalResolution).ConvertFromPixels(1, LanvoDex.Graphics.PdfUnitConvertor.atie(this.wlb().PageUnit)), new LanvoDex.Graphics.PdfUnitConvertor(bitmap.VerticalResolution).ConvertFromPixels(1, LanvoDex.Graphics.PdfUnitConvertor.atie(this.wlb().PageUnit)));
                System.Drawing.TextureBrush textureBrush;
                textureBrush = new System.Drawing.TextureBrush(bitmap);
                textureBrush.WrapMode = System.Drawing.Drawing2D.WrapMode.Tile;
                textureBrush.Transform = coordinateTranslate;
                fillBrush = textureBrush;
            }
        }

		/// <summary>
		/// runs the content with invariant culture and keeps the glyph outline for a type3 font
		/// </summary>
		internal void InitializeType3Font()
		{
			// The culture is saved so it can be put back at the end, after all elements have run
			// under the invariant culture.
			CultureInfo currentCulture = Thread.CurrentThread.CurrentCulture;
			Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
			if (contentElements != null)
			{
				PdfDictionary elementDict = null;
				foreach (ContentOperator element in contentElements)
				{
					// Before each element runs, its dictionary gets the current stroke and fill
					// colours from wla() stored as ARGB integers.
					if (element.wpq() != null)
					{
						elementDict = element.wpq();
						Color strokeColor = wla().png();
						elementDict.kcx(LanvoDex.Actions.PdfNamedAction.b("", 15), (PdfObject)new PdfNumber(strokeColor.ToArgb()));
						Color fillColor = wla().pnf();
						elementDict.kcx(LanvoDex.Actions.PdfNamedAction.b("", 15), (PdfObject)new PdfNumber(fillColor.ToArgb()));
					}
					wki(element);
				}
				// The colour entries are removed afterwards, but only from the last dictionary
				// that was seen.
				if (elementDict != null)
				{
					elementDict.RemoveName(LanvoDex.Actions.PdfNamedAction.b("", 15));
					elementDict.RemoveName(LanvoDex.Actions.PdfNamedAction.b("", 15));
				}
			}
			// A glyph is kept only when wlc() has at least one point. Its last figure is closed
			// and stored with contentElements in a new Type3FontGraphics.
			if (wlc() != null && wlc().PointCount != 0)
			{
				wlc().CloseFigure();
				type3Graphics = new Type3FontGraphics();
				type3Graphics.ContentElements = contentElements;
				type3Graphics.Type3FontData = wlc();
			}
			Thread.CurrentThread.CurrentCulture = currentCulture;
		}

		internal void Flush()
		{
			// Delegates to Render, passing false.
			Render(false);
		}
	}
