using LanvoDex.General.Paper.Font.Rendering.Renderers.Version3;

/// <summary>
/// Pairs an integer id with its payload.
/// </summary>
internal struct PayloadRecord
{
	public int Id;

	public PayloadData Payload;
}
