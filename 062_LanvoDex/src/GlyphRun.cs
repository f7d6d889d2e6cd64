/*
 * Builds the drawable element for one text run. It resolves a font, measures the text, takes fill
 * and stroke colors from the renderer, and places the element using the run's matrix combined with
 * the renderer's clip matrix. Fonts loaded from an embedded font program go into a static table
 * keyed by name, size and style, so later runs reuse them, and Name() empties that table. When no
 * stored font is found, the font comes from the supplied provider or from PdfFontCache.
 */
using System;
using System.IO;
using System.Drawing;
using LanvoDex.Actions;

/// <summary>
/// Text run placed on the page with its resolved font and placement matrix.
/// </summary>
internal class GlyphRun : TextRun, IRenderable
{
	/// <summary>
	/// Stays null when the run is built with skipLayout, because the constructor returns before any
	/// checks or font work, so Children() then returns null.
	/// </summary>
	private readonly TextElement5 _img;
	//fonts loaded from embedded font programs, shared between pages
	private static readonly System.Collections.Hashtable _storedImages = new System.Collections.Hashtable();

	public GlyphRun(sprἙ renderer, string text, EquatableKey[] keys, byte[] rawText, int length, double width, System.Collections.Hashtable properties, double spacing, LanvoDex.General.Render.ViewLayer.Entities.FontFlags fontFlags, double reserved, double scale, AffineMatrix2 matrix, bool enabled, bool skipLayout, IFontFace fontFace, sprḆ fontProvider) 
		: base(renderer, text, keys, rawText, length, width, properties, spacing, fontFlags, scale, matrix, enabled, skipLayout, fontFace, fontProvider)
	{
		if (skipLayout)	
			return;

		if (renderer == null)
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", 9));

		if (rawText == null)
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", 9));

		FilterSettings settings = (FilterSettings)renderer.Filter().Clone();
		if (settings.HorizontalScaling() < 0)
			settings.SetWordSpacing(Math.Abs(settings.HorizontalScaling()));

		string name;
		if (Height().Name() == null)
			name = PdfNamedAction.DecryptString("", 9);
		else
			name = Height().Name();

		// A negative value marks mirrored text. The size is made positive for the font, and the
		// sign is kept in f for the flip added to the matrix below.
		float r = GetFontSize(renderer);
		bool f = r < 0;
		if (f)			
			r = Math.Abs(r);			

		#region truetypeMember
		FontStyle type = sprὊ.ToDrawingFontStyle(Height().Style());
		PageRenderer4 tag = renderer as PageRenderer4;
		ScaledFont fnt = null;
		if (null != tag)
		{
			if (tag.UseEmbeddedFonts)				
			{
				if (null != Height().Name() && Height() is sprᩨ)
				{
					string key = string.Format(PdfNamedAction.DecryptString("", 9), Height().Name(), r, Height().Style());
					// A font program that failed to load is never stored, so the load is tried
					// again for every run with the same key.
					if (_storedImages.ContainsKey(key))
					{
						fnt = _storedImages[key] as ScaledFont;
					}
					else
					{
						using (System.IO.MemoryStream buffer = new System.IO.MemoryStream())
						{
							try
							{
								if ((Height() as sprᩨ).Encoding() != null)
								{
									sprᩨ font11 = Height() as sprᩨ;
									// Only the first embedded entry is read. Any exception while
									// reading or parsing it is swallowed by the catch, which
									// leaves fnt null for the fallback.
									ResourceFile fontFile = font11.Encoding().Items[0];
									sprᾘ.CopyStream(fontFile.Source.ᜀ(), buffer);

									StreamSource fcf = new ByteArraySource(buffer.ToArray());
									DeflateWriter fontReader = new DeflateWriter();
									FontMetrics metrics = fontReader.Load(fcf, Height().Name());
									fnt = new ScaledFont(r, type, metrics);
									_storedImages[key] = fnt;
								}
							}
							catch (Exception)
							{
							}
						}
					}
				}
			}
		}
		if (fnt == null)//no stored
		{
			if (fontProvider == null)
				fnt = PdfFontCache.GetInstance().CreateFont(name, r, type);
			else
				fnt = fontProvider.CreateFont(name, r, type);
		}
		ArgbColor mo = null;
		ArgbColor ms = null;
		ms = sprὊ.ToColor(renderer.Compression().StrokePaint(), 1d);
		mo = sprὊ.ToColor(renderer.Compression().FillPaint(), 1d);
		SizeF m9 = fnt.MeasureText(text);
		#endregion					

		// A nonzero width replaces the measured one, scaled by the M11 of both matrices. For
		// example, width 10 with M11 values 2 and 1.5 gives 30.
		if (width != 0)
			m9.Width = (float)ScaleWidth(width, renderer);

		_ = fnt.Style;

		_img = new TextElement5(fnt, mo, ms, GetOrigin(renderer), text, m9, (float)settings.CharacterSpacing());

		renderer.Compression().Transform();
		TransformMatrix me = Depth().Data as TransformMatrix;
		TransformMatrix mf = me.ᜎ();

		if (f)			
		{
			// Prepending the (1,0,0,-1) matrix mirrors the y axis ahead of the run's own
			// transform, which undoes the negative size taken above.
			mf.ᜀ(new TransformMatrix(1f, 0f, 0f, -1f, 0f, 0f), System.Drawing.Drawing2D.MatrixOrder.Prepend);
		}
		mf.ᜀ(renderer.Compression().Clip().Data as TransformMatrix, System.Drawing.Drawing2D.MatrixOrder.Append);

		// When the combined matrix passes this four-value check, the element gets only a position
		// and the method ends; otherwise it gets the whole matrix.
		if (mf.ᜐ() == 1 && mf.lvq() == 0 && mf.lvr() == 0 && mf.ᜌ() == 1)
		{
			System.Drawing.PointF position = new System.Drawing.PointF(mf.ᜊ(), mf.ᜍ());
			_img.ᜀ(position);
			return;
		}
		_img.ᜀ(mf);
	}

	/// <summary>
	/// Empties the font table shared by all instances, so later runs load embedded fonts again.
	/// </summary>
	internal static void Name()
	{
		_storedImages.Clear();
	}

	/// <summary>
	/// Every element starts at (0,0); placement comes only from what the constructor sets
	/// afterwards.
	/// </summary>
	private System.Drawing.PointF GetOrigin(sprἙ renderer)
	{
		return new System.Drawing.PointF(0.0f, 0.0f);
	}

	private float GetFontSize(sprἙ renderer)
	{
		return (float)renderer.Filter().HorizontalScaling();
	}

	private double ScaleWidth(double width, sprἙ renderer)
	{
		return width * renderer.Filter().LineMatrix().M11() * renderer.Compression().Clip().M11();
	}

	public override string ToString()
	{
		return string.Format(PdfNamedAction.DecryptString("", 2), StartPoint(), EndPoint(), OffsetY(), Depth().OffsetX(), Depth().OffsetY());
	}

	[System.Runtime.CompilerServices.SpecialName]
	public object Children()
	{
		return _img;
	}
}
