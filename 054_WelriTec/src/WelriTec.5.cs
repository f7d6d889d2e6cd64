using System;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Security;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Interface;

[assembly: AllowPartiallyTrustedCallers]
[assembly: AssemblyVersion("6.8.16.4041")]
[assembly: AssemblyTitle("WelriTec")]
[assembly: SatelliteContractVersion("6.7.7.9")]
[assembly: AssemblyProduct("WelriTec")]
[assembly: AssemblyFileVersion("6.8.16.4041")]
internal partial class CollectionSlice : IIndexedCollection
{
	private IIndexedCollection source;

	private IRenderSurface container;

	private int startIndex;

	private int count;

	public CollectionSlice(IIndexedCollection collection)
	{
		source = collection;
		container = null;
		startIndex = source.Count;
		count = 0;
	}

	public CollectionSlice(IIndexedCollection collection, IRenderSurface surface, int start)
	{
		if (collection != null)
		{
			if (surface != null)
			{
				if (start >= 0)
				{
					source = collection;
					container = surface;
					startIndex = start;
					return;
				}
				throw new ArgumentOutOfRangeException(BookmarkStart.b("ᄄ켆븈\udc02桜䞂餄羆\udf08뤊꫌\udc0e聐䶒", 8), start, BookmarkStart.b("ᄄ캆븈\udc02桜䞂餄羆\udf08뤊", 8));
			}
			throw new ArgumentNullException(BookmarkStart.b("ᄄ캆븈\udc02桜䞂餄羆\udf08뤊꫌", 8));
		}
		throw new ArgumentNullException(BookmarkStart.b("ᄄ캆븈\udc02桜䞂餄羆\udf08뤊꫌", 8));
	}

	internal IRenderSurface Container
	{
		get
		{
			return container;
		}
		set
		{
			container = value;
		}
	}

	public IIndexedCollection Parent
	{
		get
		{
			if (!(source is CollectionSlice))
			{
				return source;
			}
			return ((CollectionSlice)source).Parent;
		}
	}

	public int IndexOf(IDocumentObject item)
	{
		return source.IndexOf(item) - StartIndex;
	}

	public object Children
	{
		get
		{
			return source.GetLayoutInfo();
		}
	}

	object IRenderSurface.GetLayoutInfo()
	{
		return Children;
	}

	public void Arrange(FontResolver context, LayoutElement element)
	{
		if (element.Owner() is CollectionSlice && element.Children().Count > 0)
		{
			LayoutElement first = element.Children()[0];
			if (first.Owner() is CollectionSlice && first.Children().Count > 0)
			{
				LayoutElement line = first.Children()[first.Children().Count - 1];
				int itemCount = line.Children().Count;
				if (itemCount > 0 && line.Children()[0].Alignment != Spire.Layouting.HorizontalAlignment.Distributed && (line.Children()[itemCount - 1].Owner() is TextSegment || line.Children()[itemCount - 1].Owner() is WelriTec.Fields.TextRange))
				{
					for (int i = 0; i < line.Children().Count; i++)
					{
						line.Children()[i].IsPageBreak = true;
					}
					LayoutElement head = line.Children()[0];
					RectangleF headBounds = head.Bounds();
					head.Bounds(new RectangleF(headBounds.X, headBounds.Y, headBounds.Width - Convert.ToSingle(head.NestingLevel * head.AbsoluteOffset), headBounds.Height));
					for (int j = 1; j < line.Children().Count; j++)
					{
						LayoutElement p = line.Children()[j - 1];
						LayoutElement s = line.Children()[j];
						if (p.Owner() is WelriTec.Table && ((WelriTec.Table)p.Owner()).TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Inline)
						{
							continue;
						}
						if (s.Owner() is WelriTec.Table && ((WelriTec.Table)s.Owner()).TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Inline)
						{
							continue;
						}
						if (p.Owner() is WelriTec.Fields.DocPicture && ((WelriTec.Fields.DocPicture)p.Owner()).TextWrappingStyle != TextWrappingStyle.Inline)
						{
							continue;
						}
						if (s.Owner() is WelriTec.Fields.DocPicture && ((WelriTec.Fields.DocPicture)s.Owner()).TextWrappingStyle != TextWrappingStyle.Inline)
						{
							continue;
						}
						float width = s.Bounds().Width;
						float indent = ((s.LineSpacing != 0f) ? Convert.ToSingle(s.NestingLevel * s.AbsoluteOffset) : 0f);
						RectangleF previousBounds = p.Bounds();
						s.Bounds(new RectangleF(previousBounds.X + previousBounds.Width, s.Bounds().Y, width - indent, s.Bounds().Height));
					}
				}
			}
		}
		Parent.RenderBackground(context, element);
	}

	void IRenderSurface.RenderBackground(FontResolver context, LayoutElement element)
	{
		Arrange(context, element);
	}

	public void ArrangeInContainer(FontResolver context, LayoutElement element)
	{
		Parent.RenderDecorations(context, element);
	}

	void IRenderSurface.RenderDecorations(FontResolver context, LayoutElement element)
	{
		ArrangeInContainer(context, element);
	}

	public int Count2
	{
		get
		{
			if (source != null)
			{
				count = source.Count - startIndex;
			}
			return count;
		}
	}

	int IIndexedCollection.Count
	{
		get
		{
			return Count2;
		}
	}

	public int StartIndex
	{
		get
		{
			return startIndex;
		}
		internal set
		{
			startIndex = value;
		}
	}

	public IRenderSurface this[int index]
	{
		get
		{
			if (index != 0)
			{
				return source[index + startIndex];
			}
			return container;
		}
	}
}
internal class LatentStyle
{
	private readonly StyleIdentifier styleId;

	private bool locked;

	private bool semiHidden;

	private bool unhideWhenUsed;

	private int priority;

	private bool quickFormat;

	internal LatentStyle Clone()
	{
		return (LatentStyle)MemberwiseClone();
	}

	internal bool HasSameSettings(LatentStyle other)
	{
		if (other.locked == locked)
		{
			if (other.semiHidden == semiHidden)
			{
				if (other.unhideWhenUsed == unhideWhenUsed)
				{
					if (other.priority == priority)
					{
						return other.quickFormat == quickFormat;
					}
					return false;
				}
				return false;
			}
			return false;
		}
		return false;
	}

	internal StyleIdentifier StyleId
	{
		get
		{
			return styleId;
		}
	}

	internal bool Locked
	{
		get
		{
			return locked;
		}
		set
		{
			locked = value;
		}
	}

	internal bool SemiHidden
	{
		get
		{
			return semiHidden;
		}
		set
		{
			semiHidden = value;
		}
	}

	internal bool UnhideWhenUsed
	{
		get
		{
			return unhideWhenUsed;
		}
		set
		{
			unhideWhenUsed = value;
		}
	}

	internal int Priority
	{
		get
		{
			return priority;
		}
		set
		{
			priority = value;
		}
	}

	internal bool QuickFormat
	{
		get
		{
			return quickFormat;
		}
		set
		{
			quickFormat = value;
		}
	}

	internal LatentStyle(StyleIdentifier styleIdentifier, bool isLocked, bool isSemiHidden, bool isUnhideWhenUsed, int uiPriority, bool isQuickFormat)
	{
		if (styleIdentifier != StyleIdentifier.User)
		{
			styleId = styleIdentifier;
			priority = uiPriority;
			locked = isLocked;
			unhideWhenUsed = isUnhideWhenUsed;
			quickFormat = isQuickFormat;
			semiHidden = isSemiHidden;
			return;
		}
		throw new ArgumentOutOfRangeException(BookmarkStart.b("㜮㸰惲ᵴ慶᭸⩺넼", 19));
	}
}
internal class CheckBoxGlyph
{
	internal static CheckBoxGlyph Checked;

	internal static CheckBoxGlyph Unchecked;

	private string text;

	private int codePoint;

	internal CheckBoxGlyph(string glyphText, int glyphCodePoint)
	{
		text = glyphText;
		codePoint = glyphCodePoint;
	}

	internal CheckBoxGlyph Clone()
	{
		return (CheckBoxGlyph)MemberwiseClone();
	}

	internal string Text
	{
		get
		{
			return text;
		}
		set
		{
			text = value;
		}
	}

	internal int CodePoint
	{
		get
		{
			return codePoint;
		}
		set
		{
			codePoint = value;
		}
	}

	static CheckBoxGlyph()
	{
		Checked = new CheckBoxGlyph(BookmarkStart.b("㼶", 2), 9746);
		Unchecked = new CheckBoxGlyph(BookmarkStart.b("㰨㼄㘦㦨㐪㐬㾮㺰㠲㠴", 2), 9744);
	}
}
internal class BorderSet
{
	internal BorderFormat TopBorder = new BorderFormat();

	internal BorderFormat LeftBorder = new BorderFormat();

	internal BorderFormat BottomBorder = new BorderFormat();

	internal BorderFormat RightBorder = new BorderFormat();
}
#if WELRITEC_UNUSED_ADAPTER // DocumentPropertyAdapter: a repeat of ShapeDataAdapter (spr.cs: the 4104 name / 4102 data accessors over a property store) under scrambled member names; its IPropertyStore is another interface (the int-keyed store GetProperty/SetProperty...), its store sprᵤ is declared nowhere; named by no file
internal class DocumentPropertyAdapter : IPropertyStore
{
	private readonly sprᵤ store;

	string IPropertyStore.ᜀ()
	{
		return (string)store.GetDefault(4104);
	}

	void IPropertyStore.ᜀ(string value)
	{
		CommonHelper.ThrowIfNull(value, BookmarkStart.b("の㔀㘂怄愆", 18));
		store.SetData(4104, value);
	}

	byte[] IPropertyStore.ᜁ()
	{
		return (byte[])store.GetDefault(4102);
	}

	void IPropertyStore.ᜀ(byte[] value)
	{
		if (value != null)
		{
			if (value.Length != 0)
			{
				store.SetData(4102, value);
			}
			else
			{
				store.RemoveData(4102);
			}
		}
		else
		{
			store.RemoveData(4102);
		}
	}

	internal DocumentPropertyAdapter(sprᵤ propertyStore)
	{
		store = propertyStore;
	}
}
#endif
internal class HandlePosition
{
	private readonly WelriTec.Fields.Shape.HandlePositionType positionType;

	private readonly int offset;

	internal HandlePosition()
		: this(WelriTec.Fields.Shape.HandlePositionType.Unknown, 0)
	{
	}

	internal HandlePosition(WelriTec.Fields.Shape.HandlePositionType type, int positionOffset)
	{
		positionType = type;
		offset = positionOffset;
	}

	internal HandlePosition(int code)
	{
		offset = 0;
		switch (code)
		{
		case 0:
			positionType = WelriTec.Fields.Shape.HandlePositionType.LeftTop;
			break;
		case 1:
			positionType = WelriTec.Fields.Shape.HandlePositionType.RightBottom;
			break;
		case 2:
			positionType = WelriTec.Fields.Shape.HandlePositionType.Center;
			break;
		default:
			if (code >= 3 && code <= 132)
			{
				positionType = WelriTec.Fields.Shape.HandlePositionType.Formula;
				offset = code - 3;
			}
			else
			{
				positionType = WelriTec.Fields.Shape.HandlePositionType.Adjust;
				offset = code - 256;
			}
			break;
		}
	}

	internal int ToCode
	{
		get
		{
			switch (positionType)
			{
			default:
				return offset;
			case WelriTec.Fields.Shape.HandlePositionType.Adjust:
				return 256 + offset;
			case WelriTec.Fields.Shape.HandlePositionType.Formula:
				return 3 + offset;
			case WelriTec.Fields.Shape.HandlePositionType.LeftTop:
				return 0;
			case WelriTec.Fields.Shape.HandlePositionType.RightBottom:
				return 1;
			case WelriTec.Fields.Shape.HandlePositionType.Center:
				return 2;
			}
		}
	}

	internal WelriTec.Fields.Shape.HandlePositionType PositionType
	{
		get
		{
			return positionType;
		}
	}

	internal int Offset
	{
		get
		{
			return offset;
		}
	}
}
internal class Padding
{
	internal int Left;

	internal int Top;

	internal int Right;

	internal int Bottom;

	internal Padding()
	{
		Left = 0;
		Top = 0;
	}

	internal Padding(int left, int top, int right, int bottom)
	{
		Left = left;
		Top = top;
		Right = right;
		Bottom = bottom;
	}
}
