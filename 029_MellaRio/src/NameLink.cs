/// <summary>
/// Pairs a string label with a FontFormat instance, both as mutable fields.
/// </summary>
internal class NameLink
{
	internal string Label;

	internal FontFormat Peer;

	public NameLink()
	{
	}
}
