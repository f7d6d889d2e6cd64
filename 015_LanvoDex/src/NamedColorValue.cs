using System;
using System.Drawing;
using System.Collections.Generic;

/// <summary>
/// A color value that is read from its text.
/// </summary>
internal partial class NamedColorValue : ColorValueBase
{
	#region  Constructors
	/// <summary>
	/// Create an empty value
	/// </summary>
	public NamedColorValue()
	{
	}

	/// <summary>
	/// Create a value with the given text
	/// </summary>
	/// <param name="pi_DataToPaint">Text of the value</param>
	public NamedColorValue(string pi_DataToPaint)
	{
		SetText(pi_DataToPaint);
	}
	#endregion

	#region Class properties

	/// <summary>
	/// Property for the text of the value
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public string Text()
	{
		if( null == text )
		{
			text = string.Empty;
		}
		return text;
	}

	/// <summary>
	/// Property for the text of the value
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public void SetText(string value)
	{
		text = value;
	}

	#endregion

	#region  Internal Methods
	/// <summary>
	/// Computes the color from the text; an empty text gives the empty color.
	/// </summary>
	/// <param name="settings">Settings (not used)</param>
	/// <returns>The computed color</returns>
	protected override Color2 ComputeValue(ChartSourceSettings settings)
	{
		if( 0 == Text().Length )
		{
			return Color2.Empty2;
		}
		
		return ParseColor(Text());
	}

	/// <summary>
	/// Returns a copy of the current object
	/// </summary>
	/// <returns>A copy of the current object</returns>
	public override CssValue Clone()
	{
		NamedColorValue clone = new NamedColorValue();
		clone.SetText(Text());
		this.CopyTo(clone);
		return clone;
	}

	/// <summary>
	/// Converts a hexadecimal RGB string to an opaque color
	/// </summary>
	/// <param name="argb">Hexadecimal RGB text</param>
	/// <returns>Color instance</returns>
	internal static Color2 ParseColor(string argb)
	{
		int alpha = ValueConverter.ParseHexInt(argb) | unchecked((int)0xFF000000);
		return new Color2(alpha);
	}
	#endregion
}
