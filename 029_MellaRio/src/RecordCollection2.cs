internal partial class RecordCollection2 : global::System.Collections.CollectionBase
{
	/// <summary>
	/// Shape collection that all write and release calls forward to.
	/// </summary>
	private ShapeCollection shapes;

	internal RecordCollection2(ShapeCollection sheet)
	{
		shapes = sheet;
	}

	public int WriteToStream(int topRow, int leftColumn, int bottomRow, int rightColumn, global::System.IO.Stream stream)
	{
		shapes.AddPicture(topRow, leftColumn, bottomRow, rightColumn, stream);
		// Returns Count - 1, the index of the last list item (3 items give 2, an empty list gives
		// -1); it is the new picture only if AddPicture appended it here.
		return Count - 1;
	}

	public int WriteToFile(int topRow, int leftColumn, int bottomRow, int rightColumn, string fileName)
	{
		// A missing file fails early with a FileNotFound CriteriaException, before OpenRead is
		// tried.
		if (!global::System.IO.File.Exists(fileName))
		{
			throw new CriteriaException(StatusCode.FileNotFound, global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
		}
		global::System.IO.FileStream fileStream = global::System.IO.File.OpenRead(fileName);
		WriteToStream(topRow, leftColumn, bottomRow, rightColumn, fileStream);
		// The stream is closed as soon as WriteToStream returns, so the picture data must be fully
		// read by then.
		fileStream.Close();
		return Count - 1;
	}

	public int WriteToStream(int topRow, int leftColumn, global::System.IO.Stream stream)
	{
		// Omitted scales default to 100 for both width and height.
		return WriteToStream(topRow, leftColumn, stream, 100, 100);
	}

	public int WriteToFile(int topRow, int leftColumn, string fileName)
	{
		if (!global::System.IO.File.Exists(fileName))
		{
			throw new CriteriaException(StatusCode.FileNotFound, global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
		}
		global::System.IO.FileStream fileStream = global::System.IO.File.OpenRead(fileName);
		WriteToStream(topRow, leftColumn, fileStream);
		fileStream.Close();
		return Count - 1;
	}

	public int WriteToStream(int topRow, int leftColumn, global::System.IO.Stream stream, int widthScale, int heightScale)
	{
		shapes.AddPicture(topRow, leftColumn, stream, widthScale, heightScale);
		return Count - 1;
	}

	public int WriteToFile(int topRow, int leftColumn, string fileName, int widthScale, int heightScale)
	{
		if (!global::System.IO.File.Exists(fileName))
		{
			throw new CriteriaException(StatusCode.FileNotFound, global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
		}
		global::System.IO.FileStream fileStream = global::System.IO.File.OpenRead(fileName);
		WriteToStream(topRow, leftColumn, fileStream, widthScale, heightScale);
		fileStream.Close();
		return Count - 1;
	}

	public PictureShape this[int index]
	{
		get
		{
			return (PictureShape)base.InnerList[index];
		}
	}

	public void ReleaseItems()
	{
		int index = 0;
		// index stays 0, so this loop ends only when InnerList is empty; each shapes.Remove call
		// has to take the picture out of this list.
		while (index < base.InnerList.Count)
		{
			PictureShape picture = (PictureShape)base.InnerList[index];
			shapes.Remove(picture);
		}
	}

	public void ReleaseAt(int index)
	{
		// Removal goes through the shape collection, not InnerList; an out-of-range index throws
		// at this list access.
		PictureShape picture = (PictureShape)base.InnerList[index];
		shapes.Remove(picture);
	}

	internal int AddItem(PictureShape picture)
	{
		base.InnerList.Add(picture);
		return Count - 1;
	}

	internal void RemoveItem(PictureShape picture)
	{
		// Removing a picture that is not in the list leaves the list unchanged.
		base.InnerList.Remove(picture);
	}
}
