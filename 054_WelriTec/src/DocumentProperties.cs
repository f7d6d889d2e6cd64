/// <summary>
/// Holds a document's descriptive text fields, with a merge that fills only blank fields from
/// another set.
/// </summary>
internal struct DocumentProperties
{
	/// <summary>
	/// Fills only fields that are null or empty here from non-empty ones in other, so existing
	/// values win. For example, an empty Name takes "A" from other, but a Name of "B" stays "B".
	/// Mutating this struct only changes the variable it is called on.
	/// </summary>
	public void MergeFrom(DocumentProperties other)
	{
		if (string.IsNullOrEmpty(this.Name) && !string.IsNullOrEmpty(other.Name))
		{
			this.Name = other.Name;
		}
		if (string.IsNullOrEmpty(this.Path) && !string.IsNullOrEmpty(other.Path))
		{
			this.Path = other.Path;
		}
		if (string.IsNullOrEmpty(this.Extension) && !string.IsNullOrEmpty(other.Extension))
		{
			this.Extension = other.Extension;
		}
		if (string.IsNullOrEmpty(this.Author) && !string.IsNullOrEmpty(other.Author))
		{
			this.Author = other.Author;
		}
		if (string.IsNullOrEmpty(this.Subject) && !string.IsNullOrEmpty(other.Subject))
		{
			this.Subject = other.Subject;
		}
		if (string.IsNullOrEmpty(this.Keywords) && !string.IsNullOrEmpty(other.Keywords))
		{
			this.Keywords = other.Keywords;
		}
		if (string.IsNullOrEmpty(this.Comment) && !string.IsNullOrEmpty(other.Comment))
		{
			this.Comment = other.Comment;
		}
	}

	/// <summary>
	/// Only Name, Path, Extension and Author count here; values in Subject, Keywords or Comment
	/// alone give false.
	/// </summary>
	public bool HasContent()
	{
		return !string.IsNullOrEmpty(this.Name) || !string.IsNullOrEmpty(this.Path) || !string.IsNullOrEmpty(this.Extension) || !string.IsNullOrEmpty(this.Author);
	}

	public string Name;

	public string Path;

	public string Extension;

	public string Author;

	public string Subject;

	public string Keywords;

	public string Comment;
}
