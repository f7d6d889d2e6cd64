/// <summary>
/// Pairs a key, set only by the constructor, with content that can be replaced; PageCache stores
/// these and nulls the content on expiry.
/// </summary>
internal class CacheEntry
{
	private string key;

	private string content;

	internal string Key
	{
		get
		{
			return this.key;
		}
	}

	internal string Content
	{
		get
		{
			return this.content;
		}
		set
		{
			this.content = value;
		}
	}

	internal CacheEntry(string key, string content)
	{
		this.key = key;
		this.content = content;
	}
}
