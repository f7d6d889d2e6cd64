/*
 * Ties a content node to a DataBuffer and scans that buffer's Data. Construction fails with a
 * NodeException when Data is null. Any exception thrown during a scan is wrapped in a
 * NodeException that carries the node's type name and formatted description, with the original
 * exception kept as the inner exception.
 */
using System;





internal abstract class DocumentNode : ContentNode
{
	private DataBuffer buffer;

	protected DocumentNode(DataBuffer buffer, DocumentNode parent) : base(parent, buffer.Data)
	{
		int key = 8;
		this.buffer = buffer;
		// The base constructor has already stored the null array, so this check is what stops it
		// from ever being scanned.
		if (buffer.Data == null)
		{
			throw new NodeException(string.Format(LanvoDex.Actions.PdfNamedAction.b("괿_^]꺛㾞\u007f~Ɂꂂꞃ풄줅춆廇蓈︊ꢋ䲌ꪍ⒎䪏", key), GetType().Name));
		}
	}

	public DataBuffer Document
	{
		get { return this.buffer; }
	}

	public override void SeekToken(int offset, out int end)
	{
		int key = 0;
		try
		{
			base.SeekToken(offset, out end);
		}
		catch (Exception ex)
		{
			throw new NodeException(string.Format(LanvoDex.Actions.PdfNamedAction.b("", key), string.Concat(this.GetType().Name, new NameFormatter().Format(this))), ex);
		}
	}
}
