// The names AnnotationReader uses on the annotation table: author, bookmark start/end offsets and range length, over ResourceTable's own reads.
internal partial class ResourceTable
{
	internal string GetAuthor(int index)
	{
		return GetString(index);
	}

	// Distance from the annotated range's start to the annotation mark.
	internal int GetStart(int index)
	{
		return GetRelativeOffset(index);
	}

	// Distance from the annotation mark to the annotated range's end.
	internal int GetEnd(int index)
	{
		return GetSize(index);
	}

	internal int GetLength(int index)
	{
		return GetRelativeOffset(index) + GetSize(index);
	}
}
