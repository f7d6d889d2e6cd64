// The fill type of a shape (drawing property 384, fillType): the MSOFILLTYPE values of the public [MS-ODRAW] spec, named as the callers name them.
global using GradientFillType = WelriTec.Fields.Shape.FillType;

namespace WelriTec.Fields.Shape
{
	internal enum FillType
	{
		Solid = 0,
		Pattern = 1,
		Texture = 2,
		Picture = 3,
		Shade = 4,
		ShadeCenter = 5,
		ShadeShape = 6,
		ShadeScale = 7,
		ShadeTitle = 8,
		Background = 9,
		ShadeUnscale = 10 // the VML unscaled gradient (fill type gradientUnscaled); not an MSOFILLTYPE value: fresh
	}
}
