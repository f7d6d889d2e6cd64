/*
 * Turns WordArt settings into a drawing group, and also holds a table of integer constants, a
 * small node-property holder and a per-key reference counter. The WordArt path runs in this order.
 * First, CreateTextPath lays the text out as a GDI+ GraphicsPath at an em size equal to the shape
 * height. Next, WarpPath moves every path point between a top and a bottom guide. Then
 * BuildElement rebuilds the moved points into figures of line runs and cubic Béziers. Finally,
 * CreateGroup attaches the context's brush operation and brush. The guides come from the shape's
 * own guide container when FitShape holds and exactly two are present; otherwise, or when that
 * warp throws RenderException, guides along the top and bottom edges of the shape rectangle are
 * used.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;

/// <summary>
/// Holds only integer constants, each named after its own value, with no methods or lookup.
/// Code61955Alt, Code61956Alt, Code26645Alt and Code26646Alt repeat the values of the matching
/// names without the suffix, so a comparison against either name matches the same number.
/// </summary>
internal class StatusCodes
{
	public const int Code17920 = 17920;

	public const int Code50689 = 50689;

	public const int Code9730 = 9730;

	public const int Code9219 = 9219;

	public const int Code9220 = 9220;

	public const int Code9221 = 9221;

	public const int Code9222 = 9222;

	public const int Code9223 = 9223;

	public const int Code9224 = 9224;

	public const int Code9225 = 9225;

	public const int Code9738 = 9738;

	public const int Code17931 = 17931;

	public const int Code9228 = 9228;

	public const int Code50701 = 50701;

	public const int Code33806 = 33806;

	public const int Code33807 = 33807;

	public const int Code17936 = 17936;

	public const int Code33809 = 33809;

	public const int Code25618 = 25618;

	public const int Code42003 = 42003;

	public const int Code42004 = 42004;

	public const int Code50709 = 50709;

	public const int Code9238 = 9238;

	public const int Code9239 = 9239;

	public const int Code33816 = 33816;

	public const int Code33817 = 33817;

	public const int Code33818 = 33818;

	public const int Code9755 = 9755;

	public const int Code17948 = 17948;

	public const int Code17949 = 17949;

	public const int Code17950 = 17950;

	public const int Code17951 = 17951;

	public const int Code17952 = 17952;

	public const int Code17953 = 17953;

	public const int Code17954 = 17954;

	public const int Code9251 = 9251;

	public const int Code25636 = 25636;

	public const int Code25637 = 25637;

	public const int Code25638 = 25638;

	public const int Code25639 = 25639;

	public const int Code25640 = 25640;

	public const int Code26153 = 26153;

	public const int Code50766 = 50766;

	public const int Code50767 = 50767;

	public const int Code50768 = 50768;

	public const int Code50769 = 50769;

	public const int Code9258 = 9258;

	public const int Code17451 = 17451;

	public const int Code17452 = 17452;

	public const int Code17453 = 17453;

	public const int Code33838 = 33838;

	public const int Code33839 = 33839;

	public const int Code9264 = 9264;

	public const int Code9265 = 9265;

	public const int Code50738 = 50738;

	public const int Code9267 = 9267;

	public const int Code9268 = 9268;

	public const int Code9269 = 9269;

	public const int Code9270 = 9270;

	public const int Code9271 = 9271;

	public const int Code9272 = 9272;

	public const int Code17465 = 17465;

	public const int Code17466 = 17466;

	public const int Code9275 = 9275;

	public const int Code50750 = 50750;

	public const int Code50751 = 50751;

	public const int Code9792 = 9792;

	public const int Code9281 = 9281;

	public const int Code9283 = 9283;

	public const int Code9284 = 9284;

	public const int Code50757 = 50757;

	public const int Code26181 = 26181;

	public const int Code26182 = 26182;

	public const int Code9287 = 9287;

	public const int Code9288 = 9288;

	public const int Code2048 = 2048;

	public const int Code2049 = 2049;

	public const int Code2050 = 2050;

	public const int Code27139 = 27139;

	public const int Code18436 = 18436;

	public const int Code26629 = 26629;

	public const int Code2054 = 2054;

	public const int Code18439 = 18439;

	public const int Code59912 = 59912;

	public const int Code27145 = 27145;

	public const int Code2058 = 2058;

	public const int Code18443 = 18443;

	public const int Code10764 = 10764;

	public const int Code26638 = 26638;

	public const int Code10768 = 10768;

	public const int Code18992 = 18992;

	public const int Code51761 = 51761;

	public const int Code10802 = 10802;

	public const int Code10803 = 10803;

	public const int Code10804 = 10804;

	public const int Code2101 = 2101;

	public const int Code2102 = 2102;

	public const int Code2103 = 2103;

	public const int Code2104 = 2104;

	public const int Code2105 = 2105;

	public const int Code2106 = 2106;

	public const int Code2107 = 2107;

	public const int Code2108 = 2108;

	public const int Code19005 = 19005;

	public const int Code10814 = 10814;

	public const int Code59967 = 59967;

	public const int Code34880 = 34880;

	public const int Code19009 = 19009;

	public const int Code10818 = 10818;

	public const int Code26736 = 26736;

	public const int Code19011 = 19011;

	public const int Code10820 = 10820;

	public const int Code18501 = 18501;

	public const int Code10822 = 10822;

	public const int Code51783 = 51783;

	public const int Code10824 = 10824;

	public const int Code51785 = 51785;

	public const int Code51786 = 51786;

	public const int Code18507 = 18507;

	public const int Code51788 = 51788;

	public const int Code19021 = 19021;

	public const int Code18510 = 18510;

	public const int Code19023 = 19023;

	public const int Code19024 = 19024;

	public const int Code19025 = 19025;

	public const int Code18514 = 18514;

	public const int Code10835 = 10835;

	public const int Code2132 = 2132;

	public const int Code2133 = 2133;

	public const int Code2134 = 2134;

	public const int Code51799 = 51799;

	public const int Code2136 = 2136;

	public const int Code10329 = 10329;

	public const int Code2138 = 2138;

	public const int Code2139 = 2139;

	public const int Code2178 = 2178;

	public const int Code2140 = 2140;

	public const int Code2141 = 2141;

	public const int Code19038 = 19038;

	public const int Code18527 = 18527;

	public const int Code19040 = 19040;

	public const int Code19041 = 19041;

	public const int Code51810 = 51810;

	public const int Code18531 = 18531;

	public const int Code26724 = 26724;

	public const int Code26725 = 26725;

	public const int Code18534 = 18534;

	public const int Code18535 = 18535;

	public const int Code2152 = 2152;

	public const int Code18539 = 18539;

	public const int Code18541 = 18541;

	public const int Code18542 = 18542;

	public const int Code10351 = 10351;

	public const int Code11776 = 11776;

	public const int Code52737 = 52737;

	public const int Code27650 = 27650;

	public const int Code27651 = 27651;

	public const int Code27652 = 27652;

	public const int Code27653 = 27653;

	public const int Code12288 = 12288;

	public const int Code12289 = 12289;

	public const int Code53762 = 53762;

	public const int Code61955 = 61955;

	public const int Code61956 = 61956;

	public const int Code12293 = 12293;

	public const int Code12294 = 12294;

	public const int Code20487 = 20487;

	public const int Code20488 = 20488;

	public const int Code12297 = 12297;

	public const int Code12298 = 12298;

	public const int Code20491 = 20491;

	public const int Code36876 = 36876;

	public const int Code12301 = 12301;

	public const int Code12302 = 12302;

	public const int Code45071 = 45071;

	public const int Code45072 = 45072;

	public const int Code12305 = 12305;

	public const int Code12306 = 12306;

	public const int Code12307 = 12307;

	public const int Code12308 = 12308;

	public const int Code20501 = 20501;

	public const int Code36886 = 36886;

	public const int Code45079 = 45079;

	public const int Code45080 = 45080;

	public const int Code12313 = 12313;

	public const int Code12314 = 12314;

	public const int Code20507 = 20507;

	public const int Code20508 = 20508;

	public const int Code12317 = 12317;

	public const int Code12318 = 12318;

	public const int Code45087 = 45087;

	public const int Code45088 = 45088;

	public const int Code45089 = 45089;

	public const int Code45090 = 45090;

	public const int Code36899 = 36899;

	public const int Code36900 = 36900;

	public const int Code45093 = 45093;

	public const int Code20518 = 20518;

	public const int Code53799 = 53799;

	public const int Code12840 = 12840;

	public const int Code12841 = 12841;

	public const int Code12842 = 12842;

	public const int Code28715 = 28715;

	public const int Code28716 = 28716;

	public const int Code28717 = 28717;

	public const int Code28718 = 28718;

	public const int Code21039 = 21039;

	public const int Code28720 = 28720;

	public const int Code36913 = 36913;

	public const int Code20530 = 20530;

	public const int Code20531 = 20531;

	public const int Code12857 = 12857;

	public const int Code28730 = 28730;

	public const int Code12347 = 12347;

	public const int Code12348 = 12348;

	public const int Code12350 = 12350;

	public const int Code20543 = 20543;

	public const int Code20544 = 20544;

	public const int Code20545 = 20545;

	public const int Code20546 = 20546;

	public const int Code53827 = 53827;

	public const int Code28740 = 28740;

	public const int Code21504 = 21504;

	public const int Code21642 = 21642;

	public const int Code38401 = 38401;

	public const int Code38402 = 38402;

	public const int Code13315 = 13315;

	public const int Code13414 = 13414;

	public const int Code13316 = 13316;

	public const int Code54789 = 54789;

	public const int Code54790 = 54790;

	public const int Code37895 = 37895;

	public const int Code54792 = 54792;

	public const int Code54793 = 54793;

	public const int Code29706 = 29706;

	public const int Code22027 = 22027;

	public const int Code21860 = 21860;

	public const int Code29708 = 29708;

	public const int Code54816 = 54816;

	public const int Code30241 = 30241;

	public const int Code22050 = 22050;

	public const int Code30243 = 30243;

	public const int Code22052 = 22052;

	public const int Code22053 = 22053;

	public const int Code54822 = 54822;

	public const int Code30247 = 30247;

	public const int Code30248 = 30248;

	public const int Code30249 = 30249;

	public const int Code54826 = 54826;

	public const int Code54827 = 54827;

	public const int Code54828 = 54828;

	public const int Code25703 = 25703;

	public const int Code51825 = 51825;

	public const int Code50765 = 50765;

	public const int Code54803 = 54803;

	public const int Code54834 = 54834;

	public const int Code54836 = 54836;

	public const int Code0 = 0;

	public const int Code26645 = 26645;

	public const int Code26646 = 26646;

	public const int Code18547 = 18547;

	public const int Code18548 = 18548;

	public const int Code9291 = 9291;

	public const int Code9292 = 9292;

	public const int Code54810 = 54810;

	public const int Code54811 = 54811;

	public const int Code54812 = 54812;

	public const int Code54813 = 54813;

	public const int Code54835 = 54835;

	public const int Code13845 = 13845;

	public const int Code53814 = 53814;

	public const int Code53813 = 53813;

	public const int Code53815 = 53815;

	public const int Code53812 = 53812;

	public const int Code33888 = 33888;

	public const int Code25707 = 25707;

	public const int Code26185 = 26185;

	public const int Code61955Alt = 61955;

	public const int Code61956Alt = 61956;

	public const int Code62996 = 62996;

	public const int Code62999 = 62999;

	public const int Code63000 = 63000;

	public const int Code63073 = 63073;

	public const int Code26743 = 26743;

	public const int Code2165 = 2165;

	public const int Code2166 = 2166;

	public const int Code9313 = 9313;

	public const int Code33886 = 33886;

	public const int Code33885 = 33885;

	public const int Code9307 = 9307;

	public const int Code9308 = 9308;

	public const int Code54887 = 54887;

	public const int Code13837 = 13837;

	public const int Code37902 = 37902;

	public const int Code37903 = 37903;

	public const int Code37919 = 37919;

	public const int Code37904 = 37904;

	public const int Code37918 = 37918;

	public const int Code37905 = 37905;

	public const int Code13413 = 13413;

	public const int Code54802 = 54802;

	public const int Code54806 = 54806;

	public const int Code54796 = 54796;

	public const int Code54896 = 54896;

	public const int Code54897 = 54897;

	public const int Code54899 = 54899;

	public const int Code54880 = 54880;

	public const int Code9314 = 9314;

	public const int Code17496 = 17496;

	public const int Code17497 = 17497;

	public const int Code25701 = 25701;

	public const int Code26196 = 26196;

	public const int Code50771 = 50771;

	public const int Code50796 = 50796;

	public const int Code10361 = 10361;

	public const int Code10886 = 10886;

	public const int Code18568 = 18568;

	public const int Code26645Alt = 26645;

	public const int Code26646Alt = 26646;

	public const int Code26647 = 26647;

	public const int Code26759 = 26759;

	public const int Code2065 = 2065;

	public const int Code26624 = 26624;

	public const int Code2560 = 2560;

	public const int Code10752 = 10752;

	public const int Code26880 = 26880;

	public const int Code51200 = 51200;

	public const int Code27136 = 27136;

	public const int Code18944 = 18944;

	public const int Code43264 = 43264;

	public const int Code43520 = 43520;

	public const int Code43776 = 43776;

	public const int Code54882 = 54882;

	public const int Code51849 = 51849;

	public const int Code10883 = 10883;

	public const int Code9828 = 9828;

	public const int Code50799 = 50799;

	public const int Code13928 = 13928;

	public const int Code9325 = 9325;

	public const int Code17494 = 17494;

	public const int Code17495 = 17495;

	public const int Code17493 = 17493;
}

/// <summary>
/// Adds a position and two flags to what BreakStyleInfo already carries, each behind a get/set
/// method pair with no validation. Any int, including negatives, is stored exactly as given. Both
/// flags start false, since they have no initializer.
/// </summary>
internal class NodeProperties : BreakStyleInfo
{
	private bool isVisible;

	private bool isLocked;

	[SpecialName]
	public int GetPosition()
	{
		return position;
	}

	[SpecialName]
	public void SetPosition(int value)
	{
		position = value;
	}

	[SpecialName]
	public bool GetIsVisible()
	{
		return isVisible;
	}

	[SpecialName]
	public void SetIsVisible(bool value)
	{
		isVisible = value;
	}

	[SpecialName]
	public bool GetIsLocked()
	{
		return isLocked;
	}

	[SpecialName]
	public void SetIsLocked(bool value)
	{
		isLocked = value;
	}

	/// <summary>
	/// Starts at -1 rather than 0, so a node whose position was never set can be told apart from
	/// one stored at index 0.
	/// </summary>
	private int position = -1;

	/// <summary>
	/// Only forwards the context to the base type; the fields here keep their initial values until
	/// the setters are called.
	/// </summary>
	public NodeProperties(LayoutParentContext context) : base(context)
	{
	}
}

/// <summary>
/// Counts how many times each key has been acquired and forgets a key once it has been released as
/// often. For example, two Acquire(a) calls store 2, one Release(a) leaves 1, and a second
/// Release(a) removes a, so Contains(a) then returns false. Keys are matched by their Equals and
/// GetHashCode, as Dictionary does, and a null key makes the dictionary throw.
/// </summary>
internal class ReferenceCounter
{
	/// <summary>
	/// Drops every key at once, whatever its count, so Contains is false for all keys afterwards.
	/// </summary>
	internal void Clear()
	{
		counts.Clear();
	}

	/// <summary>
	/// The first acquire adds the key with count 1; each later acquire stores the incremented value
	/// back, because the out variable is a copy.
	/// </summary>
	internal void Acquire(object key)
	{
		if (counts.TryGetValue(key, out int count))
		{
			counts[key] = ++count;
		}
		else
		{
			counts.Add(key, 1);
		}
	}

	/// <summary>
	/// Releasing a key that is not present does nothing, so extra releases cannot create negative
	/// entries.
	/// </summary>
	internal void Release(object key)
	{
		if (counts.TryGetValue(key, out int count))
		{
			if (count > 0)
			{
				count--;
			}
			// Reaching zero removes the key rather than storing 0, which keeps Contains equal to
			// "acquired more often than released".
			if (count != 0)
			{
				counts[key] = count;
			}
			else
			{
				counts.Remove(key);
			}
		}
	}

	internal bool Contains(object key)
	{
		return counts.ContainsKey(key);
	}

	/// <summary>
	/// Returns the dictionary's live key collection, not a snapshot, so calling Acquire, Release or
	/// Clear while enumerating it makes the enumerator throw InvalidOperationException.
	/// </summary>
	[SpecialName]
	internal IEnumerable GetKeys()
	{
		return counts.Keys;
	}

	private readonly Dictionary<object, int> counts = new Dictionary<object, int>();
}

internal class ContextFactory
{
	/// <summary>
	/// Returns null when the text yields no outline points, for example empty text or a shape
	/// height of zero or less; callers must handle that. Otherwise it returns a new group holding
	/// one warped element.
	/// </summary>
	internal static ElementGroup BuildWordArtShape(GameContext context)
	{
		WelriTec.Fields.WordArt wordArt = context.qix().WordArt;
		ElementGroup group = context.qim();
		BrushOperation brushOperation = context.qir();
		Brush2 brush = context.qis();
		SizeF shapeSize = context.qix().SizeInPoints;
		// The shape height in points is used as the em size, so the text outline is built roughly
		// as tall as the shape before any warping.
		float fontSize = shapeSize.Height;
		SizeF textSize;
		GraphicsPath path = CreateTextPath(wordArt, fontSize, out textSize);
		if (path.PointCount <= 0)
		{
			path.Dispose();
			return null;
		}
		// The shape's own guides are used only when __n85daaf6f7055cd5736287fae on the group
		// returns 1 and FitShape is set. Its item 0 is then treated as the guide container, and
		// that container's items 0 and 1 become the top and bottom guides.
		if (((ElementContainer)group).__n85daaf6f7055cd5736287fae() == 1 && wordArt.FitShape)
		{
			DrawingElement guides = (DrawingElement)((ElementContainer)group).__n5ef6fdf32513aa7cd11f72be(0);
			if (((ElementContainer)guides).__n85daaf6f7055cd5736287fae() == 2)
			{
				try
				{
					// wordArt.Trim is passed as the fit flag. When it is false, the box is the
					// measured text size with the font size as height, instead of the outline's
					// own bounds.
					DrawingElement warped = WarpPath(path, (BrushTransform)((ElementContainer)guides).__n5ef6fdf32513aa7cd11f72be(0), (BrushTransform)((ElementContainer)guides).__n5ef6fdf32513aa7cd11f72be(1), wordArt.Trim, fontSize, textSize);
					// The path is disposed only after WarpPath succeeds. If WarpPath throws, the
					// path is still alive for the rectangle fallback, and WarpPath never changes
					// the path itself.
					path.Dispose();
					return CreateGroup(warped, brushOperation, brush);
				}
				catch (RenderException)
				{
				}
			}
		}
		// Also the route taken when the guide count differs or the shape warp threw. The text is
		// stretched from its bounds onto the whole shape rectangle.
		DrawingElement element = WarpToRectangle(context, path, shapeSize);
		path.Dispose();
		return CreateGroup(element, brushOperation, brush);
	}

	/// <summary>
	/// Builds two straight guides, one along the top edge from (0,0) to (width,0) and one along the
	/// bottom edge from (0,height) to (width,height). It warps with fit on, so the outline's
	/// bounding box is mapped onto the shape size; the SizeF.Empty argument is ignored in that
	/// mode.
	/// </summary>
	private static DrawingElement WarpToRectangle(GameContext context, GraphicsPath path, SizeF size)
	{
		BrushTransform topGuide = new BrushTransform();
		((ElementContainer)topGuide).__n454f63ac30c8322997ef025e((IVisitable)new CurvePath(new PointF[2]
		{
			PointF.Empty,
			new PointF(size.Width, 0f)
		}));
		BrushTransform bottomGuide = new BrushTransform();
		((ElementContainer)bottomGuide).__n454f63ac30c8322997ef025e((IVisitable)new CurvePath(new PointF[2]
		{
			new PointF(0f, size.Height),
			new PointF(size.Width, size.Height)
		}));
		return WarpPath(path, topGuide, bottomGuide, fit: true, size.Height, SizeF.Empty);
	}

	/// <summary>
	/// The brush operation and the brush are attached to the element before the element is added to
	/// a fresh group, so the returned group holds exactly this one element.
	/// </summary>
	private static ElementGroup CreateGroup(DrawingElement element, BrushOperation brushOperation, Brush2 brush)
	{
		ElementGroup group = new ElementGroup();
		element.__n454f63ac30c8322997ef025e(brushOperation);
		element.__n454f63ac30c8322997ef025e(brush);
		((ElementContainer)group).__n454f63ac30c8322997ef025e((IVisitable)element);
		return group;
	}

	/// <summary>
	/// When fontSize is zero or less, this returns an empty path and a zero size. BuildWordArtShape
	/// then sees PointCount 0 and returns null. In every other case the caller owns the returned
	/// path and must dispose it.
	/// </summary>
	private static GraphicsPath CreateTextPath(WelriTec.Fields.WordArt wordArt, float fontSize, out SizeF textSize)
	{
		if (fontSize <= 0f)
		{
			textSize = new SizeF(0f, 0f);
			return new GraphicsPath();
		}
		int style = GetFontStyle(wordArt.Bold, wordArt.Italic, wordArt.StrikeThrough, wordArt.Underline);
		Font font = FontFactory2.__n5feceb66ffc86f38d952786c(wordArt.FontFamily, fontSize, (FontStyle)style);
		try
		{
			// Reads the style back from the created font, so the outline uses whatever style that
			// font actually carries rather than the requested bits.
			style = (int)font.Style;
			// Works on a copy of the shared typographic format, so changing LineAlignment and
			// disposing it later does not touch StringFormat.GenericTypographic.
			StringFormat stringFormat = new StringFormat(StringFormat.GenericTypographic);
			// With far line alignment, the origin's y marks the bottom of the line. Laying out at
			// (0, fontSize) therefore puts the glyphs roughly between y 0 and y fontSize.
			stringFormat.LineAlignment = StringAlignment.Far;
			GraphicsPath graphicsPath = new GraphicsPath();
			string text = TextConversion.ReplaceVariantSpaces(wordArt.Text);
			graphicsPath.AddString(text, font.FontFamily, style, fontSize, new PointF(0f, fontSize), stringFormat);
			// Measured with the same text, font and format as the outline, so the size matches the
			// path. It is only used when the warp runs with fit off.
			textSize = MeasureText(text, font, stringFormat);
			stringFormat.Dispose();
			return graphicsPath;
		}
		finally
		{
			// Disposed in finally, so the font is released even when AddString or the measuring
			// throws.
			if (font != null)
			{
				((IDisposable)font).Dispose();
			}
		}
	}

	/// <summary>
	/// Each flag sets its own bit, so any combination is valid; bold with underline, for example,
	/// gives 1 | 4 = 5.
	/// </summary>
	private static int GetFontStyle(bool bold, bool italic, bool strikeThrough, bool underline)
	{
		// The bits match FontStyle: Bold = 1, Italic = 2, Underline = 4, Strikeout = 8.
		int style = 0;
		if (bold)
		{
			style |= 1;
		}
		if (italic)
		{
			style |= 2;
		}
		if (underline)
		{
			style |= 4;
		}
		if (strikeThrough)
		{
			style |= 8;
		}
		return style;
	}

	/// <summary>
	/// A 1×1 bitmap exists only to supply a Graphics object for measuring. MeasureString reports in
	/// that Graphics' pixels, and dividing by DpiX and DpiY turns the result into inches before it
	/// is passed through GradientMath.__n535fa30d7e25dd8a49f15367.
	/// </summary>
	private static SizeF MeasureText(string text, Font font, StringFormat format)
	{
		Bitmap bitmap = new Bitmap(1, 1);
		Graphics graphics = ImageScaler.__n5feceb66ffc86f38d952786c(bitmap);
		PointF origin = PointF.Empty;
		SizeF size = graphics.MeasureString(text, font, origin, format);
		float width = (float)GradientMath.__n535fa30d7e25dd8a49f15367(size.Width / graphics.DpiX);
		float height = (float)GradientMath.__n535fa30d7e25dd8a49f15367(size.Height / graphics.DpiY);
		graphics.Dispose();
		bitmap.Dispose();
		return new SizeF(width, height);
	}

	/// <summary>
	/// Maps every point of the path into the band between the two guides and returns the rebuilt
	/// element; the path is unchanged. With fit on, the box is the path's bounding rectangle. With
	/// fit off, it starts at (0,0) with width size.Width and height height.
	/// </summary>
	private static DrawingElement WarpPath(GraphicsPath path, BrushTransform topGuide, BrushTransform bottomGuide, bool fit, float height, SizeF size)
	{
		float left = 0f;
		float top = 0f;
		float boxWidth = size.Width;
		float boxHeight = height;
		if (fit)
		{
			RectangleF bounds = path.GetBounds();
			left = bounds.Left;
			top = bounds.Top;
			boxWidth = bounds.Width;
			boxHeight = bounds.Height;
		}
		// PathPoints returns a new array, so writing warped points into it leaves the GraphicsPath
		// unchanged, which the RenderException fallback relies on.
		PointF[] points = path.PathPoints;
		PointInterpolator interpolator = new PointInterpolator();
		for (int i = 0; i < points.Length; i++)
		{
			PointF point = points[i];
			float offsetX = point.X - left;
			float offsetY = point.Y - top;
			// Worked example with box left 10 and width 100: a point at x=60 gives ratioX 0.5.
			// Ratios above 1 are capped, while ratios below 0 pass through unchanged.
			float ratioX = offsetX / boxWidth;
			float ratioY = offsetY / boxHeight;
			if (ratioX > 1f)
			{
				ratioX = 1f;
			}
			if (ratioY > 1f)
			{
				ratioY = 1f;
			}
			// The same horizontal ratio is looked up on both guides, so a point keeps its relative
			// position across the text even when the guides have different lengths.
			PointF start = interpolator.mqd(topGuide, ratioX);
			PointF end = interpolator.mqd(bottomGuide, ratioX);
			float distance = PointInterpolator.mqd(start, end);
			// Places the point distance * ratioY from the top-guide point towards the bottom-guide
			// point. With guide points 40 apart and ratioY 0.25, that offset is 10.
			PointF warped = PointInterpolator.mqd(start, end, distance * ratioY);
			points[i] = warped;
		}
		return BuildElement(points, path.PathTypes);
	}

	/// <summary>
	/// Reads GDI+ point types: 0 starts a figure, 1 is a line point, 3 is a Bézier point, and the
	/// 0x80 bit closes the current figure. A figure enters the element only when a point carries
	/// the 0x80 flag, so the element's figures follow the path's subpaths in order.
	/// </summary>
	private static DrawingElement BuildElement(PointF[] points, byte[] types)
	{
		DrawingElement element = new DrawingElement();
		BrushTransform figure = null;
		PointF[] bezier = new PointF[4]
		{
			PointF.Empty,
			PointF.Empty,
			PointF.Empty,
			PointF.Empty
		};
		PointF lastPoint = PointF.Empty;
		int bezierCount = 0;
		CurvePath line = null;
		for (int i = 0; i < points.Length; i++)
		{
			float x = points[i].X;
			float y = points[i].Y;
			// A start point opens a new figure and only records where the next segment begins; it
			// adds no geometry of its own.
			if (types[i] == 0)
			{
				figure = new BrushTransform();
				figure.__n454f63ac30c8322997ef025e(true);
				line = null;
				lastPoint = new PointF(x, y);
				continue;
			}
			// The Bézier test must come before the line test, because the Bézier value 3 also has
			// bit 1 set and would otherwise be read as a line point.
			if ((types[i] & 3) == 3)
			{
				line = null;
				// A fresh four-point array is needed for each curve, because the previous array
				// was handed to a CurveSet and reusing it would overwrite that curve's points.
				if (bezierCount == 0)
				{
					bezier = new PointF[4]
					{
						PointF.Empty,
						PointF.Empty,
						PointF.Empty,
						PointF.Empty
					};
					// The curve's first control point is the end of the previous segment. The next
					// three Bézier points fill slots 1 to 3.
					bezier[0] = lastPoint;
				}
				bezierCount++;
				bezier[bezierCount] = new PointF(x, y);
				// After the third Bézier point the curve is complete. Its end point becomes the
				// start for whatever segment follows.
				if (bezierCount == 3)
				{
					bezierCount = 0;
					((ElementContainer)figure).__n454f63ac30c8322997ef025e((IVisitable)new CurveSet(bezier));
					lastPoint = bezier[3];
				}
			}
			else if ((types[i] & 1) == 1)
			{
				// Consecutive line points share one CurvePath, seeded with the previous end point.
				// A Bézier or a new figure clears line, so the next line point starts a new run.
				if (line == null)
				{
					line = new CurvePath();
					((ElementContainer)figure).__n454f63ac30c8322997ef025e((IVisitable)line);
					line.__n5ef6fdf32513aa7cd11f72be().Add(lastPoint);
				}
				lastPoint = new PointF(x, y);
				line.__n5ef6fdf32513aa7cd11f72be().Add(lastPoint);
			}
			// A closing flag can sit on a line or a Bézier point, so this check runs after that
			// point has been added to the figure.
			if ((types[i] & 0x80) == 0x80)
			{
				((ElementContainer)element).__n454f63ac30c8322997ef025e((IVisitable)figure);
				// A new figure is prepared at once, so points that follow a close without a start
				// point of their own still have somewhere to go.
				figure = new BrushTransform();
				figure.__n454f63ac30c8322997ef025e(true);
				line = null;
				bezierCount = 0;
			}
		}
		return element;
	}
}
