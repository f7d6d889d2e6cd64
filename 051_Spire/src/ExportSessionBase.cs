/// <summary>
/// Base for an export session that belongs to a SheetStream and holds a main ExportWriter2 and an
/// auxiliary LabelCellRecord. Dispose raises the Disposing handler first, then closes and clears
/// both streams, and it does its work only once because of the disposed flag. TotalCount adds the
/// TotalSize of both streams, so both must be set before it is read.
/// </summary>
internal abstract class ExportSessionBase : Spire.DataExport.XLS.DisposabledObject {
 private bool disposed;
 private SheetStream owner;
 private ExportWriter2 mainStream;
 private LabelCellRecord auxStream;
	private System.EventHandler disposingHandler;
	public abstract void __n5feceb66ffc86f38d952786c(ChunkedStream stream, ExportWriter2 writer);
	public abstract void __n5feceb66ffc86f38d952786c(ChunkedStream stream);
	public ExportSessionBase(SheetStream owner) {
		this.owner = owner;
	}
 protected override void Dispose(bool disposing) {
	if (!disposed)
	{
		try
		{
			if (disposing)
			{
				OnDisposing(this, new System.EventArgs());
				// Runs after the handler so subscribers still see open streams; it is skipped when
				// disposing is false.
				CloseStreams();
			}
			disposed = true;
		}
		finally
		{
			// Placed in finally so the base cleanup still runs if a handler throws.
			base.Dispose(disposing);
		}
	}
 }
 private void OnDisposing(object sender, System.EventArgs e) {
	if (e == null)
	{
		throw new System.ArgumentNullException(Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b("", 9));
	}
	if (disposingHandler != null)
	{
		disposingHandler(sender, e);
	}
 }
 public void CloseStreams() {
	if (mainStream != null)
	{
		mainStream.Close();
		// Clearing the fields makes a repeated CloseStreams call do nothing.
		mainStream = null;
	}
	if (auxStream != null)
	{
		auxStream.Close();
		auxStream = null;
	}
 }
 public SheetStream Owner {
	get { return owner; }
 }
 public ExportWriter2 MainStream {
	get { return mainStream; }
	set { mainStream = value; }
 }
 public LabelCellRecord AuxStream {
	get { return auxStream; }
	set { auxStream = value; }
 }
 public virtual int TotalCount {
	get { return mainStream.TotalSize + auxStream.TotalSize; }
 }
 public System.EventHandler Disposing {
	get { return disposingHandler; }
	set { disposingHandler = value; }
 }
}
