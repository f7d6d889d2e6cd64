namespace WelriTec.Fields.Shape
{
	/// <summary>
	/// Kind of a connector line; the numbers are the connector style codes of the Office drawing format.
	/// </summary>
	public enum ConnectorType
	{
		Straight = 0,
		Bent = 1,
		Curved = 2,
		None = 3
	}
}
