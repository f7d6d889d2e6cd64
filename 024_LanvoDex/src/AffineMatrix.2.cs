/*
 * Holds six float components and joins them in field order into one string, using a separator
 * produced by PdfNamedAction.b.
 */
using System;

internal struct AffineMatrix
{
	public float M11;
	public float M12;
	public float M21;
	public float M22;
	public float Dx;
	public float Dy;

	public override string ToString()
	{
		string separator = LanvoDex.Actions.PdfNamedAction.b(new byte[]{(Byte)0x34,(Byte)0x3b}, 11);
		return M11.ToString() + separator + M12.ToString() + separator + M21.ToString() + separator + M22.ToString() + separator + Dx.ToString() + separator + Dy.ToString();
	}
}
