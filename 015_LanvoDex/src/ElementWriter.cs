/*
 * Writes page content as a series of calls on an IContentWriter. WriteBookmark takes a page number
 * and two sizes and sets a 4/3 scale transform. The Write methods then emit elements, text runs,
 * images and link targets, and Finish and Flush make the ydc calls that pair with earlier ydb
 * calls. The readonly extendedOutput flag picks between alternate forms in WriteBookmark, Finish
 * and FormatHyperlink, so one instance never mixes them. isRightToLeft chooses whether geometry is
 * built by ColorFormatter.zlb or ImageBuilder.guk, and ApplyStyle records in styleApplied whether
 * ResetState has anything to do.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

using LanvoDex.Actions;
using LanvoDex.General.Paper.Base;

internal class ElementWriter
{
	/// <summary>
	/// Shared document state, used here for the bookmark comment, font strings, hyperlink targets,
	/// styles and image rendering.
	/// </summary>
	private readonly DocumentContext5 context;

	private readonly IContentWriter writer;

	/// <summary>
	/// Fixed at construction; WriteBookmark and Finish branch on it in matching ways.
	/// </summary>
	private readonly bool extendedOutput;

	/// <summary>
	/// Result of the last ApplyStyle; ResetState acts only when it is true.
	/// </summary>
	private bool styleApplied;

	private const double MinimumSize = 48.0;

	private int pageNumber;

	/// <summary>
	/// Not set inside this class; callers set it before writing. When true, geometry comes from
	/// ImageBuilder.guk instead of ColorFormatter.zlb, and StyleResolver.abdp receives it.
	/// </summary>
	internal bool isRightToLeft = false;

	internal ElementWriter(DocumentContext5 A_0, IContentWriter A_1, bool A_2)
	{
		context = A_0;
		writer = A_1;
		extendedOutput = A_2;
	}

	/// <summary>
	/// Extended output makes a ycz call and two extra ydi calls where the plain form makes one ydb;
	/// Finish mirrors this with yda or a second ydc. Both sizes are floored by ClampSize, the page
	/// number is formatted into one ydi value, and a comment is written only in extended mode when
	/// context.omq().aeay() is non-empty.
	/// </summary>
	internal void WriteBookmark(int A_0, float A_1, float A_2)
	{
		pageNumber = A_0;
		if (extendedOutput)
		{
			writer.ycz(LanvoDex.Actions.PdfNamedAction.b("\0\0俀彂億僆", 17));
			writer.ydi(LanvoDex.Actions.PdfNamedAction.b("\0\0俀彂億僆", 17), LanvoDex.Actions.PdfNamedAction.b("\0\0俀彂億僆", 17));
			writer.ydi(LanvoDex.Actions.PdfNamedAction.b("\0\0俀彂億僆", 17), LanvoDex.Actions.PdfNamedAction.b("\0\0俀彂億僆", 17));
		}
		else
		{
			writer.ydb(LanvoDex.Actions.PdfNamedAction.b("\0\0俀彂億僆", 17));
		}
		writer.ydi(LanvoDex.Actions.PdfNamedAction.b("\0\0俀彂億僆", 17), LanvoDex.Actions.PdfNamedAction.b("\0\0俀彂億僆", 17));
		writer.admt(LanvoDex.Actions.PdfNamedAction.b("(0(0/*cluster:spr4763*/", 17), ClampSize(A_1));
		writer.admt(LanvoDex.Actions.PdfNamedAction.b("(0(0/*cluster:spr4763*/", 17), ClampSize(A_2));
		writer.ydi(LanvoDex.Actions.PdfNamedAction.b("\0\0俀彂億僆", 17), string.Format(LanvoDex.Actions.PdfNamedAction.b("\0\0俀彂億僆", 17), A_0));
		if (DataUtils.IsNonEmpty(context.omq().aeay()) && extendedOutput)
		{
			writer.ycy().WriteComment(string.Format(LanvoDex.Actions.PdfNamedAction.b("\0\0俀彂億僆", 17), context.omq().aeay()));
		}
		writer.ydb(LanvoDex.Actions.PdfNamedAction.b("\0\0俀彂億僆", 17));
		// A fresh matrix scaled by 4/3 (1.3333334) on both axes is written last, after the second
		// ydb.
		TransformMatrix matrix = new TransformMatrix();
		matrix.xun(1.3333334f, 1.3333334f, MatrixOrder.Prepend);
		writer.admt(LanvoDex.Actions.PdfNamedAction.b("\0\0俀彂億僆", 17), matrix);
	}

	/// <summary>
	/// Converts through MathUtil3.umy and floors the result at 48: a converted 30 returns 48,
	/// exactly 48 returns 48, and 100 returns 100.
	/// </summary>
	private static double ClampSize(float A_0)
	{
		double num = MathUtil3.umy(A_0);
		if (num <= 48.0)
		{
			return 48.0;
		}
		return num;
	}

	/// <summary>
	/// The first ydc pairs with the ydb at the end of WriteBookmark; then yda in extended mode, or
	/// a second ydc for the plain form's first ydb.
	/// </summary>
	internal void Finish()
	{
		writer.ydc();
		if (extendedOutput)
		{
			writer.yda();
		}
		else
		{
			writer.ydc();
		}
	}

	/// <summary>
	/// Makes one ydb call and no ydc; Flush supplies a single ydc. The transform is written before
	/// the ElementChecks.admw gate, so an element that fails the gate or has an out-of-range clip
	/// point still gets its transform but no geometry.
	/// </summary>
	internal void WriteElement(Node2 A_0)
	{
		writer.ydb(LanvoDex.Actions.PdfNamedAction.b("(0(0/*cluster:spr4763*/", 6));
		if (A_0.GetContainer() != null)
		{
			this.WriteHyperlink(A_0.GetContainer());
			writer.ydi(LanvoDex.Actions.PdfNamedAction.b("(0(0/*cluster:spr4763*/", 6), FormatHyperlink(A_0.GetContainer()));
		}
		// The transform block runs only when TransformMatrix.xul(target, null) returns true.
		if (TransformMatrix.xul(A_0.GetTarget(), null))
		{
			if (A_0.GetTarget().xuf() != 0f)
			{
				ContentNode node = A_0;
				if (node.etr() > 0 && node.etq(0) is BitmapData2)
				{
					BitmapData2 bitmap = node.etq(0) as BitmapData2;
					// For a first child whose euc() is a LinearGradientBrushData, the target is
					// replaced by a copy whose fifth component is shifted by the X of
					// matrix.xun(matrix.xuf()). SetTarget stores it, so the shift stays on the
					// node.
					if (bitmap.euc() is LinearGradientBrushData)
					{
						TransformMatrix matrix = A_0.GetTarget();
						PointF s = matrix.xun(matrix.xuf());
						A_0.SetTarget(new TransformMatrix(matrix.xue(), matrix.xuf(), matrix.xug(), matrix.xuh(), matrix.xui() + s.X, matrix.xuj()));
					}
				}
			}
			writer.admt(LanvoDex.Actions.PdfNamedAction.b("(0(0/*cluster:spr4763*/", 6), A_0.GetTarget());
		}
		if (!ElementChecks.admw(A_0))
		{
			return;
		}
		if (A_0.__n4e07408562bedb8b60ce05c1() != null && A_0.__n4e07408562bedb8b60ce05c1().etu().Count > 0)
		{
			ArrayList clips = A_0.__n4e07408562bedb8b60ce05c1().etu();
			ClipNode clip = (ClipNode)clips[0];
			PointF pointF = clip.hyw();
			// A first clip point with either coordinate beyond ±1e7 ends the method before any
			// geometry is written: 2e7 in X stops it, 9.9e6 does not.
			if (Math.Abs(pointF.X) > 1E+07f || Math.Abs(pointF.Y) > 1E+07f)
			{
				return;
			}
		}
		// The right-to-left path asks ImageBuilder.guk for detailed geometry.
		if (!isRightToLeft)
		{
			ColorFormatter formatter = new ColorFormatter();
			writer.ydi(LanvoDex.Actions.PdfNamedAction.b("(0(0/*cluster:spr4763*/", 6), formatter.zlb(A_0.__n4e07408562bedb8b60ce05c1()));
			return;
		}
		ImageBuilder builder = new ImageBuilder();
		writer.ydi(LanvoDex.Actions.PdfNamedAction.b("(0(0/*cluster:spr4763*/", 6), builder.guk(A_0.__n4e07408562bedb8b60ce05c1(), detailedGeometry: true));
	}

	internal void Flush()
	{
		writer.ydc();
	}

	internal void ApplyStyle(BitmapData2 A_0)
	{
		// Stores whether abdp applied a style, so ResetState calls its one-argument form only in
		// that case.
		styleApplied = StyleResolver.abdp(writer, context, A_0, isRightToLeft);
	}

	internal void ResetState()
	{
		if (styleApplied)
		{
			StyleResolver.abdp(writer);
		}
	}

	/// <summary>
	/// The two ydb calls here are matched by the two ydc calls at the end; WriteMaskedImage keeps
	/// its own pair balanced in between.
	/// </summary>
	internal void WriteBlock(ImageElement A_0)
	{
		writer.ydb(LanvoDex.Actions.PdfNamedAction.b("(0(0/*cluster:spr4763*/", 13));
		if (A_0.uol() != null)
		{
			this.WriteHyperlink(A_0.uol());
			writer.ydi(LanvoDex.Actions.PdfNamedAction.b("(0(0/*cluster:spr4763*/", 13), FormatHyperlink(A_0.uol()));
		}
		// Bounds are a rectangle built from uoc() and uof(); unlike WriteElement, guk is asked for
		// non-detailed geometry here.
		BitmapData2 bounds = BitmapData2.eud(new RectangleF(A_0.uoc(), A_0.uof()));
		if (!isRightToLeft)
		{
			ColorFormatter formatter = new ColorFormatter();
			writer.ydi(LanvoDex.Actions.PdfNamedAction.b("(0(0/*cluster:spr4763*/", 13), formatter.zlb(bounds));
		}
		else
		{
			ImageBuilder builder = new ImageBuilder();
			writer.ydi(LanvoDex.Actions.PdfNamedAction.b("(0(0/*cluster:spr4763*/", 13), builder.guk(bounds, detailedGeometry: false));
		}
		if (A_0.uom() != null)
		{
			this.WriteMaskedImage(A_0);
		}
		writer.ydb(LanvoDex.Actions.PdfNamedAction.b("\0\0俀彂億僆", 13));
		ImageRenderer.sxi(writer, context, A_0.uoi(), A_0.uok(), A_0.uoh(), WrapMode.Clamp, null);
		writer.ydc();
		writer.ydc();
	}

	internal void WriteTextRun(TextRun A_0)
	{
		// The text goes through writer.ydj and then context.omr with the run's font before the
		// path is derived from it; if the result is empty, nothing is written.
		string s = A_0.__n6c658ee83fb7e812482494f3();
		s = writer.ydj(s);
		s = context.omr(A_0.eux().Font(), s);
		string path = context.__n6b86b273ff34fce19d6b804e(A_0.eux().Font(), s);
		if (!DataUtils.IsNonEmpty(s))
		{
			return;
		}
		// A string that starts with this prefix gets the prefix added once more in front.
		if (s.StartsWith(LanvoDex.Actions.PdfNamedAction.b("\0\0俀彂億僆", 3)))
		{
			s = LanvoDex.Actions.PdfNamedAction.b("\0\0俀彂億僆", 3) + s;
		}
		writer.ydb(LanvoDex.Actions.PdfNamedAction.b("\0\0俀彂億僆", 3));
		writer.admt(LanvoDex.Actions.PdfNamedAction.b("\0\0俀彂億僆", 3), A_0.euy().X);
		writer.admt(LanvoDex.Actions.PdfNamedAction.b("\0\0俀彂億僆", 3), A_0.euy().Y);
		writer.ydi(LanvoDex.Actions.PdfNamedAction.b("\0\0俀彂億僆", 3), s);
		if (DataUtils.IsNonEmpty(path))
		{
			writer.ydi(LanvoDex.Actions.PdfNamedAction.b("\0\0俀彂億僆", 3), path);
		}
		// Uses euz() unless its qes() is true, then eva() under the same test, else Brush2.pzi.
		// For example, if euz's qes is true and eva's is false, eva is used.
		Brush2 brush = (!A_0.euz().qes()) ? A_0.euz() : ((!A_0.eva().qes()) ? A_0.eva() : Brush2.pzi);
		writer.admt(LanvoDex.Actions.PdfNamedAction.b("\0\0俀彂億僆", 3), brush);
		writer.admt(LanvoDex.Actions.PdfNamedAction.b("\0\0俀彂億僆", 3), A_0.eux().Size());
		string fontUri = context.omr(A_0.eux().Font());
		writer.ydi(LanvoDex.Actions.PdfNamedAction.b("\0\0俀彂億僆", 3), fontUri);
		// Nothing is written when the font needs neither skew nor emboldening.
		string text = GetFontStyleSimulations(A_0.eux());
		if (DataUtils.IsNonEmpty(text))
		{
			writer.ydi(LanvoDex.Actions.PdfNamedAction.b("\0\0俀彂億僆", 3), text);
		}
		if (TransformMatrix.xul(A_0.__nd4735e3a265e16eee03f5971(), null))
		{
			writer.admt(LanvoDex.Actions.PdfNamedAction.b("\0\0俀彂億僆", 3), A_0.__nd4735e3a265e16eee03f5971());
		}
		if (A_0.__n4e07408562bedb8b60ce05c1() != null)
		{
			if (!isRightToLeft)
			{
				ColorFormatter formatter = new ColorFormatter();
				writer.ydi(LanvoDex.Actions.PdfNamedAction.b("\0\0俀彂億僆", 3), formatter.zlb(A_0.__n4e07408562bedb8b60ce05c1()));
			}
			else
			{
				ImageBuilder builder = new ImageBuilder();
				writer.ydi(LanvoDex.Actions.PdfNamedAction.b("\0\0俀彂億僆", 3), builder.guk(A_0.__n4e07408562bedb8b60ce05c1(), detailedGeometry: true));
			}
		}
		if (A_0.evh() != null)
		{
			this.WriteHyperlink(A_0.evh());
			writer.ydi(LanvoDex.Actions.PdfNamedAction.b("\0\0俀彂億僆", 3), FormatHyperlink(A_0.evh()));
		}
		writer.ydc();
	}

	/// <summary>
	/// Writes a name and an origin whose X and Y go through FormattingHelper.FormatFloatPadded,
	/// then Brush2.qem, all inside one ydb/ydc pair.
	/// </summary>
	internal void WriteLinkTarget(string A_0, PointF A_1)
	{
		writer.ydb(LanvoDex.Actions.PdfNamedAction.b("\0\0氄佇刈儋倸冑儷", 11));
		writer.ydi(LanvoDex.Actions.PdfNamedAction.b("\0\0氄佇刈儋倸冑儷", 11), A_0);
		string origin = string.Format(LanvoDex.Actions.PdfNamedAction.b("\0\0氄佇刈儋倸冑儷", 11), FormattingHelper.FormatFloatPadded(A_1.X), FormattingHelper.FormatFloatPadded(A_1.Y));
		writer.ydi(LanvoDex.Actions.PdfNamedAction.b("\0\0氄佇刈儋倸冑儷", 11), origin);
		writer.admt(LanvoDex.Actions.PdfNamedAction.b("\0\0氄佇刈儋倸冑儷", 11), Brush2.qem);
		writer.ydc();
	}

	/// <summary>
	/// Picks one of three results: skew only, skew with emboldening, or emboldening only. If
	/// neither is needed, result keeps its initial value.
	/// </summary>
	private static string GetFontStyleSimulations(FontMetrics A_0)
	{
		string result = "";
		if (A_0.NeedsSkew())
		{
			if (!A_0.NeedsEmboldening())
			{
				result = LanvoDex.Actions.PdfNamedAction.b("\0\0氄佇刈儋倸冑儷", 8);
			}
			else
			{
				result = LanvoDex.Actions.PdfNamedAction.b("\0\0氄佇刈儋倸冑儷", 8);
			}
		}
		else if (A_0.NeedsEmboldening())
		{
			result = LanvoDex.Actions.PdfNamedAction.b("\0\0氄佇刈儋倸冑儷", 8);
		}
		return result;
	}

	/// <summary>
	/// Non-local links return their target unchanged. Local ones format the value context derives
	/// from the target, using a format chosen by extendedOutput.
	/// </summary>
	private string FormatHyperlink(PsHyperlink A_0)
	{
		if (!A_0.GetIsLocal())
		{
			return A_0.GetTarget();
		}
		string format = (!extendedOutput) ? LanvoDex.Actions.PdfNamedAction.b("\0\0氄佇刈儋倸冑儷", 14) : LanvoDex.Actions.PdfNamedAction.b("\0\0氄佇刈儋倸冑儷", 14);
		return string.Format(format, context.__n6b86b273ff34fce19d6b804e(A_0.GetTarget()));
	}

	/// <summary>
	/// Passes uom() to an encoder built from the uoi() bytes, saves the result as PNG into memory
	/// and renders it with the same uok() and uoh() arguments as the main image. The using blocks
	/// dispose of both the encoder and the stream.
	/// </summary>
	private void WriteMaskedImage(ImageElement A_0)
	{
		writer.ydb(LanvoDex.Actions.PdfNamedAction.b("\0\0氄佇刈儋倸冑儷", 14));
		using (ImageEncoder encoder = new ImageEncoder(A_0.uoi()))
		{
			encoder.xsp(A_0.uom());
			using (MemoryStream memoryStream = new MemoryStream())
			{
				encoder.xsp(memoryStream, FileFormat.Png);
				ImageRenderer.sxi(writer, context, memoryStream.ToArray(), A_0.uok(), A_0.uoh(), WrapMode.Clamp, null);
			}
		}
		writer.ydc();
	}

	private void WriteHyperlink(PsHyperlink A_0)
	{
	}
}
