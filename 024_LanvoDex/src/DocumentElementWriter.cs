/// <summary>
/// Walks a document's element tree as a visitor and hands each element kind to its own helper
/// writer, passing itself so the helper can reach the shared source context, the output writer and
/// the ActionName string. The helpers are created once per instance and reused for every element it
/// visits. Paragraph and table visits also pass the recognition mode taken from
/// options.Settings.Mode. For a row group, each table is numbered from 1 in enumeration order with
/// SetIndex before it accepts this visitor, so VisitTable runs with that index already set.
/// </summary>
internal class DocumentElementWriter : IElementVisitor {
	private DocumentContext5 source;

	private DocumentWriter writer;

	private ConversionOptions options;

	private readonly TextElementWriter textElementWriter = new TextElementWriter();

	private readonly LinkWriter linkWriter = new LinkWriter();

	internal readonly ImageContentWriter imageContentWriter = new ImageContentWriter();

	private readonly TableWriter tableWriter = new TableWriter();

	private readonly ParagraphPropertiesBuilder paragraphPropertiesBuilder = new ParagraphPropertiesBuilder();

	private readonly SectionPropertiesWriter sectionPropertiesWriter = new SectionPropertiesWriter();

	private string actionName = LanvoDex.Actions.PdfNamedAction.b("", 0);

	public DocumentElementWriter(DocumentContext5 source, DocumentWriter writer, ConversionOptions options) {
		this.source = source;
		this.writer = writer;
		this.options = options;
	}

	public DocumentContext5 Source {
		get {
			return source;
		}
	}

	public DocumentWriter Writer {
		get {
			return writer;
		}
	}

	public string ActionName {
		get {
			return actionName;
		}
		set {
			actionName = value;
		}
	}

	public void VisitLink(LinkElement link) {
		linkWriter.Write(link, this);
	}

	public void VisitSection(SectionElement2 section) {
		textElementWriter.Write(section, this);
	}

	public void VisitParagraph(PageContext2 paragraph) {
		imageContentWriter.Write(paragraph, (LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode)options.Settings.Mode, this);
	}

	public void VisitTable(TableElement table) {
		tableWriter.Write(table, (LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode)options.Settings.Mode, this);
	}

	public void VisitImage(ImageElement image) {
		paragraphPropertiesBuilder.BuildParagraphProperties(image, this);
	}

	public void VisitRowGroup(RowGroupElement rowGroup) {
		int index = 1;
		foreach (TableElement table in rowGroup.Tables) {
			table.SetIndex(index++);
			table.Accept(this);
		}
	}

	public void VisitShape(DocumentSection shape) {
		sectionPropertiesWriter.WriteSectionProperties(shape, this);
	}
}
