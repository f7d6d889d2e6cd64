/// <summary>
/// Holds title, author and subject strings and an internal Id field.
/// </summary>
internal class Metadata
{
	public string Title { get; set; }

	public string Author { get; set; }

	public string Subject { get; set; }

	internal int Id = -2147483647;
}
