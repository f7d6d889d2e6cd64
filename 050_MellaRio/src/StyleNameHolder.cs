/*
 * Stores a style name on a spreadsheet style and copies itself through ICloneable.Clone.
 */
using System;

internal class StyleNameHolder : SpreadsheetStyleBase
{
	private string styleName;
	internal string StyleName
	{
		get { return styleName; }
		set { styleName = value; }
	}
	internal StyleNameHolder Duplicate()
	{
		return (StyleNameHolder)((ICloneable)this).Clone();
	}
}
