/*
 * Turns a laid-out document into HTML. It implements IDocumentRenderer callbacks for pages,
 * paragraphs, lists, tables, text runs, images and vector drawings, and forwards each one to an
 * HtmlBuilder that writes through the markup writer, while image and vector bytes go to a
 * ResourceFileSaver that returns the names the markup refers to. When the document is visible,
 * blocks are absolutely positioned and a running vertical offset is kept across lines in
 * pageOffset, lineHeight and floatHeight. When it is not visible, flow paragraphs and lists are
 * emitted, and exportType records whether a list is open. Static formatters recursively serialize
 * DocumentNode trees into per-page markup text and build up shared group and gradient definitions
 * in a static string; ApplyProperties uses them to turn one node into a saved resource.
 * RenderDocument must run before any content callback and FinishPage after, and subclasses supply
 * the document prologue through BeginPage, EndPage and Save.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using LanvoDex.Implementation.Exporting.PdfToHtml;
using LanvoDex.Implementation.Exporting.PdfToHtml.Html;

/// <summary>
/// PDF 文件 HTML 文件出力
/// </summary>
internal abstract class HtmlWriter : IDocumentRenderer, IDisposable
{
	/// <summary>
	/// Markup sink, created as a LowercaseKeyProvider and wrapped by htmlBuilder; Close sets it to
	/// null so a second Close does nothing.
	/// </summary>
	private HtmlMarkupWriter writer;

	/// <summary>
	/// Stores image and vector bytes as separate resources under a path derived from the output
	/// file name, and hands back the name the markup uses to reference each one.
	/// </summary>
	private ResourceFileSaver resources;

	/// <summary>
	/// 出力フォーマット
	/// </summary>
	private HtmlBuilder htmlBuilder;

	/// <summary>
	/// Written into the head by RenderDocument; it is empty when the two-argument constructor is
	/// used.
	/// </summary>
	private string title;

	/// <summary>
	/// Per-instance flag so BeginSection adds its style text only for the first table of this
	/// writer.
	/// </summary>
	private bool tableStyleAdded;

	/// <summary>
	/// HTML文書の出力形式
	/// </summary>
	private HtmlDocumentExportType exportType;

	/// <summary>
	/// 入れ子レベルで「リストスタイル」情報を保存配列
	/// </summary>
	private ArrayList listStyles;

	/// <summary>
	/// 当前行的最大高度。
	/// </summary>
	private float lineHeight;

	/// <summary>
	/// 本页内的页间距离总和。
	/// </summary>
	private float pageOffset;

	/// <summary>
	/// 当前浮动块元素的最大高度。
	/// </summary>
	private float floatHeight;

	/// <summary>
	/// 导出上下文。
	/// </summary>
	private HtmlDocumentBase document;

	/// <summary>
	/// 浮动块的当前偏移量。
	/// </summary>
	private RectangleF floatBounds;

	/// <summary>
	/// Numbers the group definitions that FormatPath creates for paths with a Previous path; being
	/// static, the numbering carries on across pages and writer instances.
	/// </summary>
	private static int groupCounter;

	/// <summary>
	/// 最終出力文字列
	/// </summary>
	private static string definitions;

	/// <summary>
	/// Fixed culture passed to ToString for matrix values, coordinates and opacities, so these
	/// numbers do not depend on the thread culture; set in the static constructor.
	/// </summary>
	internal static CultureInfo culture;

	/// <summary>
	/// First hook in RenderDocument, called before the html element is opened.
	/// </summary>
	protected abstract void BeginPage();

	/// <summary>
	/// Called while the head element is open, before the title is written.
	/// </summary>
	protected abstract void Save();

	/// <summary>
	/// Its return value is passed to OpenHtml, so it runs before the head is opened, despite its
	/// name.
	/// </summary>
	protected abstract string EndPage();

	/// <summary>
	/// listStyles stays null until WriteList is first called, and the list-related paths depend on
	/// that having happened.
	/// </summary>
	protected HtmlWriter(HtmlDocumentBase document, string fileName, string title)
	{
		writer = new LowercaseKeyProvider(fileName);
		htmlBuilder = new HtmlBuilder(writer);
		this.title = title;
		this.document = document;
		resources = new ResourceFileSaver(Culture.GetResourcePath(fileName));
	}

	protected HtmlWriter(HtmlDocumentBase document, string fileName)
		: this(document, fileName, string.Empty)
	{
	}

	/// <summary>
	/// 完成が必要な出口タイプを取得します。
	/// </summary>
	private HtmlDocumentExportType GetExportType()
	{
		return exportType;
	}

	/// <summary>
	/// 要素が属性リスト要素であることを発見しました。
	/// </summary>
	private void MarkList()
	{
		exportType = HtmlDocumentExportType.List;
	}

	/// <summary>
	/// 発見要素は、属性の段落要素です。
	/// </summary>
	private void MarkParagraph()
	{
		exportType = HtmlDocumentExportType.Paragraph;
	}

	/// <summary>
	/// Html出力のレイアウトに関する情報保存用オブジェクトを取得します。
	/// </summary>
	protected HtmlBuilder PageBuilder()
	{
		return htmlBuilder;
	}

	/// <summary>
	/// Same as the three-argument overload with an empty title.
	/// </summary>
	public static HtmlWriter Create(HtmlDocumentBase document, string fileName)
	{
		return Create(document, fileName, string.Empty);
	}

	//指定された型のHtml出力機能を持つオブジェクトー作成
	public static HtmlWriter Create(HtmlDocumentBase document, string fileName, string title)
	{
		// Only Xhtml and Html5 have writers; any other DocumentType throws NotSupportedException
		// with the type formatted into the message.
		switch (document.DocumentType)
		{
		case HtmlDocumentType.Xhtml:
			return new XhtmlDocumentWriter(document, fileName, title);
		case HtmlDocumentType.Html5:
			return new Html5DocumentWriter(document, fileName, title);
		default:
			throw new NotSupportedException(string.Format(PdfNamedAction.DecryptString("", 7), document.DocumentType));
		}
	}

	//要素の属性を検索
	private ListStyleInfo FindListStyle(string name)
	{
		// Linear search in registration order that returns the first style whose Name() equals
		// name. It throws KeyNotFoundException when none matches, and a NullReferenceException
		// when WriteList was never called and listStyles is still null.
		IEnumerator enumerator = listStyles.GetEnumerator();
		try
		{
			ListStyleInfo listStyle;
			do
			{
				if (!enumerator.MoveNext())
				{
					throw new KeyNotFoundException(name);
				}
				listStyle = (ListStyleInfo)enumerator.Current;
			}
			while (!(listStyle.Name() == name));
			return listStyle;
		}
		finally
		{
			// Disposes the enumerator if it supports it, matching what a foreach loop would do.
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
	}

	/// <summary>
	/// Writes the document prologue in a fixed order: subclass prologue, html open, head open,
	/// subclass head content, title, head close, body open. FinishPage later closes the body and
	/// html that are opened here.
	/// </summary>
	public void RenderDocument()
	{
		BeginPage();
		htmlBuilder.OpenHtml(EndPage()).OpenHead();
		Save();
		// The EndElement closes the head before the body opens, so everything rendered after this
		// lands inside the body.
		htmlBuilder.WriteTitle(title).EndElement().OpenBody();
		// Resets the vertical bookkeeping so positioned blocks start from the top of the body;
		// floatHeight is left as it was.
		lineHeight = 0f;
		pageOffset = 0f;
	}

	/// <summary>
	/// The interface's BeginPage is implemented by RenderDocument.
	/// </summary>
	void IDocumentRenderer.BeginPage()
	{
		RenderDocument();
	}

	/// <summary>
	/// Builds two style settings objects and adds each, with its name text, through AddStyledText;
	/// FinishPage calls this just before closing body and html.
	/// </summary>
	private void WriteTableStyles()
	{
		HtmlListStyleSettings cellStyle = new HtmlListStyleSettings();
		cellStyle.Position = PdfNamedAction.DecryptString("", 19);
		cellStyle.Top = PdfNamedAction.DecryptString("", 19);
		cellStyle.VerticalAlign = PdfNamedAction.DecryptString("", 19);
		HtmlListStyleSettings cellStyle2 = new HtmlListStyleSettings();
		cellStyle2.Position = PdfNamedAction.DecryptString("", 19);
		cellStyle2.Top = PdfNamedAction.DecryptString("", 19);
		cellStyle2.VerticalAlign = PdfNamedAction.DecryptString("", 19);
		htmlBuilder.AddStyledText(PdfNamedAction.DecryptString("", 19), cellStyle).AddStyledText(PdfNamedAction.DecryptString("", 19), cellStyle2);
	}

	public void FinishPage()
	{
		WriteTableStyles();
		// Closes the body and then the html element that RenderDocument opened.
		htmlBuilder.EndElement().EndElement();
	}

	void IDocumentRenderer.EndPage()
	{
		FinishPage();
	}

	public void MoveTo(float x, float y)
	{
	}

	/// <summary>
	/// Only acts in visible mode. It advances pageOffset by the height of the line just finished:
	/// floatHeight (the tallest float recorded) when IsEnabled, otherwise the y given on the
	/// previous call. For example, with lineHeight 20 and IsEnabled false, DrawLine(x, 35) makes
	/// pageOffset grow by 20 and lineHeight become 35. floatHeight is then cleared so AdjustOffset
	/// treats the next block as the first on the new line.
	/// </summary>
	public void DrawLine(float x, float y, FormatAttributes attributes)
	{
		if (!document.IsVisible)
		{
			return;
		}
		if (document.IsEnabled)
		{
			pageOffset += floatHeight;
		}
		else
		{
			pageOffset += lineHeight;
		}
		lineHeight = y;
		floatHeight = 0f;
	}

	void IDocumentRenderer.Save()
	{
	}

	public void DrawRect(float x, float y, float width, float height)
	{
	}

	/// <summary>
	/// Public SetPen opens a block and chooses between three layouts. Empty attributes give a bare
	/// paragraph. Visible mode gives an absolutely positioned div at X and pageOffset plus Y.
	/// Otherwise a ListStyleName opens or continues a list item, and anything else closes an open
	/// list and starts a paragraph.
	/// </summary>
	public void SetPen(FormatAttributes attributes)
	{
		if (attributes.Count == 0)
		{
			MarkParagraph();
			htmlBuilder.OpenParagraph();
			return;
		}
		if (document.IsVisible)
		{
			bool adjusted;
			// AdjustOffset must run before Top is computed because it may lower pageOffset. For
			// example, with pageOffset 100, floatHeight 0, empty floatBounds and Y 30, it sets
			// pageOffset to 70 and Top becomes 70 + 30 = 100, so the first block of a line sits at
			// the running offset.
			AdjustOffset((float)attributes.GetValue(FormatAttributeEnum.Y), out adjusted);
			htmlBuilder.OpenDiv().WithStyle().SetStyle(HtmlListStyle.Position, PdfNamedAction.DecryptString("", 12))
				.SetStyle(HtmlListStyle.Top, Culture.ToPixels(pageOffset + (float)attributes.GetValue(FormatAttributeEnum.Y)))
				.SetStyle(HtmlListStyle.Left, Culture.ToPixels((float)attributes.GetValue(FormatAttributeEnum.X)))
				.CloseStyle();
			if (document.IsEnabled)
			{
				if (adjusted)
				{
					// When this block adjusted the offset, its Y is already folded into
					// pageOffset, so only its own height counts; otherwise its height is measured
					// from the line top and includes Y.
					RecordHeight((float)attributes.GetValue(FormatAttributeEnum.Height));
				}
				else
				{
					RecordHeight((float)attributes.GetValue(FormatAttributeEnum.Height) + (float)attributes.GetValue(FormatAttributeEnum.Y));
				}
			}
			return;
		}
		if (attributes.Contains(FormatAttributeEnum.ListStyleName))
		{
			OpenList(attributes);
			htmlBuilder.OpenListItem();
			return;
		}
		// Leaving list mode closes the list element before the paragraph opens.
		if (GetExportType() == HtmlDocumentExportType.List)
		{
			EndListElement();
		}
		if (GetExportType() != HtmlDocumentExportType.Paragraph)
		{
			MarkParagraph();
		}
		htmlBuilder.OpenParagraph();
	}

	/// <summary>
	/// The interface's SetBrush is handled by the public SetPen, which opens paragraphs, lists and
	/// positioned divs.
	/// </summary>
	void IDocumentRenderer.SetBrush(FormatAttributes attributes)
	{
		SetPen(attributes);
	}

	/// <summary>
	/// 設置された属性を出力
	/// </summary>
	private void OpenList(FormatAttributes attributes)
	{
		// Consecutive list items share one list element because a new list is opened only when the
		// writer is not already in list mode.
		if (GetExportType() == HtmlDocumentExportType.List)
		{
			return;
		}
		MarkList();
		string name = (string)attributes.GetValue(FormatAttributeEnum.ListStyleName);
		// Throws KeyNotFoundException if the name was never registered through WriteList.
		ListStyleInfo listStyle = FindListStyle(name);
		// Only BulletList gives an unordered list; every other ListType gives an ordered list.
		if (listStyle.ListType() != ListType.BulletList)
		{
			htmlBuilder.OpenOrderedList();
		}
		else
		{
			htmlBuilder.OpenUnorderedList();
		}
	}

	/// <summary>
	/// Closes the innermost open element; SetPen calls it when leaving list mode.
	/// </summary>
	private void EndListElement()
	{
		htmlBuilder.EndElement();
	}

	/// <summary>
	/// The interface's Restore closes one open element in the builder.
	/// </summary>
	void IDocumentRenderer.Restore()
	{
		htmlBuilder.EndElement();
	}

	public void ClipRect(RectangleF rect)
	{
	}

	public void BeginLayer()
	{
	}

	void IDocumentRenderer.BeginText()
	{
		BeginLayer();
	}

	/// <summary>
	/// Creates the style list on first use and appends the entry. Duplicate names are kept, and
	/// FindListStyle returns the earliest one.
	/// </summary>
	public void WriteList(ListType type, string name)
	{
		if (listStyles == null)
		{
			listStyles = new ArrayList();
		}
		listStyles.Add(new ListStyleInfo(type, name));
	}

	/// <summary>
	/// 最後に生成された属性に指定された属性を設定します。
	/// </summary>
	public void SetIndex(int index, FormatAttributes attributes)
	{
		((ListStyleInfo)listStyles[listStyles.Count - 1]).RegisterItem(new IndexHolder(index));
	}

	public void Reset()
	{
	}

	void IDocumentRenderer.EndText()
	{
		Reset();
	}

	/// <summary>
	/// Opens a table element; the first call on this instance also adds one style text entry,
	/// guarded by tableStyleAdded.
	/// </summary>
	public void BeginSection(FormatAttributes attributes)
	{
		htmlBuilder.OpenTable();
		if (!tableStyleAdded)
		{
			HtmlListStyleSettings style = new HtmlListStyleSettings();
			htmlBuilder.AddStyledText(PdfNamedAction.DecryptString("", 0), style);
			tableStyleAdded = true;
		}
	}

	/// <summary>
	/// The interface's SetPen is handled by BeginSection and opens a table, unlike the public
	/// SetPen.
	/// </summary>
	void IDocumentRenderer.SetPen(FormatAttributes attributes)
	{
		BeginSection(attributes);
	}

	public void EndSectionContent()
	{
		htmlBuilder.EndElement();
	}

	/// <summary>
	/// The interface's BeginGroup closes one element through EndSectionContent.
	/// </summary>
	void IDocumentRenderer.BeginGroup()
	{
		EndSectionContent();
	}

	/// <summary>
	/// Opens a table row whose inline style sets its height in pixels and its vertical alignment;
	/// the parameter named height is the row height.
	/// </summary>
	public void SetWidth(float height, FormatAttributes attributes)
	{
		htmlBuilder.OpenTableRow().WithStyle().SetStyle(HtmlListStyle.Height, Culture.ToPixels(height))
			.SetStyle(HtmlListStyle.VerticalAlign, PdfNamedAction.DecryptString("", 9))
			.CloseStyle();
	}

	/// <summary>
	/// The interface's EndGroup reaches this and ends a tag through the builder.
	/// </summary>
	public void CloseList()
	{
		htmlBuilder.EndTag();
	}

	void IDocumentRenderer.EndGroup()
	{
		CloseList();
	}

	/// <summary>
	/// Opens a table cell whose inline style carries only the width converted to pixels.
	/// </summary>
	public void SetDash(float width, FormatAttributes attributes, bool flag)
	{
		htmlBuilder.OpenTableCell().WithStyle().SetStyle(HtmlListStyle.Width, Culture.ToPixels(width))
			.CloseStyle();
	}

	public void EndBlock()
	{
		htmlBuilder.EndTag();
	}

	/// <summary>
	/// The interface's BeginLayer ends a tag through EndBlock.
	/// </summary>
	void IDocumentRenderer.BeginLayer()
	{
		EndBlock();
	}

	/// <summary>
	/// Plain span with no sub- or superscript wrapper; the interface's DrawTextRun is routed here.
	/// </summary>
	public void DrawTextBlock(string text, string fontFamily, float fontSize, bool bold, bool italic, Color color, int index)
	{
		WriteText(text, fontFamily, fontSize, bold, italic, color);
	}

	void IDocumentRenderer.DrawTextRun(string text, string fontFamily, float fontSize, bool bold, bool italic, Color color, int index)
	{
		DrawTextBlock(text, fontFamily, fontSize, bold, italic, color, index);
	}

	/// <summary>
	/// Wraps the span in a subscript element that is closed again right after the text.
	/// </summary>
	public void DrawTextLine(string text, string fontFamily, float fontSize, bool bold, bool italic, Color color, int index)
	{
		htmlBuilder.OpenSubscript();
		WriteText(text, fontFamily, fontSize, bold, italic, color);
		htmlBuilder.EndElement();
	}

	/// <summary>
	/// Wraps the span in a superscript element; the interface's DrawTextBlock is routed here, so
	/// that interface call produces superscript.
	/// </summary>
	public void DrawTextRun(string text, string fontFamily, float fontSize, bool bold, bool italic, Color color, int index)
	{
		htmlBuilder.OpenSuperscript();
		WriteText(text, fontFamily, fontSize, bold, italic, color);
		htmlBuilder.EndElement();
	}

	void IDocumentRenderer.DrawTextBlock(string text, string fontFamily, float fontSize, bool bold, bool italic, Color color, int index)
	{
		DrawTextRun(text, fontFamily, fontSize, bold, italic, color, index);
	}

	/// <summary>
	/// Plain span taking family, size, weight and style from the ScaledFont; the interface's
	/// DrawLabel is routed here.
	/// </summary>
	public void DrawHeading(string text, ScaledFont font, Color color, int index)
	{
		WriteText(text, font.FamilyName, font.Size, font.IsBold, font.IsItalic, color);
	}

	void IDocumentRenderer.DrawLabel(string text, ScaledFont font, Color color, int index)
	{
		DrawHeading(text, font, color, index);
	}

	/// <summary>
	/// Subscript variant of the ScaledFont text output.
	/// </summary>
	public void DrawCaption(string text, ScaledFont font, Color color, int index)
	{
		htmlBuilder.OpenSubscript();
		WriteText(text, font.FamilyName, font.Size, font.IsBold, font.IsItalic, color);
		htmlBuilder.EndElement();
	}

	/// <summary>
	/// Superscript variant; the interface's DrawHeading is routed here.
	/// </summary>
	public void DrawLabel(string text, ScaledFont font, Color color, int index)
	{
		htmlBuilder.OpenSuperscript();
		WriteText(text, font.FamilyName, font.Size, font.IsBold, font.IsItalic, color);
		htmlBuilder.EndElement();
	}

	void IDocumentRenderer.DrawHeading(string text, ScaledFont font, Color color, int index)
	{
		DrawLabel(text, font, color, index);
	}

	/// <summary>
	/// Emits one self-contained span: inline font size in pixels, family and color, plus weight and
	/// style entries only when bold or italic. CloseStyle must come before AddText so the text ends
	/// up inside the span body and not in its attributes.
	/// </summary>
	private void WriteText(string text, string fontFamily, float fontSize, bool bold, bool italic, Color color)
	{
		htmlBuilder.OpenSpan().WithStyle().SetStyle(HtmlListStyle.FontSize, Culture.ToPixels(fontSize))
			.SetStyle(HtmlListStyle.FontFamily, fontFamily)
			.SetStyle(HtmlListStyle.Color, Culture.ToHtmlColor(color));
		if (bold)
		{
			htmlBuilder.SetStyle(HtmlListStyle.FontWeight, PdfNamedAction.DecryptString("", 2));
		}
		if (italic)
		{
			htmlBuilder.SetStyle(HtmlListStyle.FontStyle, PdfNamedAction.DecryptString("", 2));
		}
		htmlBuilder.CloseStyle().AddText(text).EndElement();
	}

	//画像出力
	public void DrawImage(PointF location, SizeF size, byte[] data, bool flipX, bool flipY, bool inline, FormatAttributes attributes)
	{
		// In visible and enabled mode an image counts as a float on the current line. It adjusts
		// the offset like a positioned block and records its height, then sets floatHeight to this
		// image's height, replacing the maximum that RecordHeight just computed.
		if (document.IsVisible && document.IsEnabled)
		{
			bool adjusted;
			AdjustOffset(location.Y, out adjusted);
			if (adjusted)
			{
				RecordHeight(size.Height);
			}
			else
			{
				RecordHeight(size.Height + location.Y);
			}
			floatHeight = size.Height;
		}
		// PointF is a struct passed by value, so shifting Y by pageOffset changes only this local
		// copy.
		location.Y += pageOffset;
		string resourceName;
		// The bytes become an image resource, and the returned name is what the image markup
		// points to.
		resources.SaveResource(data, ResourceFileSaver.ResourceFormat.Image, out resourceName);
		htmlBuilder.AddImage(resourceName, size, "", location);
	}

	/// <summary>
	/// Does no float or line bookkeeping; it only shifts the image down by pageOffset and passes
	/// the z-index through.
	/// </summary>
	public void WriteSvgImage(PointF location, SizeF size, byte[] data, int zIndex)
	{
		location.Y += pageOffset;
		string resourceName;
		resources.SaveResource(data, ResourceFileSaver.ResourceFormat.Svg, out resourceName);
		htmlBuilder.AddImageWithZIndex(resourceName, size, "", location, zIndex);
	}

	/// <summary>
	/// Acts only in visible and enabled mode, and only when no float height is recorded yet on the
	/// current line. In that case adjusted is set and pageOffset is lowered by the block's y, or by
	/// floatBounds.Y when floatBounds is non-empty and starts above y, in which case floatBounds'
	/// height is also recorded. For example, with pageOffset 200 and y 15, pageOffset becomes 185.
	/// </summary>
	private void AdjustOffset(float y, out bool adjusted)
	{
		adjusted = false;
		if (!document.IsVisible || !document.IsEnabled || floatHeight != 0f)
		{
			return;
		}
		adjusted = true;
		if (!floatBounds.IsEmpty && floatBounds.Y < y)
		{
			pageOffset -= floatBounds.Y;
			RecordHeight(floatBounds.Height);
			return;
		}
		pageOffset -= y;
	}

	/// <summary>
	/// 順序図表要素の高さを記録します。
	/// </summary>
	private void RecordHeight(float height)
	{
		// Keeps the tallest height seen since DrawLine last cleared floatHeight; outside visible
		// and enabled mode it does nothing, so callers can call it unconditionally.
		if (document.IsVisible && document.IsEnabled)
		{
			floatHeight = System.Math.Max(floatHeight, height);
		}
	}

	/// <summary>
	/// Repeats one indentation unit count times; a count of zero or less returns an empty string.
	/// </summary>
	private static string Indent(int count)
	{
		string text = "";
		for (int i = 0; i < count; i++)
		{
			text += PdfNamedAction.DecryptString("", 18);
		}
		return text;
	}

	/// <summary>
	/// Wraps the curve data of one segment in element text indented for the nesting level.
	/// </summary>
	private static string FormatBezier(int index, SvgPage page, QuadElement segment, int level)
	{
		StringBuilder stringBuilder = new StringBuilder(PdfNamedAction.DecryptString("", 16) + Indent(level) + PdfNamedAction.DecryptString("", 16));
		stringBuilder.Append(FormatBezierData(index, page, segment) + PdfNamedAction.DecryptString("", 16));
		stringBuilder.Append(PdfNamedAction.DecryptString("", 16));
		stringBuilder.Append(PdfNamedAction.DecryptString("", 16));
		return stringBuilder.ToString();
	}

	private static string FormatBezierData(int index, SvgPage page, QuadElement segment)
	{
		ContentStreamWriter2 contentWriter = new ContentStreamWriter2();
		// The last argument is false only for the segment at index 0, so only that segment is
		// written differently from the ones that continue the figure.
		contentWriter.WriteCurveTo(segment.Points.StartPoint, segment.Points.FirstControl, segment.Points.SecondControl, segment.Points.EndPoint, index != 0);
		return contentWriter.GetContent;
	}

	/// <summary>
	/// Only the first point of the segment at index 0 becomes a move; every other point becomes a
	/// line, so later segments continue the same subpath. For example, index 0 with three points
	/// gives move, line, line, while index 2 with three points gives line, line, line.
	/// </summary>
	private static string FormatPolylineData(int index, SvgPage page, Polyline polyline)
	{
		ContentStreamWriter2 contentWriter = new ContentStreamWriter2();
		int i = 0;
		PointF point = default(PointF);
		for (; i < polyline.Points.Count; i++)
		{
			point = (PointF)polyline.Points[i];
			if (index == 0 && i == 0)
			{
				contentWriter.WriteMoveTo(point);
			}
			else
			{
				contentWriter.WriteLineTo(point);
			}
		}
		return contentWriter.GetContent;
	}

	/// <summary>
	/// Appends red, green and blue after a prefix, each formatted with FormatIntWithSignPattern;
	/// alpha is not included, because callers handle opacity separately.
	/// </summary>
	private static string FormatColor(ArgbColor color)
	{
		string text = PdfNamedAction.DecryptString("", 6);
		text += InvariantConvert.FormatIntWithSignPattern(color.Red);
		text += InvariantConvert.FormatIntWithSignPattern(color.Green);
		text += InvariantConvert.FormatIntWithSignPattern(color.Blue);
		return text;
	}

	/// <summary>
	/// 以原始格式输出路径对象
	/// </summary>
	private static string FormatPath(SvgPage page, PathShape path, bool applyStyle, int level)
	{
		// Builds one path element: an optional transform from the Owner matrix components, an
		// optional reference to a group definition holding the recursively formatted Previous
		// path, the path data, and then stroke, fill and opacity unless applyStyle is false.
		StringBuilder stringBuilder = new StringBuilder("");
		stringBuilder.Append(PdfNamedAction.DecryptString("", 5) + Indent(level) + PdfNamedAction.DecryptString("", 5));
		if (path.Owner != null)
		{
			stringBuilder.Append(PdfNamedAction.DecryptString("", 5) + path.Owner.M11().ToString(culture)
				+ PdfNamedAction.DecryptString("", 5) + path.Owner.M12().ToString(culture)
				+ PdfNamedAction.DecryptString("", 5) + path.Owner.M21().ToString(culture)
				+ PdfNamedAction.DecryptString("", 5) + path.Owner.M22().ToString(culture)
				+ PdfNamedAction.DecryptString("", 5) + path.Owner.Dx().ToString(culture)
				+ PdfNamedAction.DecryptString("", 5) + path.Owner.Dy().ToString(culture)
				+ PdfNamedAction.DecryptString("", 5));
		}
		if (path.Previous() != null)
		{
			groupCounter++;
			stringBuilder.Append(PdfNamedAction.DecryptString("", 5) + groupCounter + PdfNamedAction.DecryptString("", 5));
			// The definition header goes into the static definitions before the recursive call,
			// and the nested path is formatted without styling two levels deeper.
			definitions = definitions + Indent(level + 1) + PdfNamedAction.DecryptString("", 5) + groupCounter + PdfNamedAction.DecryptString("", 5);
			definitions += FormatPath(page, path.Previous(), false, level + 2);
			definitions = definitions + Indent(level + 1) + PdfNamedAction.DecryptString("", 5);
		}
		stringBuilder.Append(PdfNamedAction.DecryptString("", 5));
		// Items are either figures holding segments or bare segments. The index passed on is the
		// position in the containing collection, so each figure's first segment starts a new
		// subpath.
		for (int i = 0; i < path.GetCount(); i++)
		{
			if (path.GetItem(i) is PathFigure2)
			{
				PathFigure2 figure = (PathFigure2)path.GetItem(i);
				for (int j = 0; j < figure.GetCount(); j++)
				{
					if (figure.GetItem(j) is QuadElement)
					{
						stringBuilder.Append(FormatBezierData(j, page, (QuadElement)figure.GetItem(j)));
					}
					if (figure.GetItem(j) is Polyline)
					{
						stringBuilder.Append(FormatPolylineData(j, page, (Polyline)figure.GetItem(j)));
					}
				}
				// Closed figures get a close marker after their segments.
				if (figure.IsClosed)
				{
					stringBuilder.Append(PdfNamedAction.DecryptString("", 5));
				}
				continue;
			}
			if (path.GetItem(i) is QuadElement)
			{
				stringBuilder.Append(FormatBezierData(i, page, (QuadElement)path.GetItem(i)));
			}
			if (path.GetItem(i) is Polyline)
			{
				stringBuilder.Append(FormatPolylineData(i, page, (Polyline)path.GetItem(i)));
			}
		}
		stringBuilder.Append(PdfNamedAction.DecryptString("", 5));
		// Unstyled output, used for group definitions, ends the element here without stroke or
		// fill.
		if (!applyStyle)
		{
			stringBuilder.Append(PdfNamedAction.DecryptString("", 5));
			return stringBuilder.ToString();
		}
		float strokeOpacity = 1f;
		float fillOpacity = 1f;
		// A stroke is written only when Options, its Brush and the brush color are all non-null;
		// the brush is cast to SolidBrush2, so any other brush type throws InvalidCastException.
		if (path.Options() != null && path.Options().Brush != null && ((SolidBrush2)path.Options().Brush).GetColor() != null)
		{
			ArgbColor strokeColor = ((SolidBrush2)path.Options().Brush).GetColor();
			stringBuilder.Append(PdfNamedAction.DecryptString("", 5) + InvariantConvert.FormatIntWithSignPattern(strokeColor.Red) + InvariantConvert.FormatIntWithSignPattern(strokeColor.Green) + InvariantConvert.FormatIntWithSignPattern(strokeColor.Blue) + PdfNamedAction.DecryptString("", 5));
			stringBuilder.Append(PdfNamedAction.DecryptString("", 5) + path.Options().Width + PdfNamedAction.DecryptString("", 5));
			if (strokeColor.Alpha != 1)
			{
				// Alpha is on a 0–255 scale; for example, alpha 128 gives a stroke opacity of
				// about 0.502.
				strokeOpacity = strokeColor.Alpha / 255f;
			}
			// Only Square and Round start caps add an entry; any other cap adds nothing.
			switch (path.Options().StartCap)
			{
			case LineCap.Square:
				stringBuilder.Append(PdfNamedAction.DecryptString("", 5));
				break;
			case LineCap.Round:
				stringBuilder.Append(PdfNamedAction.DecryptString("", 5));
				break;
			}
			if (path.Options().DashPattern.Length > 0)
			{
				stringBuilder.Append(PdfNamedAction.DecryptString("", 5));
				// Dash values are joined with a separator placed between entries only, so the
				// pattern {3, 2} yields 3, separator, 2.
				for (int k = 0; k < path.Options().DashPattern.Length; k++)
				{
					if (k > 0)
					{
						stringBuilder.Append(PdfNamedAction.DecryptString("", 5));
					}
					stringBuilder.Append(Convert.ToString(path.Options().DashPattern[k]));
				}
				stringBuilder.Append(PdfNamedAction.DecryptString("", 5));
			}
		}
		else
		{
			stringBuilder.Append(PdfNamedAction.DecryptString("", 5));
		}
		if (path.Style() == null)
		{
			stringBuilder.Append(PdfNamedAction.DecryptString("", 5));
		}
		else if (path.Style() is SolidBrush2)
		{
			ArgbColor fillColor = ((SolidBrush2)path.Style()).GetColor();
			stringBuilder.Append(PdfNamedAction.DecryptString("", 5) + InvariantConvert.FormatIntWithSignPattern(fillColor.Red) + InvariantConvert.FormatIntWithSignPattern(fillColor.Green) + InvariantConvert.FormatIntWithSignPattern(fillColor.Blue) + PdfNamedAction.DecryptString("", 5));
			if (fillColor.Alpha != 1)
			{
				fillOpacity = fillColor.Alpha / 255f;
			}
			switch (path.FillMode())
			{
			case FillMode.Alternate:
				stringBuilder.Append(PdfNamedAction.DecryptString("", 5));
				break;
			case FillMode.Winding:
				stringBuilder.Append(PdfNamedAction.DecryptString("", 5));
				break;
			}
		}
		else if (path.Style() is GradientBrush)
		{
			GradientBrush gradient = path.Style() as GradientBrush;
			// The gradient id is the current definitions length plus one. For example, empty
			// definitions give id "1", and after a 250-character definition has been appended the
			// next gradient gets "251"; since definitions only grows, later gradients get larger
			// ids.
			int length = definitions.Length + 1;
			string gradientId = length.ToString();
			string gradientText = Indent(1) + PdfNamedAction.DecryptString("", 5);
			if (gradient.Transform() != null)
			{
				gradientText = gradientText + PdfNamedAction.DecryptString("", 5) + gradient.Transform().M11().ToString(culture)
					+ PdfNamedAction.DecryptString("", 5) + gradient.Transform().M12().ToString(culture)
					+ PdfNamedAction.DecryptString("", 5) + gradient.Transform().M21().ToString(culture)
					+ PdfNamedAction.DecryptString("", 5) + gradient.Transform().M22().ToString(culture)
					+ PdfNamedAction.DecryptString("", 5) + gradient.Transform().Dx().ToString(culture)
					+ PdfNamedAction.DecryptString("", 5) + gradient.Transform().Dy().ToString(culture)
					+ PdfNamedAction.DecryptString("", 5);
			}
			gradientText = gradientText + PdfNamedAction.DecryptString("", 5) + gradientId
				+ PdfNamedAction.DecryptString("", 5) + gradient.Bounds().Left.ToString(culture)
				+ PdfNamedAction.DecryptString("", 5) + gradient.Bounds().Bottom.ToString(culture)
				+ PdfNamedAction.DecryptString("", 5) + gradient.Bounds().Left.ToString(culture) + gradient.Bounds().Bottom.ToString(culture)
				+ PdfNamedAction.DecryptString("", 5) + gradient.Bounds().Left.ToString(culture) + gradient.Bounds().Height.ToString(culture)
				+ PdfNamedAction.DecryptString("", 5);
			// Two stops are written: the color from CreateDefault and then StartColor, each
			// through FormatColor.
			gradientText = gradientText + PdfNamedAction.DecryptString("", 5) + Indent(2) + PdfNamedAction.DecryptString("", 5) + FormatColor(gradient.CreateDefault()) + PdfNamedAction.DecryptString("", 5);
			gradientText = gradientText + PdfNamedAction.DecryptString("", 5) + Indent(2) + PdfNamedAction.DecryptString("", 5) + FormatColor(gradient.StartColor()) + PdfNamedAction.DecryptString("", 5);
			gradientText = gradientText + PdfNamedAction.DecryptString("", 5) + Indent(1) + PdfNamedAction.DecryptString("", 5);
			definitions = definitions + gradientText + PdfNamedAction.DecryptString("", 5);
			stringBuilder.Append(PdfNamedAction.DecryptString("", 5) + gradientId + PdfNamedAction.DecryptString("", 5));
		}
		// Equal stroke and fill opacities below 1 are written once as a combined value; otherwise
		// each one that differs from 1 is written separately. For example, 0.5 and 0.5 give one
		// entry, while 1 and 0.5 give only the fill entry.
		if (strokeOpacity == fillOpacity && fillOpacity != 1f)
		{
			stringBuilder.Append(PdfNamedAction.DecryptString("", 5) + fillOpacity + PdfNamedAction.DecryptString("", 5));
		}
		else
		{
			if (strokeOpacity != 1f)
			{
				stringBuilder.Append(PdfNamedAction.DecryptString("", 5) + strokeOpacity.ToString(culture) + PdfNamedAction.DecryptString("", 5));
			}
			if (fillOpacity != 1f)
			{
				stringBuilder.Append(PdfNamedAction.DecryptString("", 5) + fillOpacity.ToString(culture) + PdfNamedAction.DecryptString("", 5));
			}
		}
		stringBuilder.Append(PdfNamedAction.DecryptString("", 5));
		return stringBuilder.ToString();
	}

	private static float TransformY(SvgPage page, float y)
	{
		// Returns y unchanged, so every y coordinate routed through it keeps page coordinates.
		return y;
	}

	/// <summary>
	/// 原始格式掩码输出路径
	/// </summary>
	private static string FormatPoints(SvgPage page, Polyline polyline)
	{
		// Each point contributes its X and Y formatted with the fixed culture, each followed by a
		// separator.
		StringBuilder stringBuilder = new StringBuilder("");
		int i = 0;
		for (; i < polyline.Points.Count; i++)
		{
			PointF pointF = (PointF)polyline.Points[i];
			stringBuilder.Append(pointF.X.ToString(culture) + PdfNamedAction.DecryptString("", 14) + TransformY(page, pointF.Y).ToString(culture) + PdfNamedAction.DecryptString("", 14));
		}
		return stringBuilder.ToString();
	}

	private static string FormatPolyline(SvgPage page, Polyline polyline, int level)
	{
		// Polyline element at the given indentation, holding the point list from FormatPoints.
		string text = PdfNamedAction.DecryptString("", 2) + Indent(level) + PdfNamedAction.DecryptString("", 2) + FormatPoints(page, polyline);
		text += PdfNamedAction.DecryptString("", 2);
		text += PdfNamedAction.DecryptString("", 2);
		text += PdfNamedAction.DecryptString("", 2);
		return text;
	}

	private static string FormatText(SvgPage page, TextElement5 element, int level)
	{
		// Writes a text element at the element's location with an optional transform, then a style
		// block with the style name, font family, italic and bold entries and size, then the
		// escaped text. The indentation is repeated before the closing block.
		ContentStreamWriter2 contentWriter = new ContentStreamWriter2();
		contentWriter.WriteLineBreak().WriteIndent(level).WriteNextLine();
		if (element.Transform() != null)
		{
			contentWriter.WriteMatrix(element.Transform());
		}
		contentWriter.WriteNamedValue(PdfNamedAction.DecryptString("", 13), element.Location().X)
			.WriteNamedValue(PdfNamedAction.DecryptString("", 13), TransformY(page, element.Location().Y));
		ContentBlockWriter block = contentWriter.BeginScope();
		block.Name(element.StyleName());
		block.Tag(element.Page().FamilyName);
		if (element.Page().IsItalic)
		{
			block.Name(PdfNamedAction.DecryptString("", 13));
		}
		if (element.Page().IsBold)
		{
			block.Label(PdfNamedAction.DecryptString("", 13));
		}
		block.End().WriteNamedValue(PdfNamedAction.DecryptString("", 13), element.Page().Size).WriteClosePath()
			.WriteLineBreak()
			.WriteEscaped(element.Text())
			.WriteLineBreak()
			.WriteIndent(level)
			.CloseBlock();
		return contentWriter.GetContent;
	}

	internal static Bitmap CropBitmap(Bitmap source, RectangleF area)
	{
		// Convert.ToInt32 rounds the area size to the nearest integer, with halves going to even.
		// Drawing the source at (−X, −Y) puts the area's top-left at the origin, so anything
		// outside the area falls off the new bitmap. For example, area (10, 20, 50, 30) gives a
		// 50×30 bitmap with the source drawn at (−10, −20). The caller owns the returned bitmap.
		Bitmap bitmap = new Bitmap(Convert.ToInt32(area.Width), Convert.ToInt32(area.Height));
		Graphics graphics = Graphics.FromImage(bitmap);
		graphics.DrawImage(source, 0f - area.X, 0f - area.Y);
		return bitmap;
	}

	/// <summary>
	/// 原始格式输出图片
	/// </summary>
	private static string FormatImage(SvgPage page, ImageElement image, int level)
	{
		// Decodes the stored bytes through GDI+ so the bitmap can be cropped; the cast assumes the
		// decoded image is a Bitmap.
		Bitmap bitmap = (Bitmap)Image.FromStream(new MemoryStream(image.Data));
		StringBuilder stringBuilder = new StringBuilder(PdfNamedAction.DecryptString("", 14) + Indent(level) + PdfNamedAction.DecryptString("", 14));
		// The displayed size comes from the element, not the bitmap, so cropping does not change
		// how large the image appears.
		float width = image.Size.Width;
		float height = image.Size.Height;
		stringBuilder.Append(PdfNamedAction.DecryptString("", 14) + image.Location.X.ToString(culture) + PdfNamedAction.DecryptString("", 14) + image.Location.Y.ToString(culture) + PdfNamedAction.DecryptString("", 14));
		stringBuilder.Append(PdfNamedAction.DecryptString("", 14));
		string data = "";
		// With non-zero Parent margins, the pixel bounds are shrunk by the margins, the bitmap is
		// cropped and re-encoded as PNG; otherwise the original bytes are embedded unchanged. In
		// both cases the data goes inline as Base64 and is not saved as a resource.
		if (image.Parent != null && !image.Parent.IsZero())
		{
			CropMargins margins = image.Parent;
			GraphicsUnit pageUnit = GraphicsUnit.Pixel;
			RectangleF bounds = bitmap.GetBounds(ref pageUnit);
			bounds = margins.ApplyTo(bounds);
			Bitmap croppedBitmap = CropBitmap(bitmap, bounds);
			MemoryStream memoryStream = new MemoryStream();
			croppedBitmap.Save(memoryStream, ImageFormat.Png);
			data = Convert.ToBase64String(memoryStream.ToArray());
		}
		else
		{
			data = Convert.ToBase64String(image.Data);
		}
		stringBuilder.Append(PdfNamedAction.DecryptString("", 14));
		stringBuilder.Append(PdfNamedAction.DecryptString("", 14));
		stringBuilder.Append(data + PdfNamedAction.DecryptString("", 14));
		stringBuilder.Append(PdfNamedAction.DecryptString("", 14) + width.ToString(culture) + PdfNamedAction.DecryptString("", 14) + height.ToString(culture) + PdfNamedAction.DecryptString("", 14));
		stringBuilder.Append(PdfNamedAction.DecryptString("", 14));
		return stringBuilder.ToString();
	}

	/// <summary>
	/// 原始格式掩码输出造型
	/// </summary>
	private static string FormatNode(SvgPage page, DocumentNode node, int level)
	{
		// Writes a group with an optional matrix from GetParent(). Each child is dispatched on its
		// type to the matching formatter one level deeper, and nested DocumentNodes recurse, so
		// the indentation follows the tree depth. A child of none of these types is skipped.
		ContentStreamWriter2 contentWriter = new ContentStreamWriter2();
		contentWriter.WriteLineBreak().WriteIndent(level).WriteFill();
		if (node.GetParent() != null)
		{
			contentWriter.WriteMatrix(node.GetParent());
		}
		contentWriter.WriteClosePath();
		for (int i = 0; i < node.GetCount(); i++)
		{
			if (node.GetItem(i) is QuadElement)
			{
				contentWriter.Write(FormatBezier(i, page, (QuadElement)node.GetItem(i), level + 1));
			}
			if (node.GetItem(i) is PathShape)
			{
				contentWriter.Write(FormatPath(page, (PathShape)node.GetItem(i), true, level + 1));
			}
			if (node.GetItem(i) is Polyline)
			{
				contentWriter.Write(FormatPolyline(page, (Polyline)node.GetItem(i), level + 1));
			}
			if (node.GetItem(i) is TextElement5)
			{
				contentWriter.Write(FormatText(page, (TextElement5)node.GetItem(i), level + 1));
			}
			if (node.GetItem(i) is DocumentNode)
			{
				contentWriter.Write(FormatNode(page, (DocumentNode)node.GetItem(i), level + 1));
			}
			if (node.GetItem(i) is ImageElement)
			{
				contentWriter.Write(FormatImage(page, (ImageElement)node.GetItem(i), level + 1));
			}
		}
		contentWriter.WriteLineBreak().WriteIndent(level).CloseBlock();
		return contentWriter.GetContent;
	}

	/// <summary>
	/// 任意の内容のページを与えられたのページのすべてのタグが付いているHTMLタグを生成した。
	/// </summary>
	public static string[] FormatAll(object[] pages)
	{
		// Only a real SvgPage[] is processed; any other array type yields an empty result.
		SvgPage[] svgPages = new SvgPage[0];
		if (pages is SvgPage[])
		{
			svgPages = pages as SvgPage[];
		}
		CultureInfo currentCulture = Thread.CurrentThread.CurrentCulture;
		// The thread culture is switched for the loop because width, height and the combined
		// opacity are concatenated with default formatting; the previous culture is put back
		// before returning.
		Thread.CurrentThread.CurrentCulture = new CultureInfo(PdfNamedAction.DecryptString("", 1));
		string[] array = new string[svgPages.Length];
		for (int num = 0; num < svgPages.Length; num++)
		{
			SvgPage page = svgPages[num];
			float width = page.WidthValue();
			float height = page.HeightValue();
			// Small pages are widened: a width below 300 becomes 600 and a height below 300
			// becomes 300, so a 250×250 page is written as 600×300.
			if (width < 300f)
			{
				width = 600f;
			}
			if (height < 300f)
			{
				height = 300f;
			}
			string text = PdfNamedAction.DecryptString("", 1);
			text += PdfNamedAction.DecryptString("", 1);
			text += PdfNamedAction.DecryptString("", 1);
			text = text + PdfNamedAction.DecryptString("", 1) + width + PdfNamedAction.DecryptString("", 1);
			text = text + PdfNamedAction.DecryptString("", 1) + height + PdfNamedAction.DecryptString("", 1);
			text += PdfNamedAction.DecryptString("", 1);
			int level = 0;
			// Only top-level DocumentNode items are formatted; other page items are ignored.
			for (int i = 0; i < page.GetCount(); i++)
			{
				object obj = page.GetAt(i);
				if (obj is DocumentNode)
				{
					text += FormatNode(page, (DocumentNode)obj, level);
				}
			}
			// definitions is not cleared here, so each page's output carries every definition
			// accumulated so far in this process.
			if (definitions != "")
			{
				text += PdfNamedAction.DecryptString("", 1);
				text += definitions;
				text += PdfNamedAction.DecryptString("", 1);
			}
			text += PdfNamedAction.DecryptString("", 1);
			array[num] = text;
		}
		Thread.CurrentThread.CurrentCulture = currentCulture;
		return array;
	}

	public void ApplyProperties(DocumentNode node, Hashtable properties)
	{
		// Does nothing outside visible mode or for a node without children.
		if (!document.IsVisible || !HasContent(node))
		{
			return;
		}
		// The page size is the measured right and bottom edges converted from points to pixels, so
		// the drawing keeps its origin.
		RectangleF bounds = new BoundsVisitor().MeasureBounds(node);
		float width = (float)Units.PointsToPixels(bounds.Right);
		float height = (float)Units.PointsToPixels(bounds.Bottom);
		SvgPage page = new SvgPage(width, height);
		TransformMatrix matrix = new TransformMatrix();
		if (document.IsEnabled)
		{
			// In enabled mode the drawing is shifted up by the current float height before
			// scaling.
			matrix.Translate(0f, 0f - floatHeight);
		}
		// Scales by the pixel-to-point ratio on each axis, so point coordinates come out in pixels
		// on the page. Setting the matrix as the node's parent makes FormatNode write it as the
		// group transform.
		matrix.Scale(width / bounds.Right, height / bounds.Bottom);
		node.SetParent(matrix);
		page.Add3(node);
		string text = FormatAll(new SvgPage[] { page })[0];
		Regex regex = new Regex(PdfNamedAction.DecryptString("", 13));
		text = regex.Replace(text, "");
		XmlDocument xmlDocument = new XmlDocument();
		// With no resolver, LoadXml does not fetch external DTDs or entities that the generated
		// text might reference.
		xmlDocument.XmlResolver = null;
		xmlDocument.LoadXml(text);
		XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(xmlDocument.NameTable);
		xmlNamespaceManager.AddNamespace(PdfNamedAction.DecryptString("", 13), PdfNamedAction.DecryptString("", 13));
		// Keeps only the element matched by the namespaced XPath. If nothing matches,
		// SelectSingleNode returns null and reading OuterXml throws.
		text = xmlDocument.SelectSingleNode(PdfNamedAction.DecryptString("", 13), xmlNamespaceManager).OuterXml;
		byte[] bytes = Encoding.UTF8.GetBytes(text);
		string resourceName;
		resources.SaveResource(bytes, ResourceFileSaver.ResourceFormat.Svg, out resourceName);
		// The vector resource is placed at the left edge at the current page offset, and its
		// height then counts as a float on the current line.
		htmlBuilder.AddObject(resourceName, SizeF.Empty, "", new PointF(0f, pageOffset));
		RecordHeight(bounds.Bottom);
	}

	private bool HasContent(DocumentNode node)
	{
		// True when the node has at least one child item.
		return node.GetCount() > 0;
	}

	public void Close()
	{
		// Closes and disposes the writer, then clears the field, so repeated Close or Dispose
		// calls do nothing.
		if (writer != null)
		{
			writer.Close();
			((IDisposable)writer).Dispose();
			writer = null;
		}
	}

	protected virtual void DisposeCore(bool disposing)
	{
		// Only the disposing path releases the writer; subclasses override this and pass disposing
		// on.
		if (disposing)
		{
			Close();
		}
	}

	void IDisposable.Dispose()
	{
		DisposeCore(true);
		// SuppressFinalize tells the runtime that no finalizer call is needed once disposal has
		// run.
		GC.SuppressFinalize(this);
	}

	static HtmlWriter()
	{
		// Runs once per application domain; the group numbering, the shared definitions and the
		// formatting culture are shared by every HtmlWriter.
		groupCounter = 0;
		definitions = "";
		culture = new CultureInfo(PdfNamedAction.DecryptString("", 17));
	}
}
