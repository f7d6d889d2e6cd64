/*
 * Walks a document's sections and hands each visited element type to its own builder: styles,
 * tables, table elements, sections, paragraphs and shapes. Every builder call receives this
 * visitor, so the builder can reach the loader, context, options holder and current action name
 * through it. VisitAll is the entry point: it takes the sections from the writer and calls
 * ApplyVisitor(this) on each one. The builders are created once per visitor and reused across
 * every visit, so any state they keep carries over from one element to the next.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment;

internal class ContentVisitor : DocumentBuilder
{
	private DocumentLoader _loader;

	private sprờ _context;

	private OptionsHolder _optionsHolder;

	private readonly DocumentTableBuilder _tableBuilder;

	private readonly CharacterFormatter _characterFormatter;

	internal readonly spr᯲ tableRenderer;

	private readonly DocumentSectionBuilder _sectionBuilder;

	private readonly ParagraphSprmBuilder _paragraphBuilder;

	private readonly spr᷷ _shapeBuilder;

	private string _actionName;

	/// <summary>
	/// The action name starts as DecryptString index 10 and can later be replaced through the
	/// ActionName setter.
	/// </summary>
	public ContentVisitor(DocumentLoader loader, sprờ context, OptionsHolder optionsHolder)
	{
		_tableBuilder = new DocumentTableBuilder();
		_characterFormatter = new CharacterFormatter();
		tableRenderer = new spr᯲();
		_sectionBuilder = new DocumentSectionBuilder();
		_paragraphBuilder = new ParagraphSprmBuilder();
		_shapeBuilder = new spr᷷();
		_actionName = LanvoDex.Actions.PdfNamedAction.DecryptString("", 10);
		_loader = loader;
		_context = context;
		_optionsHolder = optionsHolder;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public DocumentLoader Loader()
	{
		return _loader;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public sprờ Context()
	{
		return _context;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string ActionName()
	{
		return _actionName;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void ActionName(string value)
	{
		_actionName = value;
	}

	/// <summary>
	/// Visits objects
	/// </summary>
	public void Visit(TextStyle style)
	{
		_characterFormatter.Apply(style, this);
	}

	/// <summary>
	/// Visits objects
	/// </summary>
	public void Visit(sprᾱ table)
	{
		_tableBuilder.WriteRows(table, this);
	}

	/// <summary>
	/// Visits objects
	/// </summary>
	public void Visit(sprᷙ element)
	{
		// The recognition mode is read from the options and cast on every call, so a change to the
		// options takes effect on the next visit.
		tableRenderer.ᜀ(element, (RecognitionMode)_optionsHolder.Options().ᜀ(), this);
	}

	/// <summary>
	/// Visits objects
	/// </summary>
	public void Visit(sprἘ section)
	{
		// This uses the same per-call RecognitionMode cast as the table-element visit.
		_sectionBuilder.WriteSectionProperties(section, (RecognitionMode)_optionsHolder.Options().ᜀ(), this);
	}

	/// <summary>
	/// Visits objects
	/// </summary>
	public void Visit(Paragraph paragraph)
	{
		_paragraphBuilder.AppendParagraphProperties(paragraph, this);
	}

	/// <summary>
	/// Visits objects
	/// </summary>
	public void VisitAll(PdfDocumentWriter writer)
	{
		// Sections are visited in the order the writer yields them, one ApplyVisitor call per
		// section.
		foreach (sprἘ section in writer.ᜀ())
		{
			section.ApplyVisitor(this);
		}
	}

	/// <summary>
	/// Visits objects
	/// </summary>
	public void Visit(sprᶏ shape)
	{
		_shapeBuilder.ᜀ(shape, this);
	}
}
