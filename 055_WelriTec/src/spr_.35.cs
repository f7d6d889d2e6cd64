/*
 * Reverses and copies vector path elements through visitor callbacks, and reads Word XML values,
 * turning lengths with unit suffixes into half points or twips. PathReverser walks a path's
 * children from last to first and keeps the new child in the field iss, so its visit callbacks can
 * insert rebuilt parts at index 0. PathCopier works the same way: CopyNode sets the field ist,
 * VisitPoint adds a new child to it, and the other callbacks append into that child. WordXmlReader
 * holds a text buffer, a stack, a filter and a warning source for the code that uses it.
 * FootnoteWriter moves a position held in a FileInfoBlock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using system = System.Collections;
using System.Drawing;
using System.IO;
using System.Text;
using WelriTec;
using WelriTec.Core;
using WelriTec.Documents;

internal partial class PathReverser : PathVisitor
{
	/// <summary>
	/// Creates a new visitor on each call, because BuildReversedPath keeps the current child in the
	/// instance field iss.
	/// </summary>
	internal static IElement Transform(IElement A_0)
	{
		PathReverser v = new PathReverser();
		return v.BuildReversedPath(A_0);
	}

	/// <summary>
	/// Children are read from the highest index down to 0 and appended in that order, so the last
	/// child comes first. An element with no children returns the copy from A_0.ᜀ(false) unchanged.
	/// </summary>
	internal IElement BuildReversedPath(IElement A_0)
	{
		IElement v2 = A_0.ᜀ(false);
		if (((__n4c53b721deecb154456dac8d) A_0).ᜋ() != 0)
		{
			for (int index = ((__n4c53b721deecb154456dac8d) A_0).ᜋ() - 1; index >= 0; index--)
			{
				IImageElement point = (IImageElement) ((__n4c53b721deecb154456dac8d) A_0).ᜀ(index);
				// Must be set before the child accepts the visitor, because VisitPath and
				// VisitRectangle write into iss.
				iss = new IImageElement();
				iss.ᜀ(point.ᜁ());
				((sprΆ) point).ᜀ((PathVisitor) this);
				((__n4c53b721deecb154456dac8d) v2).ᜁ((sprΆ) iss);
			}
		}
		return v2;
	}

	public override void VisitPath(ILineElement A_0)
	{
		// Clones the point list so that Reverse changes only the copy and the source path keeps
		// its order.
		ArrayList cv = (ArrayList) A_0.ᜀ().Clone();
		cv.Reverse();
		// Inserts at index 0 of iss, so the segments of one child also come out in reverse order;
		// for example, segments A then B are stored as B, A.
		ILineElement n = new ILineElement((PointF[]) cv.ToArray(typeof(PointF)));
		((__n4c53b721deecb154456dac8d) iss).ᜀ(0, (sprΆ) n);
	}

	/// <summary>
	/// Builds a new BezierCommand from parts of the source command and inserts it at the front of
	/// iss, like VisitPath.
	/// </summary>
	public override void VisitRectangle(BezierCommand A_0)
	{
		BezierCommand v;
		ArrowShape n;
		n = A_0.ᜀ();
		v = new BezierCommand(n.ᜀ(), A_0.ᜀ().ᜃ(), A_0.ᜀ().ᜄ(), A_0.ᜀ().ᜂ());
		((__n4c53b721deecb154456dac8d) iss).ᜀ(0, (sprΆ) v);
	}
}

internal partial class PathCopier : PathVisitor
{
	/// <summary>
	/// A_1 and A_2 decide whether two values from the source are carried over to the copy or set to
	/// null.
	/// </summary>
	internal IElement CopyNode(IElement A_0, bool A_1, bool A_2)
	{
		ist = new IElement();
		((sprΆ) A_0).ᜀ((PathVisitor) this);
		ist.ᜀ(A_1 ? A_0.ᜀ() : null);
		ist.ᜀ(A_2 ? A_0.ᜈ() : null);
		return ist;
	}

	/// <summary>
	/// VisitPoint must run before VisitPath or VisitRectangle, which append into the child it
	/// stores in the field ᜁ.
	/// </summary>
	public override void VisitPoint(IImageElement A_0)
	{
		ᜁ = new IImageElement();
		ᜁ.ᜀ(A_0.ᜁ());
		((__n4c53b721deecb154456dac8d) ist).ᜁ((sprΆ) ᜁ);
	}

	public override void VisitPath(ILineElement A_0)
	{
		ILineElement a = new ILineElement();
		// Adds the source's points to a new list, so the copy and the source do not share one
		// list.
		a.ᜀ().AddRange((system::ICollection) A_0.ᜀ());
		((__n4c53b721deecb154456dac8d) ᜁ).ᜁ((sprΆ) a);
	}

	public override void VisitRectangle(BezierCommand A_0)
	{
		BezierCommand value;
		value = new BezierCommand(A_0.ᜀ());
		((__n4c53b721deecb154456dac8d) ᜁ).ᜁ((sprΆ) value);
	}
}

internal class VisitorBase : __na0417312ace83b58e5df874b
{
}

internal partial class WordXmlReader : __n428d47a8c9937a313b2c5f7c
{
	private static Dictionary<string, int> unitKeys;

	internal WordXmlReader(Stream A_0) : this(A_0, (RenderFilter) null, LanvoDex.General.Paper.Base.WarningSourceCore.CORE)
	{
	}

	/// <summary>
	/// Both constructor pairs set the same four fields; the shorter overloads pass a null filter
	/// and WarningSourceCore.CORE.
	/// </summary>
	internal WordXmlReader(Stream A_0, RenderFilter A_1, LanvoDex.General.Paper.Base.WarningSourceCore A_2) : base(A_0)
	{
		jbu = new StringBuilder();
		jbv = new Stack();
		jby = A_1;
		jbz = A_2;
	}

	internal WordXmlReader(string A_0, Hashtable A_1) : this(A_0, A_1, (RenderFilter) null, LanvoDex.General.Paper.Base.WarningSourceCore.CORE)
	{
	}

	internal WordXmlReader(string A_0, Hashtable A_1, RenderFilter A_2, LanvoDex.General.Paper.Base.WarningSourceCore A_3) : base(A_0, A_1)
	{
		jbu = new StringBuilder();
		jbv = new Stack();
		jby = A_2;
		jbz = A_3;
	}

	/// <summary>
	/// Does nothing; Finish is the method that closes the base reader.
	/// </summary>
	public override void Close()
	{
	}

	internal void RaiseWarning(LanvoDex.General.Paper.Base.WarningTypeCore A_0, LanvoDex.General.Paper.Base.WarningSourceCore A_1, string A_2)
	{
		base.Close();
	}

	internal void Finish()
	{
		base.Close();
	}

	internal virtual bool IsEndOfField()
	{
		int d = 13;
		throw new InvalidOperationException(BookmarkStart.b("㐿臂胄揆啨崊牬犮焰熲爴牶ᝇ뵉䁋", d));
	}

	internal string ReadArgument()
	{
		int cg = 8;
		return base.ᜀ(BookmarkStart.b("㘳舵胠揜啺崊牬犮焰熲爴牶ᝇ뵉䁋鑑䍓", cg), (string) null);
	}

	internal string ReadText()
	{
		int d = 8;
		return base.ᜀ(BookmarkStart.b("㘷舵肠揁啽崊牬犮焰熲爴牶ᝇ뵉䁋鑑䍓", d), (string) null);
	}

	/// <summary>
	/// Returns 0 when the check on the text fails, and otherwise parses it as an integer.
	/// </summary>
	internal int ReadInt()
	{
		string A_ = ReadText();
		if (sprᩛ.ᜋ(A_))
		{
			return ValueFormatter.ᜐ(A_);
		}
		return 0;
	}

	/// <summary>
	/// Returns true when the check on the text fails, and otherwise maps the text through
	/// IsBoolKeyword.
	/// </summary>
	internal bool ReadBool()
	{
		string string_val = ReadText();
		if (sprᩛ.ᜋ(string_val))
		{
			return IsBoolKeyword(string_val);
		}
		return true;
	}

	internal bool ReadFlag(bool A_0)
	{
		int global = 8;
		string A_ = base.__n9ba8e90e2376b82eff7294a5();
		if (A_ == null)
		{
			return A_0;
		}
		if (A_ == BookmarkStart.b("", global) || A_ == BookmarkStart.b("", global))
		{
			return true;
		}
		if (A_ == BookmarkStart.b("", global) || A_ == BookmarkStart.b("", global))
		{
			return false;
		}
		return A_0;
	}

	internal int ReadWidthValue()
	{
		return ReadPreferredWidth().Value;
	}

	/// <summary>
	/// Reads attributes until the base reader reports none are left. One attribute supplies the
	/// number and another the width type, which starts as Auto. Percentages written with '%' are
	/// scaled by 50, so "40%" gives 40 and then 2000.
	/// </summary>
	internal PreferredWidth ReadPreferredWidth()
	{
		int x = 0;
		WidthType widthType = WidthType.Auto;
		bool v = false;
		while (base.__nf49f21b85715087a7275ff65())
		{
			string nrx = base.ᜟ();
			if (nrx == null)
			{
				continue;
			}
			if (nrx == BookmarkStart.b("", 0))
			{
				v = EndsWithPercent(base.__ne22aa5195d3e052c35b9387e());
				x = ParseScaledInt(base.__ne22aa5195d3e052c35b9387e());
			}
			else if (nrx == BookmarkStart.b("", 0))
			{
				widthType = iu.ᜂ(base.__ne22aa5195d3e052c35b9387e());
			}
		}
		if (widthType == WidthType.Percentage && v)
		{
			x *= 50;
		}
		// The value is narrowed to short.
		return new PreferredWidth(widthType, (short) x);
	}

	internal int ReadHalfPoints()
	{
		return MathUtil.ᜂ((double) ParseLength(ReadText(), WelriTec.Fields.Shape.Nrx.NrxUnit.HalfPoints));
	}

	internal int ReadTwips()
	{
		return MathUtil.ᜂ((double) ParseLength(ReadText(), WelriTec.Fields.Shape.Nrx.NrxUnit.Twips));
	}

	/// <summary>
	/// Scans back from the end past non-digit characters to split the number from the unit. For
	/// "1.5xx", the scan stops at '5', the number is "1.5" and the suffix is "xx". An empty suffix
	/// means the target unit itself, so "24" becomes 24. A NaN parse and null or empty input both
	/// give 0.
	/// </summary>
	internal float ParseLength(string A_0, WelriTec.Fields.Shape.Nrx.NrxUnit A_1)
	{
		float singlemon = 0.0f;
		if (!string.IsNullOrEmpty(A_0))
		{
			int Length = A_0.Length - 1;
			while (Length >= 0 && (A_0[Length] < '0' || A_0[Length] > '9'))
			{
				Length--;
			}
			double num = ValueFormatter.ᜍ(A_0.Substring(0, Length + 1));
			WelriTec.Fields.Shape.Nrx.NrxUnit nrxUnit = ParseUnit(A_0.Substring(Length + 1, A_0.Length - Length - 1), A_1);
			if (!double.IsNaN(num))
			{
				singlemon = (float) ConvertUnits(num, nrxUnit, A_1);
			}
		}
		return singlemon;
	}

	/// <summary>
	/// A trailing '%' is cut off before the rest is parsed, so "40%" is parsed as "40".
	/// </summary>
	internal int ParseScaledInt(string A_0)
	{
		if (EndsWithPercent(A_0))
		{
			return MathUtil.ᜂ(ValueFormatter.ᜏ(A_0.Substring(0, A_0.Length - 1)));
		}
		return ValueFormatter.ᜐ(A_0);
	}

	protected virtual WelriTec.Documents.BorderStyle DefaultBorderStyle()
	{
		return WelriTec.Documents.BorderStyle.None;
	}

	private static bool EndsWithPercent(string A_0)
	{
		if (A_0.Length >= 1)
		{
			return A_0[A_0.Length - 1] == '%';
		}
		return false;
	}

	/// <summary>
	/// Returns the value unchanged when the units match. Otherwise it first brings the value to the
	/// Point scale, where Point is left as it is and Pica is multiplied by 12, and then applies the
	/// target factor. For example, 1.5 pica becomes 18 and then 36 half points. A source unit other
	/// than the five listed throws.
	/// </summary>
	private static double ConvertUnits(double A_0, WelriTec.Fields.Shape.Nrx.NrxUnit A_1, WelriTec.Fields.Shape.Nrx.NrxUnit A_2)
	{
		double num = A_0;
		if (A_1 == A_2)
		{
			return num;
		}
		switch (A_1)
		{
		case WelriTec.Fields.Shape.Nrx.NrxUnit.Pica:
			num = num * 12.0;
			break;
		case WelriTec.Fields.Shape.Nrx.NrxUnit.Point:
			break;
		case WelriTec.Fields.Shape.Nrx.NrxUnit.Inch:
			num = MathUnitConverter.ekb(A_0);
			break;
		case WelriTec.Fields.Shape.Nrx.NrxUnit.Milimiter:
			num = MathUnitConverter.ekd(A_0);
			break;
		case WelriTec.Fields.Shape.Nrx.NrxUnit.Centimeter:
			num = MathUnitConverter.ᜐ(A_0);
			break;
		default:
			throw new InvalidOperationException(BookmarkStart.b("", 6));
		}
		num = num * (double) GetUnitFactor(A_2);
		return num;
	}

	/// <summary>
	/// Converts from the Point scale to the target unit: half points are 2 per point and twips are
	/// 20 per point; any other unit is left as it is.
	/// </summary>
	private static float GetUnitFactor(WelriTec.Fields.Shape.Nrx.NrxUnit A_0)
	{
		switch (A_0)
		{
		case WelriTec.Fields.Shape.Nrx.NrxUnit.HalfPoints:
			return 2.0f;
		case WelriTec.Fields.Shape.Nrx.NrxUnit.Twips:
			return 20.0f;
		default:
			return 1f;
		}
	}

	private static WelriTec.Fields.Shape.Nrx.NrxUnit ParseUnit(string A_0, WelriTec.Fields.Shape.Nrx.NrxUnit A_1)
	{
		int num;
		if (A_0 != null)
		{
			// The table is built once, on first use, and stored in a static field. Keys 4 and 5
			// both map to Pica, and the empty-string key returns the caller's default unit A_1.
			if (unitKeys == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
				dictionary.Add(BookmarkStart.b("\u4ec5湏輵㌷᰹ॺ媼瀾恑゚ᢹᆡ", 3), 0);
				dictionary.Add(BookmarkStart.b("\u4ec5湏輵㌷ᰵॸ", 3), 1);
				dictionary.Add(BookmarkStart.b("䤿湏輵㌷᰹ॺ媼瀾", 3), 2);
				dictionary.Add(BookmarkStart.b("䤰湅输㐵᰹ॺ媼", 3), 3);
				dictionary.Add(BookmarkStart.b("䤰湅输㐵᰹ॺ媼瀾", 3), 4);
				dictionary.Add(BookmarkStart.b("\u4caa砪瀾區爥ॺ", 3), 5);
				dictionary.Add("", 6);
				unitKeys = dictionary;
			}
			if (unitKeys.TryGetValue(A_0, out num))
			{
				switch (num)
				{
				case 0:
					return WelriTec.Fields.Shape.Nrx.NrxUnit.Inch;
				case 1:
					return WelriTec.Fields.Shape.Nrx.NrxUnit.Point;
				case 2:
					return WelriTec.Fields.Shape.Nrx.NrxUnit.Milimiter;
				case 3:
					return WelriTec.Fields.Shape.Nrx.NrxUnit.Centimeter;
				case 4:
				case 5:
					return WelriTec.Fields.Shape.Nrx.NrxUnit.Pica;
				case 6:
					return A_1;
				}
			}
		}
		// Any suffix that is not in the table throws ArgumentOutOfRangeException.
		throw new ArgumentOutOfRangeException(string.Format(BookmarkStart.b("ᤉ稻ॽ屓䊔", 3), new object[1]
		{
			A_0
		}));
	}

	internal StringBuilder TextBuilder()
	{
		return jbu;
	}

	internal Stack ScopeStack()
	{
		return jbv;
	}

	internal int Depth()
	{
		return jbw;
	}

	internal void SetDepth(int A_0)
	{
		jbw = A_0;
	}

	/// <summary>
	/// Same conversion as ReadHalfPoints, but it reads the reader's current value instead of
	/// calling ReadText.
	/// </summary>
	internal int CurrentHalfPoints()
	{
		return MathUtil.ᜂ((double) ParseLength(base.__ne22aa5195d3e052c35b9387e(), WelriTec.Fields.Shape.Nrx.NrxUnit.HalfPoints));
	}

	internal int CurrentTwips()
	{
		return MathUtil.ᜂ((double) ParseLength(base.__ne22aa5195d3e052c35b9387e(), WelriTec.Fields.Shape.Nrx.NrxUnit.Twips));
	}

	internal bool IsPercentValue()
	{
		return IsBoolKeyword(base.__ne22aa5195d3e052c35b9387e());
	}

	internal Paragraph CurrentParagraph()
	{
		return jbx;
	}

	internal void SetCurrentParagraph(Paragraph A_0)
	{
		jbx = A_0;
	}

	/// <summary>
	/// Throws when the text is in neither set, so callers such as ReadBool get no default for text
	/// it does not recognise.
	/// </summary>
	internal bool IsBoolKeyword(string A_0)
	{
		if (A_0 == BookmarkStart.b("", 2)
			|| A_0 == BookmarkStart.b("", 2)
			|| A_0 == BookmarkStart.b("", 2)
			|| A_0 == BookmarkStart.b("", 2))
		{
			return true;
		}
		if (A_0 == BookmarkStart.b("", 2)
			|| A_0 == BookmarkStart.b("", 2)
			|| A_0 == BookmarkStart.b("", 2)
			|| A_0 == BookmarkStart.b("", 2))
		{
			return false;
		}
		throw new InvalidOperationException(BookmarkStart.b("", 2));
	}
}

[CLSCompliant(false)]
internal class FootnoteWriter : SubdocumentWriterBase
{
	internal FootnoteWriter(WriterContext A_0) : base(A_0)
	{
		// Marks this writer as the footnote subdocument, for the base writer.
		jjh = WordSubdocument.Footnote;
	}

	public override void AppendParagraphMark()
	{
		// The second call stores the same position plus 3, and then the paragraph mark '\r' is
		// written.
		jiv.ᜃ().ᜡ().ᜇ(jiv.ᜀ().ភ());
		jiv.ᜃ().ᜡ().ᜇ(jiv.ᜀ().ភ() + 3);
		ᜂ('\r');
	}

	public override void MoveToStart()
	{
		jiv.ᜃ().ᜡ().ᜇ(jiv.ᜀ().ភ());
	}

	/// <summary>
	/// Moves the FileInfoBlock position forward by A_0; for example, 10 plus 5 gives 15.
	/// </summary>
	protected override void Advance(int A_0)
	{
		FileInfoBlock bk = jiv.ᜀ();
		bk.bhi(bk.ភ() + A_0);
	}
}
