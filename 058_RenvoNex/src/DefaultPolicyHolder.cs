/// <summary>
/// Content writer whose Format always reports DocumentFormat.Word and adds nothing else.
/// </summary>
internal class DefaultPolicyHolder : ContentWriterBase
{
	public DefaultPolicyHolder()
	{
	}

	public override DocumentFormat Format
	{
		get
		{
			return DocumentFormat.Word;
		}
	}
}
