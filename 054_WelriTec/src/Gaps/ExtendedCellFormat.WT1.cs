// The shading setters of the cell format under the names the built-in table style loaders (WelriTec/Documents/Style*.cs,
// BuiltinStyleLoader*) call. Style.10 names them: SetBackColor (the back colour a solid texture covers), SetForeColor
// (the texture's foreground) and SetTexture; the loaders of the other rendering call the same three, in the same order
// and with the same values, method_76, method_78 and method_80. They set the cell format keys (BackColor, ForeColor,
// TextureStyle of CellFormat).
using System.Drawing;
using WelriTec;

internal partial class ExtendedCellFormat
{
	internal void SetBackColor(Color color)
	{
		this.BackColor = color;
	}

	internal void SetForeColor(Color color)
	{
		this.ForeColor = color;
	}

	internal void SetTexture(TextureStyle texture)
	{
		this.TextureStyle = texture;
	}

	internal void method_76(Color color)
	{
		this.SetBackColor(color);
	}

	internal void method_78(Color color)
	{
		this.SetForeColor(color);
	}

	internal void method_80(TextureStyle texture)
	{
		this.SetTexture(texture);
	}

	internal void SetShadingBackColor(Color color)
	{
		this.SetBackColor(color);
	}

	internal void SetShadingForeColor(Color color)
	{
		this.SetForeColor(color);
	}

	internal void SetShadingTexture(TextureStyle texture)
	{
		this.SetTexture(texture);
	}

	internal void SetTextureStyle(TextureStyle texture)
	{
		this.SetTexture(texture);
	}
}
