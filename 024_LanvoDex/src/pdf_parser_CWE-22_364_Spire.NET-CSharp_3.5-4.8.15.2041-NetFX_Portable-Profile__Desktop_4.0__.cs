using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class BidiHelper
{
	internal class Segment
	{
		private string text;

		private bool isRightToLeft;

		public string Text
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

		public bool IsRightToLeft
		{
			get
			{
				return isRightToLeft;
			}
			set
			{
				isRightToLeft = value;
			}
		}

		internal Segment(string text, bool isRightToLeft)
		{
			this.text = text;
			this.isRightToLeft = isRightToLeft;
		}
	}

	public static bool ContainsRtl(string text)
	{
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if ((c >= '\u0590' && c <= '\u06FF')
				|| (c >= '\u0750' && c <= '\u077F')
				|| (c >= '\uFB50' && c <= '\uFDFF')
				|| (c >= '\uFE70' && c <= '\uFEFF'))
			{
				return true;
			}
		}
		return false;
	}

	private static string JoinStack(Stack stack)
	{
		StringBuilder stringBuilder = new StringBuilder();
		while (stack.Count > 0)
		{
			stringBuilder.Append(stack.Pop());
		}
		return stringBuilder.ToString();
	}

	internal static ArrayList SplitBidi(string text)
	{
		int key = 19;
		ArrayList segments = new ArrayList();
		if (!ContainsRtl(text))
		{
			segments.Add(new Segment(text, false));
			return segments;
		}
		Stack rtlWords = new Stack();
		string[] words = text.Split(' ');
		for (int i = 0; i < words.Length; i++)
		{
			StringBuilder builder = new StringBuilder();
			if (ContainsRtl(words[i]))
			{
				if (i != words.Length - 1)
				{
					builder.Append(PdfNamedAction.b("", key));
				}
				for (int j = words[i].Length - 1; j >= 0; j--)
				{
					builder.Append(words[i][j]);
				}
				rtlWords.Push(builder.ToString());
			}
			else
			{
				builder.Append(words[i]);
				if (i != words.Length - 1)
				{
					builder.Append(PdfNamedAction.b("", key));
				}
				if (rtlWords.Count > 0)
				{
					segments.Add(new Segment(JoinStack(rtlWords), true));
				}
				segments.Add(new Segment(builder.ToString(), false));
			}
		}
		if (rtlWords.Count > 0)
		{
			segments.Add(new Segment(JoinStack(rtlWords), true));
		}
		return segments;
	}
}

#if LANVODEX_CSS_WORD_GROUP
internal class PageRun : Block
{
	private string text;

	private SuperscriptStateEnum superscriptState;

	private int index;

	private string fontFace;

	private float fontSize;

	private Color color;

	private FontStyle fontStyle;

	private FontMetrics font;

	internal PageRun(string text, SuperscriptStateEnum superscriptState, FormatAttributes attributes, int index)
		: base(attributes)
	{
		int a = 8;
		fontFace = PdfNamedAction.b("", a);
		fontSize = 12f;
		color = Color.Black;
		fontStyle = FontStyle.Regular;
		this.text = text;
		this.index = index;
		if (attributes.HasAttribute(FormatAttributeEnum.Font))
		{
			font = attributes.GetAttribute(FormatAttributeEnum.Font) as FontMetrics;
			if (font.IsItalic && !font.IsBold)
			{
				fontStyle = FontStyle.Italic;
			}
			if (font.IsBold && !font.IsItalic)
			{
				fontStyle = FontStyle.Bold;
			}
			if (font.IsBold && font.IsItalic)
			{
				fontStyle = FontStyle.Mixed;
			}
		}
		else
		{
			if (attributes.HasAttribute(FormatAttributeEnum.FontFace))
			{
				fontFace = (string)attributes.GetAttribute(FormatAttributeEnum.FontFace);
			}
			if (attributes.HasAttribute(FormatAttributeEnum.FontSize))
			{
				fontSize = (float)attributes.GetAttribute(FormatAttributeEnum.FontSize);
			}
			if (attributes.HasAttribute(FormatAttributeEnum.FontStyle))
			{
				fontStyle = (FontStyle)attributes.GetAttribute(FormatAttributeEnum.FontStyle);
			}
		}
		if (attributes.HasAttribute(FormatAttributeEnum.Color))
		{
			color = ColorConverter2.ToColor((ColorValue2)attributes.GetAttribute(FormatAttributeEnum.Color));
		}
		this.superscriptState = superscriptState;
	}

	internal override void Render(RenderContext context)
	{
		bool flag = ((fontStyle & FontStyle.Bold) == FontStyle.Bold);
		bool flag2 = ((fontStyle & FontStyle.Italic) == FontStyle.Italic);
		switch (superscriptState)
		{
		case SuperscriptStateEnum.Subscript:
			if (font == null)
			{
				context.DrawSubscript(text, fontFace, fontSize, flag, flag2, color, index);
			}
			else
			{
				context.DrawSubscript(text, font, color, index);
			}
			break;
		case SuperscriptStateEnum.Superscript:
			if (font == null)
			{
				context.DrawSuperscript(text, fontFace, fontSize, flag, flag2, color, index);
			}
			else
			{
				context.DrawSuperscript(text, font, color, index);
			}
			break;
		case SuperscriptStateEnum.Regular:
			if (font == null)
			{
				context.DrawText(text, fontFace, fontSize, flag, flag2, color, index);
			}
			else
			{
				context.DrawText(text, font, color, index);
			}
			break;
		default:
			throw new InvalidOperationException(PdfNamedAction.b("", 1));
		}
	}

	internal string Text
	{
		get
		{
			return text;
		}
	}
}
#endif

// Out: a text-layout element on ParentNode2/Span2/ElementProperty (held nowhere), named by no built file; the name ElementNode
// in the built 015 OutlineStyle2 (ArrowStyle: ApplyTo(pen), Clone) is the arrow line-end style 015 ElementNode.cs, built in its place.
#if LANVODEX_024_UNNAMED_DECLS
internal class ElementNode : ElementBase
{
	private ParentNode2 parent;

	private Span2 span;

	private RectangleF bounds = RectangleF.Empty;

	public Span2 Span
	{
		get
		{
			return span;
		}
		set
		{
			span = value;
		}
	}

	public ParentNode2 Parent
	{
		get
		{
			return parent;
		}
		set
		{
			parent = value;
		}
	}

	public ChildElement[] GetChildren()
	{
		return new ChildElement[0];
	}

	ChildElement[] ElementBase.GetChildren()
	{
		return GetChildren();
	}

	public RectangleF Bounds
	{
		get
		{
			return bounds;
		}
		set
		{
			bounds = value;
		}
	}

	public ElementProperty[] GetElements()
	{
		ArrayList arrayList = new ArrayList();
		int num = 8;
		arrayList.Add(new ElementProperty(PdfNamedAction.b("", num), parent));
		arrayList.Add(new ElementProperty(PdfNamedAction.b("", num), PdfNamedAction.b("", num), span, PdfNamedAction.b("", num)));
		return (ElementProperty[])arrayList.ToArray(typeof(ElementProperty));
	}

	ElementProperty[] ElementBase.GetElements()
	{
		return GetElements();
	}

	internal static void ParseMarkup(ContentNode node, string markup)
	{
		int key = 11;
		int index = markup.IndexOf(PdfNamedAction.b("", key));
		if (index != -1)
		{
			ContentItem item = new ContentItem(PdfNamedAction.b("", key));
			node.AddItem(item);
			string text = markup.Substring(index + 6);
			if (text.Length > 0)
			{
				index = text.IndexOf(PdfNamedAction.b("", key));
				if (index == -1)
				{
					item.SetText(text);
				}
				else
				{
					item.SetText(text.Substring(0, index));
				}
			}
		}
		index = markup.IndexOf(PdfNamedAction.b("", key));
		if (index == -1)
		{
			return;
		}
		ContentItem item2 = new ContentItem(PdfNamedAction.b("", key));
		node.AddItem(item2);
		string text2 = markup.Substring(index + 7);
		if (text2.Length <= 0)
		{
			return;
		}
		index = text2.IndexOf(PdfNamedAction.b("", key));
		if (index == -1)
		{
			item2.SetText(text2);
		}
		else
		{
			item2.SetText(text2.Substring(0, index));
		}
	}

	private static string MapFormatName(string name)
	{
		int key = 9;
		if (name.IndexOf(PdfNamedAction.b("", key)) != -1)
		{
			return PdfNamedAction.b("", key);
		}
		if (name.IndexOf(PdfNamedAction.b("", key)) != -1)
		{
			return PdfNamedAction.b("", key);
		}
		if (name.IndexOf(PdfNamedAction.b("", key)) != -1)
		{
			return PdfNamedAction.b("", key);
		}
		if (name.IndexOf(PdfNamedAction.b("", key)) != -1)
		{
			return PdfNamedAction.b("", key);
		}
		if (name.IndexOf(PdfNamedAction.b("", key)) != -1)
		{
			return PdfNamedAction.b("", key);
		}
		if (name.IndexOf(PdfNamedAction.b("", key)) != -1)
		{
			return PdfNamedAction.b("", key);
		}
		if (name.IndexOf(PdfNamedAction.b("", key)) != -1)
		{
			return PdfNamedAction.b("", key);
		}
		if (name.IndexOf(PdfNamedAction.b("", key)) != -1)
		{
			return PdfNamedAction.b("", key);
		}
		return PdfNamedAction.b("", key);
	}

	internal void Emit(ContentNode target, EmitContext context)
	{
		int key = 10;
		ContentNode node = new ContentNode(PdfNamedAction.b("", key));
		if (span == null || parent == null)
		{
			return;
		}
		if (span.Markup != null)
		{
			ParseMarkup(node, span.Markup);
		}
		if (span.Format != null && span.Format.Name != null)
		{
			node.AddItem(new ContentItem(PdfNamedAction.b("", key), string.Format(PdfNamedAction.b("", key), MapFormatName(span.Format.Name), parent.Id)));
		}
		target.AddChild(ContentNode.GetRegistry(node));
		if (span.Markup == null)
		{
			return;
		}
		int index = span.Markup.IndexOf(PdfNamedAction.b("", key));
		if (index == -1)
		{
			return;
		}
		ContentItem item = new ContentItem(PdfNamedAction.b("", key));
		target.AddItem(item);
		string text = span.Markup.Substring(index + 8);
		if (text.Length <= 0)
		{
			return;
		}
		index = text.IndexOf(PdfNamedAction.b("", key));
		if (index == -1)
		{
			item.SetText(text);
		}
		else
		{
			item.SetText(text.Substring(0, index));
		}
	}
}
#endif
