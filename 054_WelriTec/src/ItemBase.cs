/// <summary>
/// Base for items driven by a cursor taken from a LayoutSource at a start position. Initialize must
/// run first; SeekTo then attaches the item for each cursor entry at the requested position,
/// advancing until the position changes or dmq returns true.
/// </summary>
abstract class ItemBase
{
	IDocumentProvider wordDoc;
	CursorState fkp;

	abstract protected void Attach(IDocumentProvider document, int position);

	internal void Initialize(IDocumentProvider wordDoc, LayoutSource plcf, int startCP)
	{
		this.wordDoc = wordDoc;
		this.fkp = plcf.dnc(startCP);
	}

	internal int Position
	{
		get
		{
			return fkp.dmp;
		}
	}

	internal void SeekTo(int position)
	{
		while (fkp.dmp == position)
		{
			Attach(wordDoc, fkp.dmn);
			if (fkp.dmq())
			{
				return;
			}

			fkp.dmr();
		}
	}
}
