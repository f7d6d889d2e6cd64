/*
 * Builds page-level layout and writes a document archive back out. PageLayoutBase decides when to
 * append a paper-format node carrying the page size and margins, pads an unterminated trailing
 * paragraph, and turns element bounds into attribute sets. HandlerAwareReader keeps one serializer
 * per runtime type and writes them after a copy of its input, recording each one's offset and
 * length in a RecordEntry2. DocumentArchive must be loaded first, since Load creates the compound
 * file and header model. Records are then written through RecordEntry, and CommitStream swaps the
 * rebuilt streams into the compound file and saves it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

internal abstract partial class PageLayoutBase : ElementHandler
{
	private const float ScaleTolerance = 0.25f;

	private const float MarginTolerance = 30f;

	private static readonly float WidthPadding;

	private static readonly float HeightPadding;

	/// <summary>
	/// When true, LayoutPage appends a paper format even if nothing about the page changed; set
	/// through IsSuspended.
	/// </summary>
	private bool suspended;

	internal PageLayoutBase(LayoutContext2 context)
		: base(null, context)
	{
	}

	internal void LayoutPage(System.Drawing.SizeF pageSize, System.Drawing.RectangleF contentBounds)
	{
		bool num = MarginsChanged(pageSize, contentBounds);
		// Baseline and zoom are reset to zero before any format decision so each page starts from
		// the top.
		Context.Baseline(0f);
		Context.Zoom(0f);
		num = true;
		// Runs before AddPaperFormat, so it inspects the page that is last before a new format
		// node is added to the document.
		EnsureTrailingParagraph();
		if (num || Context.Document().ChildCount() == 0 || PageSizeChanged(pageSize) || suspended)
		{
			AddPaperFormat(pageSize, contentBounds, num);
		}
	}

	private void EnsureTrailingParagraph()
	{
		// Does nothing for an empty document or an empty last page, so LastPage always has
		// children past this point.
		if (Context.Document().ChildCount() == 0 || Context.LastPage().ChildCount() == 0)
		{
			return;
		}
		BoundedShape boundedShape = Context.CurrentSpans() as BoundedShape;
		if (boundedShape != null && boundedShape.ChildCount() != 0)
		{
			FormattedTextElement lastText = boundedShape.GetChild(boundedShape.ChildCount() - 1) as FormattedTextElement;
			// Appends a padding paragraph only when the last text run has more than one character
			// and does not end in a carriage return. For example "Hello" gets one, while "Hello\r"
			// and "H" do not.
			if (lastText != null && lastText.Text.Length > 1 && lastText.Text[lastText.Text.Length - 1] != '\r')
			{
				BoundedShape paragraph = new BoundedShape(new AttributeCollection());
				paragraph.Add(new FormattedTextElement("&#160;", LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular, new AttributeCollection(), 0));
				Context.LastPage().Add(paragraph);
			}
		}
	}

	internal override bool ProcessElement(LayoutElement element)
	{
		PageLayoutBuilder builder = element as PageLayoutBuilder;
		if (element == null)
		{
			// Throws when the element is null; the message is just this handler's ToString().
			throw new ArgumentException(string.Concat("", ToString()));
		}
		bool num = true;
		ElementCollection3 collection = new ElementCollection3();
		return num & ProcessPage(builder, collection);
	}

	private bool PageSizeChanged(System.Drawing.SizeF pageSize)
	{
		// Reads Width and Height from the last page's attributes, so the caller must first make
		// sure the document has children; LayoutPage's condition checks ChildCount before this
		// call.
		float num = (float)Context.LastPage().GetAttributes().GetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.Width);
		float num2 = (float)Context.LastPage().GetAttributes().GetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.Height);
		if (GeometryComparer.AreClose(num, pageSize.Width) && GeometryComparer.AreClose(num2, pageSize.Height))
		{
			return false;
		}
		return true;
	}

	private bool MarginsChanged(System.Drawing.SizeF pageSize, System.Drawing.RectangleF contentBounds)
	{
		bool result;
		// An empty document, or a last page with no TopMargin, counts as changed. Otherwise only
		// the top and left margins are compared, with a tolerance argument of 30 passed to
		// GeometryComparer.AreClose. Bottom and right are never compared.
		if (Context.Document().ChildCount() == 0)
		{
			result = true;
		}
		else
		{
			if (Context.LastPage().GetAttributes().HasAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.TopMargin))
			{
				float num = (float)Context.LastPage().GetAttributes().GetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.TopMargin);
				result = !GeometryComparer.AreClose(num, contentBounds.Top, 30.0);
				// LeftMargin is read without a HasAttribute check, on the assumption that a page
				// with TopMargin also carries LeftMargin.
				float num2 = (float)Context.LastPage().GetAttributes().GetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.LeftMargin);
				result |= !GeometryComparer.AreClose(num2, contentBounds.Left, 30.0);
			}
			else
			{
				result = true;
			}
		}
		return result;
	}

	private void AddPaperFormat(System.Drawing.SizeF pageSize, System.Drawing.RectangleF contentBounds, bool withMargins)
	{
		AttributeCollection attributeCollection = new AttributeCollection();
		attributeCollection.SetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.Width, pageSize.Width);
		attributeCollection.SetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.Height, pageSize.Height);
		// Margins are derived from the content box. For a 612 x 792 page with content from (72,
		// 72) to (540, 720), top and left are 72, bottom is 792 - 720 = 72 and right is 612 - 540
		// = 72. Each value is paired with 0 through GraphicsUtils.Max.
		if (withMargins)
		{
			attributeCollection.SetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.TopMargin, GraphicsUtils.Max(contentBounds.Top, 0f));
			attributeCollection.SetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.BottomMargin, GraphicsUtils.Max(pageSize.Height - contentBounds.Bottom, 0f));
			attributeCollection.SetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.LeftMargin, GraphicsUtils.Max(contentBounds.Left, 0f));
			attributeCollection.SetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.RightMargin, GraphicsUtils.Max(pageSize.Width - contentBounds.Right, 0f));
		}
		PaperFormatNode paperFormatNode = new PaperFormatNode(attributeCollection);
		Context.Document().Add(paperFormatNode);
		// The new format node becomes the current span target, so later content added through
		// Context.Spans() goes into it.
		Context.Spans(paperFormatNode);
	}

	internal static void ProcessContents(ContentNode2 node, ElementCollection3 collection)
	{
		// flag accumulates and is never reset. If the first pass reports no change the loop stops
		// at once; otherwise it runs the full MaxDepth() passes, calling ApplyNested after each
		// one.
		bool flag = false;
		for (int i = 0; i < ElementLayoutHelper.MaxDepth(); i++)
		{
			flag |= ElementLayoutHelper.LayoutVerticallyWith(node, collection);
			flag |= StrokeSimplifier.CollectVisible(node, collection);
			flag |= ElementLayoutHelper.LayoutHorizontallyWith(node, collection);
			if (!flag)
			{
				break;
			}
			node.ApplyNested();
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void IsSuspended(bool value)
	{
		suspended = value;
	}

	protected AttributeCollection CreateBounds(LayoutElement element)
	{
		AttributeCollection attributeCollection = new AttributeCollection();
		attributeCollection.SetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.Y, element.Bounds().Y);
		// Height grows by 1.5 per unit of Rotation() and width by 1. For example, Height 20 with
		// Rotation 2 gives 23, and Weight 50, Width 40, Rotation 2 gives max(50, 40) + 2 = 52.
		attributeCollection.SetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.Height, element.Bounds().Height + element.Rotation() * HeightPadding);
		attributeCollection.SetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.X, element.Bounds().X);
		attributeCollection.SetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.Width, System.Math.Max(element.Weight(), element.Bounds().Width) + element.Rotation() * WidthPadding);
		return attributeCollection;
	}

	protected void AddPageBreak(LayoutItem2 item)
	{
		AttributeCollection attributeCollection = CreateBounds((LayoutElement)item);
		Context.Spans().Add(new FormattedElement(item, false, true, item.Selected(), attributeCollection));
		// Advances the context baseline to the bottom edge of the item just added.
		Context.Baseline(item.Bounds().Bottom);
	}

	static PageLayoutBase()
	{
		WidthPadding = 1f;
		HeightPadding = 1.5f;
	}
}

internal class HandlerAwareReader : BinaryReader
{
	/// <summary>
	/// Keyed by each handler's runtime Type, so registering a second handler of the same type
	/// replaces the first.
	/// </summary>
	private System.Collections.Hashtable handlers;

	public HandlerAwareReader(Stream input)
		: base(input)
	{
		handlers = new System.Collections.Hashtable();
	}

	public SerializableBase GetHandler(Type type)
	{
		// Hashtable's indexer returns null for an unregistered type, so this returns null rather
		// than throwing.
		return (SerializableBase)handlers[type];
	}

	public void RegisterHandler(SerializableBase handler)
	{
		handlers[handler.GetType()] = handler;
	}

	public void WriteHandlers(RecordEntry2 entry, Stream output)
	{
		BinaryWriter binaryWriter = new BinaryWriter(output);
		// Copies the whole input stream from position 0 first, so handler offsets are measured
		// from the start of the output, after that copy. Handlers are then written in Hashtable
		// enumeration order.
		base.BaseStream.Position = 0L;
		binaryWriter.Write(ReadBytes((int)base.BaseStream.Length));
		foreach (SerializableBase value in handlers.Values)
		{
			long position = binaryWriter.BaseStream.Position;
			value.Write(binaryWriter);
			UpdateEntry(entry, value, position, binaryWriter.BaseStream.Position - position);
		}
	}

	private void UpdateEntry(RecordEntry2 entry, SerializableBase handler, long position, long length)
	{
		// The first matching type test wins. A handler matching none of them is still written to
		// the output, but nothing about it is recorded in the entry.
		if (handler is IndexedRecord)
		{
			entry.Table3Offset = position;
			entry.Table3Length = length;
		}
		else if (handler is ListRecord3)
		{
			entry.Table2Offset = position;
			entry.Table2Length = length;
		}
		else if (handler is ObjectListComparer)
		{
			entry.Table6Offset = position;
		}
		else if (handler is PieceTable)
		{
			entry.Table1Offset = position;
			entry.Table1Length = length;
		}
		else if (handler is ItemCollection2)
		{
			entry.Table4Offset = position;
			entry.Table4Length = length;
		}
	}
}

internal partial class DocumentArchive
{
	private BinaryReader baseReader;

	private BinaryReader mainReader;

	private BinaryWriter mainWriter;

	private BinaryWriter tempWriter;

	/// <summary>
	/// Set by the caller before Commit; Commit copies the main-stream bytes between headerEnd and
	/// this offset.
	/// </summary>
	private long offset;

	/// <summary>
	/// Position in the main stream just after the header model, captured during Load.
	/// </summary>
	private long headerEnd;

	private CompoundFile compoundFile;

	private BinaryReader auxReader;

	private BinaryWriter auxWriter;

	private RecordEntry2 model;

	[System.Runtime.CompilerServices.SpecialName]
	public BinaryReader BaseReader()
	{
		return baseReader;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public BinaryReader MainReader()
	{
		return mainReader;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public BinaryWriter MainWriter()
	{
		return mainWriter;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public BinaryWriter TempWriter()
	{
		return tempWriter;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public long Offset()
	{
		return offset;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Offset(long value)
	{
		offset = value;
	}

	public DocumentArchive()
	{
		// All writers are memory-backed, so nothing reaches disk until CommitStream saves the
		// compound file; readers are created only by Load.
		mainWriter = new BinaryWriter(new MemoryStream());
		tempWriter = new BinaryWriter(new MemoryStream());
		auxWriter = new BinaryWriter(new MemoryStream());
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal RecordEntry2 Model()
	{
		return model;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public BinaryReader AuxReader()
	{
		return auxReader;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public BinaryWriter AuxWriter()
	{
		return auxWriter;
	}

	public void Open(string path)
	{
		using (FileStream fileStream = new FileStream(path, FileMode.Open))
		{
			Load(fileStream);
		}
	}

	public void Load(Stream input)
	{
		compoundFile = new CompoundFile(input);
		// The header model is read from the start of this stream, and headerEnd marks where it
		// stops.
		mainReader = new BinaryReader(compoundFile.Root().GetRequiredStream("word/document.xml"));
		MainReader().BaseStream.Position = 0L;
		model = new RecordEntry2();
		model.Read(MainReader());
		headerEnd = MainReader().BaseStream.Position;
		Storage2 root = compoundFile.Root();
		string text;
		if (!model.IsExtended())
		{
			text = "word/document.xml";
		}
		else
		{
			text = "word/document.xml";
		}
		baseReader = new BinaryReader(root.GetRequiredStream(text));
		// The settings stream is optional. An InvalidOperationException while opening it is
		// ignored, leaving AuxReader null; any other exception is rethrown.
		try
		{
			auxReader = new BinaryReader(compoundFile.Root().GetRequiredStream("word/settings.xml"));
		}
		catch (Exception ex)
		{
			if (!(ex is InvalidOperationException))
			{
				throw;
			}
		}
	}

	public void CloseAll()
	{
		BaseReader().Close();
		MainReader().Close();
		MainWriter().Close();
		TempWriter().Close();
	}

	public void Commit()
	{
		BaseReader().BaseStream.Position = 0L;
		// The base stream is copied whole into MainWriter at its current position, followed by the
		// model in TempWriter and the main-stream bytes after the header.
		MainWriter().Write(BaseReader().ReadBytes((int)BaseReader().BaseStream.Length));
		// Example: headerEnd 68 and Offset 1068 copy 1000 bytes after the model. Offset must
		// therefore be set beforehand.
		int count = (int)Offset() - (int)headerEnd;
		model.Write(TempWriter());
		MainReader().BaseStream.Position = headerEnd;
		TempWriter().Write(MainReader().ReadBytes(count));
	}

	public void RecordEntry(SerializableBase record)
	{
		// Captures MainWriter's position before and after the write, so each table's offset and
		// length describe exactly the bytes this record produced. For example, a write starting at
		// 4096 and ending at 4608 stores offset 4096 and length 512.
		long position = MainWriter().BaseStream.Position;
		record.Write(MainWriter());
		long num = MainWriter().BaseStream.Position - position;
		// Type tests run in order and the first match wins. Records of other types are written but
		// leave the model unchanged.
		if (record is IndexedRecord)
		{
			model.Table3Offset = position;
			model.Table3Length = num;
		}
		else if (record is ListRecord3)
		{
			model.Table2Offset = position;
			model.Table2Length = num;
		}
		else if (record is ObjectListComparer)
		{
			model.Table6Offset = position;
		}
		else if (record is PieceTable)
		{
			model.Table1Offset = position;
			model.Table1Length = num;
		}
		else if (record is ItemCollection2)
		{
			model.Table4Offset = position;
			model.Table4Length = num;
		}
		else if (record is NameTableRecord)
		{
			model.Table5Offset = position;
			model.Table5Length = num;
		}
		else if (record is ObjectTable)
		{
			model.Table7Offset = position;
			model.Table7Length = num;
		}
		else if (record is PairRecord)
		{
			model.Table8Offset = position;
			model.Table8Length = num;
		}
		else if (record is EntryList2)
		{
			model.Table9Offset = position;
			model.Table9Length = num;
		}
	}

	internal void SaveTo(string path)
	{
		// FileMode.Create replaces any existing file at the path.
		using (FileStream fileStream = new FileStream(path, FileMode.Create, FileAccess.Write))
		{
			CommitStream(fileStream);
			fileStream.Flush();
		}
	}

	internal void CommitStream(Stream output)
	{
		string name = ((!model.IsExtended()) ? "word/styles.xml" : "word/styles.xml");
		// Rewrites the model at the start of the temp stream, so table offsets set by RecordEntry
		// are in the header that gets saved.
		TempWriter().BaseStream.Position = 0L;
		model.Write(TempWriter());
		// Each named stream is removed before its replacement is added.
		compoundFile.Root().Remove("word/document.xml");
		compoundFile.Root().Add("word/document.xml", TempWriter().BaseStream);
		compoundFile.Root().Remove(name);
		compoundFile.Root().Add(name, MainWriter().BaseStream);
		// The flag is set on the base reader's stream before the compound file is saved.
		MarkHeaderFlag(BaseReader().BaseStream);
		compoundFile.Root().Remove("word/settings.xml");
		compoundFile.Root().Add("word/settings.xml", AuxWriter().BaseStream);
		compoundFile.SaveTo(output);
	}

	private void MarkHeaderFlag(Stream stream)
	{
		// The caller's stream position is restored afterwards, so this can run between other
		// reads.
		long position = stream.Position;
		byte[] array = new byte[2];
		int num = (int)model.HeaderOffset + 6;
		stream.Position = num;
		stream.Read(array, 0, 2);
		ushort num2 = BitConverter.ToUInt16(array, 0);
		// Sets the top bit of the 16-bit value six bytes past model.HeaderOffset, read and written
		// in machine byte order by BitConverter; the other bits are preserved.
		num2 = (ushort)(num2 | 0x8000u);
		byte[] bytes = BitConverter.GetBytes(num2);
		stream.Position = num;
		stream.Write(bytes, 0, 2);
		stream.Position = position;
	}
}
