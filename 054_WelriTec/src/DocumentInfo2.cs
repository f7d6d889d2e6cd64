/*
 * Holds seven optional text fields of document information. CopyFrom merges another instance into
 * this one without overwriting, and HasAnyValue tests whether any of the first four fields is set.
 */
using WelriTec.Formatting;
using WelriTec.Documents;

internal struct DocumentInfo2
{
	public string Primary;

	public string Title;

	public string Subject;

	public string Author;

	public string Keywords;

	public string Comments;

	public string Category;

	/// <summary>
	/// A field is filled only when it is null or empty here and non-empty in A_0. If Title is ""
	/// and A_0.Title is "X", Title becomes "X"; if Title is "A", it stays "A".
	/// </summary>
	public void CopyFrom(DocumentInfo2 A_0)
	{
		if (string.IsNullOrEmpty(this.Primary) && !string.IsNullOrEmpty(A_0.Primary))
		{
			this.Primary = A_0.Primary;
		}
		if (string.IsNullOrEmpty(this.Title) && !string.IsNullOrEmpty(A_0.Title))
		{
			this.Title = A_0.Title;
		}
		if (string.IsNullOrEmpty(this.Subject) && !string.IsNullOrEmpty(A_0.Subject))
		{
			this.Subject = A_0.Subject;
		}
		if (string.IsNullOrEmpty(this.Author) && !string.IsNullOrEmpty(A_0.Author))
		{
			this.Author = A_0.Author;
		}
		if (string.IsNullOrEmpty(this.Keywords) && !string.IsNullOrEmpty(A_0.Keywords))
		{
			this.Keywords = A_0.Keywords;
		}
		if (string.IsNullOrEmpty(this.Comments) && !string.IsNullOrEmpty(A_0.Comments))
		{
			this.Comments = A_0.Comments;
		}
		if (string.IsNullOrEmpty(this.Category) && !string.IsNullOrEmpty(A_0.Category))
		{
			this.Category = A_0.Category;
		}
	}

	/// <summary>
	/// Keywords, Comments and Category are not checked, so an instance whose only value is in
	/// Keywords returns false.
	/// </summary>
	public bool HasAnyValue()
	{
		if (!string.IsNullOrEmpty(this.Primary))
		{
			return true;
		}
		if (!string.IsNullOrEmpty(this.Title))
		{
			return true;
		}
		if (!string.IsNullOrEmpty(this.Subject))
		{
			return true;
		}
		return !string.IsNullOrEmpty(this.Author);
	}
}
