using System;
using System.Drawing;
using System.IO;
using System.Collections.Specialized;

// 024 copy of 062 prat.cs TextContentWriter over HostAdapterOwner (out with that writer, LanvoDex.Front.props)
#if LANVODEX_024_HOSTADAPTER_WRITER
internal partial class PageContentWriter
{
	private const float ItalicSkew = 0.34906587f;

	private const float OutlineWidth = 0.5f;

	private static string[] knownNames;

	private HostAdapterOwner owner;

	private bool sectionOpen;

	private bool textOpen;

	private PointF lastPosition;

	private PointF expectedPosition;

	private string pendingOperator;

	private float spacing;

	private PageContentWriter()
	{
	}

	internal bool MatchesKnownName(string name)
	{
		string normalized = name.Replace(LanvoDex.Actions.PdfNamedAction.b("", 3), "");
		normalized = name.Replace(LanvoDex.Actions.PdfNamedAction.b("", 3), "");
		string[] array = knownNames;
		foreach (string text in array)
		{
			if (text.Equals(normalized.ToLower()))
			{
				return true;
			}
		}
		return false;
	}

	internal PageContentWriter(HostAdapterOwner owner, ContentStream stream)
	{
		this.owner = owner;
		contentStream = stream;
	}

	internal void WriteItem(TextElement2 item)
	{
		if (item.jaq().zag().HasFlag(FontStyle.Strikeout))
		{
			owner.Adapter().adlw(contentStream);
			owner.Adapter().adlx(item.jaq().zal() / 25.4f, contentStream);
			contentStream.olx(LanvoDex.Actions.PdfNamedAction.b("", 17), (object)PdfNumberFormat.adlm(item.jar().abhj()), (object)LanvoDex.Actions.PdfNamedAction.b("", 17));
			contentStream.olx(LanvoDex.Actions.PdfNamedAction.b("", 17), (object)PdfNumberFormat.adlm(item.jaz()), (object)PdfNumberFormat.adlm(item.jay() - item.jaw().Height / 2f - 2f));
			contentStream.olx(LanvoDex.Actions.PdfNamedAction.b("", 17), (object)PdfNumberFormat.adlm(item.jaz() + item.jaw().Width), (object)PdfNumberFormat.adlm(item.jay() - item.jaw().Height / 2f - 2f));
			contentStream.olx(LanvoDex.Actions.PdfNamedAction.b("", 17));
			owner.Adapter().adlv(contentStream);
		}
		BeginStrikeout();
		bool useCidFont = true;
		if (owner.HostService().aoqk() == LanvoDex.General.Paper.Drawing.Rendering.Pdf.PdfCompliance.PdfA1b)
		{
			useCidFont = true;
		}
		FontDescriptor2 descriptor = item.jaq();
		FontBase font = owner.HostResources().omo(descriptor.zak(), descriptor.zag(), useCidFont);
		spacing = item.jbb();
		if (!item.jac && !item.jab)
		{
			contentStream.olx(LanvoDex.Actions.PdfNamedAction.b("", 17), (object)0, (object)LanvoDex.Actions.PdfNamedAction.b("", 17));
		}
		SetFont(font, descriptor.zal());
		MoveTo(font, item);
		bool outlined = !item.jas().abhh() || font.ooc();
		if (outlined)
		{
			EndText();
			if (item.jar().abhh())
			{
				SetRenderMode(1);
			}
			else
			{
				SetRenderMode(2);
				owner.Adapter().adlw(item.jar().abhj(), false, contentStream);
			}
			if (font.ooc())
			{
				float lineWidth = item.jaq().zal() / 30f;
				contentStream.olx(LanvoDex.Actions.PdfNamedAction.b("", 17), (object)PdfNumberFormat.adlm(lineWidth));
				Color strokeColor = item.jar().abhh() ? item.jas().abhj() : item.jar().abhj();
				owner.Adapter().adlw(strokeColor, true, contentStream);
			}
			else
			{
				contentStream.olx(LanvoDex.Actions.PdfNamedAction.b("", 17), (object)PdfNumberFormat.adlm(OutlineWidth));
				owner.Adapter().adlw(item.jas().abhj(), true, contentStream);
			}
		}
		else
		{
			if (sectionOpen || owner.Adapter().adlw().admt() != item.jar().abhj() || owner.Adapter().adlw().admy() != 0)
			{
				EndText();
			}
			SetRenderMode(0);
			owner.Adapter().adlw(item.jar().abhj(), false, contentStream);
		}
		if (item.jac)
		{
			float offset = item.jaq().zal() * 0.1f;
			contentStream.olx(LanvoDex.Actions.PdfNamedAction.b("", 17), (object)PdfNumberFormat.adlm(offset), (object)LanvoDex.Actions.PdfNamedAction.b("", 17));
		}
		if (item.jab)
		{
			float rise = item.jaq().zal() * 0.6f;
			contentStream.olx(LanvoDex.Actions.PdfNamedAction.b("", 17), (object)PdfNumberFormat.adlm(rise), (object)LanvoDex.Actions.PdfNamedAction.b("", 17));
		}
		WriteText(item, font, useCidFont);
		expectedPosition.X += item.jaw().Width;
		sectionOpen = false;
		FinishLine();
	}

	internal void BeginStrikeout()
	{
		contentStream.olx(LanvoDex.Actions.PdfNamedAction.b("", 6));
		sectionOpen = true;
		pendingOperator = LanvoDex.Actions.PdfNamedAction.b("", 6);
	}

	internal void FinishLine()
	{
		EndText();
		contentStream.olx(LanvoDex.Actions.PdfNamedAction.b("", 5));
	}

	private void MoveTo(FontBase font, TextElement2 item)
	{
		if (sectionOpen || font.oob() || owner.Adapter().adlw().admv().oob())
		{
			EndText();
			SetTextMatrix(font, item);
			return;
		}
		if (item.jat() == expectedPosition)
		{
			return;
		}
		EndText();
		float dx = item.jat().X - lastPosition.X;
		float dy = item.jat().Y - lastPosition.Y;
		if (dy == owner.Adapter().adlw().admu())
		{
			if (item.jat().X != lastPosition.X)
			{
				contentStream.olx(LanvoDex.Actions.PdfNamedAction.b("", 0), (object)PdfNumberFormat.adlm(dx), (object)PdfNumberFormat.adlm(-dy));
			}
			else
			{
				pendingOperator = LanvoDex.Actions.PdfNamedAction.b("", 0);
			}
		}
		else if (item.jat().X != lastPosition.X)
		{
			contentStream.olx(LanvoDex.Actions.PdfNamedAction.b("", 0), (object)PdfNumberFormat.adlm(dx), (object)PdfNumberFormat.adlm(-dy));
			owner.Adapter().adlw().admp(dy);
		}
		else
		{
			owner.Adapter().adlw(dy, contentStream);
			pendingOperator = LanvoDex.Actions.PdfNamedAction.b("", 0);
		}
		lastPosition = item.jat();
		expectedPosition = item.jat();
	}

	private void SetRenderMode(int mode)
	{
		EndText();
		owner.Adapter().adlw(mode, contentStream);
		owner.Adapter().adlv(spacing, contentStream);
	}

	private void SetFont(FontBase font, float size)
	{
		EndText();
		owner.Adapter().adlw(font, size, contentStream);
	}

	private void SetTextMatrix(FontBase font, TextElement2 item)
	{
		float skew = font.oob() ? ItalicSkew : 0f;
		contentStream.olx(1f, 0f, skew, -1f, item.jat().X, item.jat().Y, LanvoDex.Actions.PdfNamedAction.b("", 8));
		lastPosition = item.jat();
		expectedPosition = item.jat();
	}

	private void WriteText(TextElement2 item, FontBase font, bool useCidFont)
	{
		BeginText();
		if (useCidFont)
		{
			WriteCidText(item, (CidFont)(object)font);
		}
		else
		{
			WriteSymbolText(item, (SymbolFont)(object)font);
		}
	}

	private void BeginText()
	{
		if (textOpen)
		{
			return;
		}
		contentStream.oly(LanvoDex.Actions.PdfNamedAction.b("", 3));
		textOpen = true;
	}

	private void EndText()
	{
		if (!textOpen)
		{
			return;
		}
		contentStream.olx(LanvoDex.Actions.PdfNamedAction.b("", 13), (object)pendingOperator);
		pendingOperator = LanvoDex.Actions.PdfNamedAction.b("", 13);
		textOpen = false;
	}

	private void WriteSymbolText(TextElement2 item, SymbolFont font)
	{
		font.CollectChars(item.__n482d9673cfee5de391f97fde());
		contentStream.oma(item.__n482d9673cfee5de391f97fde());
	}

	private void WriteCidText(TextElement2 item, CidFont font)
	{
		byte[] value = font.EncodeText(item.__n482d9673cfee5de391f97fde());
		contentStream.olx(value);
	}

	static PageContentWriter()
	{
		knownNames = new string[0];
	}
}
#endif
#if LANVODEX_024_UNNAMED_DECLS // SerializableStringList: named by no compiled file; writes through a type held nowhere (PdfNumberFormat)
internal class SerializableStringList : StringCollection
{
	internal void WriteTo(PdfNumberFormat writer)
	{
		writer.adlk(LanvoDex.Actions.PdfNamedAction.b("", 13));
		for (int i = 0; i < base.Count; i++)
		{
			writer.adlk(base[i]);
			writer.adlk(LanvoDex.Actions.PdfNamedAction.b("", 13));
		}
		writer.adlk(LanvoDex.Actions.PdfNamedAction.b("", 13));
	}
}
#endif
#if LANVODEX_024_UNNAMED_DECLS // NamedValue (font-style name/value pairs): its users 015 HatchBrushPattern and 024 BitmapRasterizer are out; the built NamedValue is 015 NamedValue.cs (PointValue, ElementScaler)
internal class NamedValue
{
	private string name;

	private string value;

	private static readonly NamedValue defaultValue;

	private static readonly NamedValue boldValue;

	private static readonly NamedValue italicValue;

	private static readonly NamedValue underlineValue;

	private static readonly NamedValue blankValue;

	private NamedValue()
	{
	}

	protected NamedValue(string name, string value)
	{
		this.name = name;
		this.value = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal static NamedValue GetDefault()
	{
		return defaultValue;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal static NamedValue GetBold()
	{
		return boldValue;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal static NamedValue GetItalic()
	{
		return italicValue;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal static NamedValue GetUnderline()
	{
		return underlineValue;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal static NamedValue GetBlank()
	{
		return blankValue;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal string GetName()
	{
		return name;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal string GetValue()
	{
		return value;
	}

	static NamedValue()
	{
		defaultValue = new NamedValue(LanvoDex.Actions.PdfNamedAction.b("", 17), LanvoDex.Actions.PdfNamedAction.b("", 17));
		boldValue = new NamedValue(LanvoDex.Actions.PdfNamedAction.b("", 17), LanvoDex.Actions.PdfNamedAction.b("", 17));
		italicValue = new NamedValue(LanvoDex.Actions.PdfNamedAction.b("", 17), LanvoDex.Actions.PdfNamedAction.b("", 17));
		underlineValue = new NamedValue(LanvoDex.Actions.PdfNamedAction.b("", 17), LanvoDex.Actions.PdfNamedAction.b("", 17));
		blankValue = new NamedValue(LanvoDex.Actions.PdfNamedAction.b("", 17), string.Empty);
	}
}
#endif
internal struct TableCell
{
	private int row;

	private int column;

	private byte flags;

	[System.Runtime.CompilerServices.SpecialName]
	public int GetRow()
	{
		return row;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetRow(int value)
	{
		row = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int GetColumn()
	{
		return column;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetColumn(int value)
	{
		column = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public byte GetFlags()
	{
		return flags;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetFlags(byte value)
	{
		flags = value;
	}
}
#if LANVODEX_024_UNNAMED_DECLS // CcittCompressionFilter: one of the PdfStreamFilter encoders (a closed group: only PdfStreamFilter.Create names them and nothing calls Create; the group is out, LanvoDex.Graphics.props)
internal class CcittCompressionFilter : PdfStreamFilter
{
	private LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfImageCompressionCore compression;

	internal CcittCompressionFilter(LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfImageCompressionCore compression)
	{
		this.compression = compression;
	}

	internal override MemoryStream Encode(MemoryStream data)
	{
		return data;
	}

	internal override void AddFilterEntry(ContentWriter writer)
	{
		base.AddFilterEntry(writer);
		writer.adlo(LanvoDex.Actions.PdfNamedAction.b("", 19));
		writer.adlm(LanvoDex.Actions.PdfNamedAction.b("", 19), GetEncodingK());
		writer.adlm(LanvoDex.Actions.PdfNamedAction.b("", 19), 173);
		writer.adlo(LanvoDex.Actions.PdfNamedAction.b("", 19));
	}

	protected override ForwardingStream CreateEncoder(Stream stream)
	{
		return null;
	}

	private int GetEncodingK()
	{
		switch (compression)
		{
		case LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfImageCompressionCore.Ccitt3:
			return 0;
		case LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfImageCompressionCore.Ccitt4:
			return -1;
		}
		throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", 19));
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected override string FilterName()
	{
		return LanvoDex.Actions.PdfNamedAction.b("", 14);
	}
}
#endif
