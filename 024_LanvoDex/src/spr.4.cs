/*
 * Provides small PDF and layout helpers: a span marker, two file-specification classes, a
 * text-line element and a grayscale color filter. Both file specifications hold a string field
 * that starts empty, is changed only through a setter that rejects null or empty input, and write
 * their name into their dictionary when Save runs. TextLineElement wraps a LineContainer: it
 * copies the container's bounds and font style once, at construction, and reads text, location and
 * font live from the container.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;
using LanvoDex.General;
using LanvoDex.Actions;
using DrawingFontStyle = System.Drawing.FontStyle;
using PageFontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;


/// <summary>
/// Carries no data and only reports its span type as Space.
/// </summary>
internal class SpaceLayoutSpan : LayoutSpanBase
{
	public override BasicLayoutSpanType SpanType
	{
		get
		{
			return BasicLayoutSpanType.Space;
		}
	}
}
internal partial class PathFileSpecification : PdfFileSpecificationBase
{
	/// <summary>
	/// The path type passed here is fixed for the instance and decides later how SetFilePath stores
	/// a path.
	/// </summary>
	public PathFileSpecification(string A_0, PdfFilePathType A_1)
		: base(A_0)
	{
		jid = string.Empty;
		jie = A_1;
		FileName = A_0;
	}

	public override string GetFilePath()
	{
		return jid;
	}

	public override void SetFilePath(string A_0)
	{
		int num = 16;
		if (A_0 == null)
		{
			throw new ArgumentNullException(LanvoDex.Annotations.PdfActionAnnotation.b("", num));
		}
		if (A_0.Length == 0)
		{
			throw new ArgumentException(LanvoDex.Annotations.PdfActionAnnotation.b("", num));
		}
		// For Absolute, a path is resolved against the current working directory, so "a.pdf" under
		// C:\docs becomes C:\docs\a.pdf. Any path type other than Absolute or Relative leaves the
		// stored path unchanged.
		if (jie == PdfFilePathType.Absolute)
		{
			jid = Path.GetFullPath(A_0);
			return;
		}
		if (jie == PdfFilePathType.Relative)
		{
			jid = A_0;
		}
	}

	protected override void Save()
	{
		int num = 3;
		// Formats FileName, not the stored path, and passes true when the path type is Relative.
		bool flag = jie == PdfFilePathType.Relative;
		string text = FormatFileName(FileName, flag);
		Dictionary.ᜁ(LanvoDex.Annotations.PdfActionAnnotation.b("", num), new PdfString(text));
	}
}
internal partial class TextLineElement : sprἩ, IEnumerable, IEnumerator
{
	internal TextLineElement(LineContainer A_0)
	{
		jii = A_0;
		// Bounds are copied here and later change only through UnionWith or ClearBounds, not when
		// the container changes.
		jih = jii.ᜄ();
		InitializeFontStyle();
	}

	internal override void Render(ContentNode A_0)
	{
	}

	private void InitializeFontStyle()
	{
		// Regular is zero in System.Drawing, so this matches only a style with no flags. Bold and
		// Italic bits are then OR-ed in, so Bold|Italic maps to both page flags.
		if (jii.ᜐ().ᜂ() == DrawingFontStyle.Regular)
		{
			jij = PageFontStyle.Regular;
		}
		if ((jii.ᜐ().ᜂ() & DrawingFontStyle.Bold) == DrawingFontStyle.Bold)
		{
			jij |= PageFontStyle.Bold;
		}
		if ((jii.ᜐ().ᜂ() & DrawingFontStyle.Italic) == DrawingFontStyle.Italic)
		{
			jij |= PageFontStyle.Italic;
		}
	}

	internal override PointF Location
	{
		get
		{
			return jii.ᜀ();
		}
	}

	internal override void SetLocation(PointF A_0)
	{
		jii.ᜀ(A_0);
	}

	internal override string Text
	{
		get
		{
			return jii.__n01485efd6a05ab365aec7ee8();
		}
	}

	/// <summary>
	/// Appends the other line's text and width to this container and widens the bounds, e.g.
	/// (0,0,10,5) and (12,0,8,5) give (0,0,20,5).
	/// </summary>
	internal void UnionWith(TextLineElement A_0)
	{
		jii.ᜀ(A_0.Text, A_0.Bounds.Width);
		jih = RectangleF.Union(Bounds, A_0.Bounds);
	}

	internal void ClearBounds()
	{
		jii.ᜎ();
		jih = default(RectangleF);
	}

	internal override float FontSize
	{
		get
		{
			return jii.ᜐ().ᜐ();
		}
	}

	internal FontInfo GetFont()
	{
		return jii.ᜐ();
	}

	internal FontInfo Font
	{
		get
		{
			return jii.ᜐ();
		}
	}

	internal override PageFontStyle FontStyle
	{
		get
		{
			return jij;
		}
	}

	internal spr᷌ Color
	{
		get
		{
			return jii.gnx();
		}
	}

	internal override RectangleF Bounds
	{
		get
		{
			return jih;
		}
	}

	internal override PointF Center
	{
		get
		{
			RectangleF rectangleF = Bounds;
			// Midpoint of the bounds: (10,20,40,10) gives (30,25).
			return new PointF(rectangleF.Width / 2f + Bounds.X, Bounds.Height / 2f + Bounds.Y);
		}
	}

	internal override float Scale
	{
		get
		{
			return jil;
		}
	}

	internal override float Spacing
	{
		get
		{
			return jik;
		}
	}

	/// <summary>
	/// The element is a leaf, so every enumeration member throws instead of yielding items.
	/// </summary>
	public override IEnumerator GetEnumerator()
	{
		throw new InvalidOperationException(LanvoDex.Annotations.PdfActionAnnotation.b("", 9) + ToString());
	}

	public override bool MoveNext()
	{
		throw new InvalidOperationException(LanvoDex.Annotations.PdfActionAnnotation.b("", 5) + ToString());
	}

	/// <summary>
	/// These explicit interface members forward to the overrides, so they throw as well.
	/// </summary>
	bool IEnumerator.MoveNext()
	{
		return MoveNext();
	}

	public override void Reset()
	{
		throw new InvalidOperationException(LanvoDex.Annotations.PdfActionAnnotation.b("", 1) + ToString());
	}

	void IEnumerator.Reset()
	{
		Reset();
	}

	internal override bool IsBreak
	{
		get
		{
			return false;
		}
	}

	public override object Current
	{
		get
		{
			throw new InvalidOperationException(LanvoDex.Annotations.PdfActionAnnotation.b("", 17) + ToString());
		}
	}

	internal override float LineWidth
	{
		get
		{
			return Bounds.Width;
		}
	}

	internal override string FontName
	{
		get
		{
			return jii.ᜐ().ᜀ();
		}
	}

	internal override bool IsVisible
	{
		get
		{
			return true;
		}
	}

	/// <summary>
	/// Every instance shares the same Spacing of 0.3 and Scale of 1.
	/// </summary>
	static TextLineElement()
	{
		jik = 0.3f;
		jil = 1;
	}
}
internal class GrayscaleColorFilter : ColorFilterBase
{
	public override spr᷌ ToGrayscale(spr᷌ A_0)
	{
		// Weighted sum of the three channels with the Rec. 601 luma weights, truncated by the int
		// cast: 200, 100, 50 gives 124.2, which becomes 124. The first constructor argument is
		// copied unchanged.
		double num = 0.299 * A_0.ᜃ() + 0.587 * A_0.ᜆ() + 0.114 * A_0.ᜄ();
		return new spr᷌(A_0.ᜁ(), (int)num, (int)num, (int)num);
	}

	public override FilterBase Clone()
	{
		return new GrayscaleColorFilter();
	}
}
internal partial class FileSpecification : PdfFileSpecificationBase
{
	public FileSpecification(string A_0)
		: base(A_0)
	{
		kfa = string.Empty;
	}

	public override string GetFileName()
	{
		return kfa;
	}

	public override void SetFileName(string A_0)
	{
		int num = 13;
		if (A_0 == null)
		{
			throw new ArgumentNullException(LanvoDex.Annotations.PdfActionAnnotation.b("", num));
		}
		if (A_0.Length == 0)
		{
			throw new ArgumentException(LanvoDex.Annotations.PdfActionAnnotation.b("", num));
		}
		// Assigns only when the value differs, so setting an equal name does nothing.
		if (kfa != A_0)
		{
			kfa = A_0;
		}
	}

	protected override void Initialize()
	{
		// The base setup runs first, and a name entry is then added to the same dictionary.
		base.Initialize();
		Dictionary.ᜁ(LanvoDex.Annotations.PdfActionAnnotation.b("", 18), new NameObject(LanvoDex.Annotations.PdfActionAnnotation.b("", 18)));
	}

	protected override void Save()
	{
		Dictionary.ᜁ(LanvoDex.Annotations.PdfActionAnnotation.b("", 19), new PdfString(FileName));
	}
}
