/*
 * A CSS source of kind Custom that holds a given string and reports it as its source name.
 */
#region using


#endregion
class CustomSource : CssSource
{
	public CustomSource(string content)
		: base(string.Empty)
	{
		this.content = content;
	}

	public override string GetSourceName()
	{
		return this.content;
	}

	public override CssSource.SourceType GetSourceKind()
	{
		return CssSource.SourceType.Custom;
	}

	private string content;
}
