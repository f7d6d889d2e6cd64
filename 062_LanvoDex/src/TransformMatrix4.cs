/*
 * Holds six floats named ElementA to ElementF. ToString joins them in that order with the same
 * separator between each pair.
 */
#region Using directives

using LanvoDex.Actions;

#endregion

internal struct TransformMatrix4
{
	public float ElementA;
	public float ElementB;
	public float ElementC;
	public float ElementD;
	public float ElementE;
	public float ElementF;

	public override string ToString()
	{
		int b = 19;
		return ElementA + PdfNamedAction.DecryptString("πκψψŸ", b) + ElementB + PdfNamedAction.DecryptString("πκψψŸ", b) + ElementC + PdfNamedAction.DecryptString("πκψψŸ", b) + ElementD + PdfNamedAction.DecryptString("πκψψŸ", b) + ElementE + PdfNamedAction.DecryptString("πκψψŸ", b) + ElementF;
	}
}
