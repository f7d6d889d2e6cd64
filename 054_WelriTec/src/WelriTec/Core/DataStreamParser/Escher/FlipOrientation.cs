// Written from its callers (shape flip, shape attribute 4096; MS-ODRAW FSP fFlipH/fFlipV): the values combine bitwise, Both = Horizontal | Vertical, as the drawing reader builds them.
namespace WelriTec.Core.DataStreamParser.Escher
{
	internal enum FlipOrientation
	{
		None = 0,
		Horizontal = 1,
		Vertical = 2,
		Both = 3
	}
}
