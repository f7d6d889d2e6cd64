// The run-font getters the halves of the renderer spr᪺ call and no half declares (WT39 S21), in the shape of its twin spr᪼ (WelriTec/spr_.2.cs ᜂ(TextRange)/ᜀ(TextRange, ref)/ᜂ(TextRange, CharacterFormat, ref), DrawContext.cs GetFont(TextRange ...)): the font-engine font (ᜂ) and the GDI+ font (ᜃ, ᜁ) of a text range.
using System;
using System.Drawing;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class spr᪺
{
	internal __ndf9c5f253ebabc29df565b46 ᜂ(TextRange textRange)
	{
		if (textRange == null)
		{
			throw new NullReferenceException();
		}
		RectangleF bounds = RectangleF.Empty;
		return ᜂ(textRange, textRange.CharacterFormat, ref bounds);
	}

	internal __ndf9c5f253ebabc29df565b46 ᜂ(TextRange textRange, CharacterFormat format, ref RectangleF bounds)
	{
		return ᜀ(textRange, format, ref bounds, false);
	}

	internal Font ᜃ(TextRange textRange)
	{
		if (textRange == null)
		{
			throw new NullReferenceException();
		}
		RectangleF bounds = RectangleF.Empty;
		return ᜁ(textRange, textRange.CharacterFormat, ref bounds);
	}

	internal Font ᜁ(TextRange textRange, CharacterFormat format, ref RectangleF bounds)
	{
		return ᜁ(textRange, format, ref bounds, false);
	}
}
