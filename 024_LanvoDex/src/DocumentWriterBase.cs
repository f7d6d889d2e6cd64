/*
 * Keeps a PdfDocument and a ContentBuilder supplied by a subclass; each finish method completes
 * the document first and then finishes the builder.
 */
#region Using directives

#endregion

internal class DocumentWriterBase
{
	#region Fields

	private readonly PdfDocument _document;
	protected ContentBuilder contentBuilder;

	#endregion

	#region Ctors

	public DocumentWriterBase (PdfDocument document)
	{
		_document = document;
	}

	#endregion

	#region Properties

	public PdfDocument Document { get { return _document; } }

	#endregion

	#region Methods

	protected void SetContentBuilder (ContentBuilder builder)
	{
		contentBuilder = builder;
	}

	/// <summary>
	/// SetContentBuilder must run before either finish method, because contentBuilder is otherwise
	/// unset when Finish is called.
	/// </summary>
	protected void FinishWithClose ()
	{
		CloseDocument ();
		contentBuilder.Finish ();
	}

	protected void FinishWithEnd ()
	{
		EndDocument ();
		contentBuilder.Finish ();
	}

	protected void CloseDocument ()
	{
		Document.Complete ();
	}

	protected void EndDocument ()
	{
		Document.Complete ();
	}

	#endregion
}
