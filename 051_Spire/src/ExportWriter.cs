/*
 * Wraps a SearchKey so it can be written into a chunked stream while recording where it landed.
 * Write stores the stream position and its distance from a caller-given base, then hands the
 * stream to the key's ask method. Size comes from the key's ast method. The lock count, mode and
 * tag are plain state that callers set and read. Dispose raises the change handler at most once
 * and then drops the key.
 */
using System;
using Spire.DataExport.CollectionEditors;
using Spire.DataExport.XLS;

internal class ExportWriter : DisposabledObject
{
	private bool disposed;

	private int lockCount;

	private int mode;

	private int position;

	private int offset;

	private int tag;

	private SearchKey source;

	private EventHandler changeHandler;

	public ExportWriter(SearchKey source)
	{
		this.source = source;
	}

	public ExportWriter(string name)
	{
		source = new SearchKey(true, name);
	}

	protected override void Dispose(bool disposing)
	{
		if (!disposed)
		{
			try
			{
				if (disposing)
				{
					// The handler is raised before the key is cleared, so it still sees Source;
					// the disposed flag keeps a second Dispose from raising it again.
					OnChanged(this, new EventArgs());
					source = null;
				}
				disposed = true;
			}
			finally
			{
				base.Dispose(disposing);
			}
		}
	}

	private void OnChanged(object sender, EventArgs e)
	{
		if (e == null)
		{
			throw new ArgumentNullException(HyperlinksCollectionEditor.b("", 14));
		}
		if (changeHandler != null)
		{
			changeHandler(sender, e);
		}
	}

	public void Lock()
	{
		lockCount++;
	}

	public void Unlock()
	{
		// There is no floor here: extra calls make the count negative, and
		// StreamCollection.RemoveAll treats that the same as zero.
		lockCount--;
	}

	public void Write(ChunkedStream stream, int basePosition)
	{
		position = (int)stream.Position;
		// Example: if the stream is at 1200 and the base is 1000, the offset is 200.
		offset = position - basePosition;
		source.ask(stream);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int LockCount()
	{
		return lockCount;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Mode()
	{
		return mode;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Mode(int value)
	{
		mode = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Size()
	{
		return source.ast();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Tag()
	{
		return tag;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Tag(int value)
	{
		tag = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public SearchKey Source()
	{
		return source;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public EventHandler ChangeHandler()
	{
		return changeHandler;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void ChangeHandler(EventHandler value)
	{
		changeHandler = value;
	}
}
