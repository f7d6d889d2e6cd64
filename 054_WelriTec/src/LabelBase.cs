/*
 * Holds the formatting state of a label component: spacing, text direction, a paragraph format
 * created in the constructor and an optional character format. ResolveCharFormat builds the
 * effective character format from a list element's format and this label's own, and always returns
 * a clone or a new object, never a stored format.
 */
using WelriTec.Formatting;

internal class LabelBase : BaseComponent
{
	private double spacing;

	private CharacterFormat charFormat;

	private ParagraphFormat paraFormat;

	private WelriTec.Fields.Shape.TextOrientation textDirection;

	internal LabelBase()
	{
		paraFormat = new ParagraphFormat();
		spacing = 0.0;
	}

	internal CharacterFormat ResolveCharFormat(ListElement element)
	{
		// If the element has a format, it is cloned first, and the label's own format, if present,
		// has ebj called with that clone. With only one format present, a clone of it is returned;
		// with neither, an empty CharacterFormat is returned.
		CharacterFormat result = null;
		if (element != null && element.ivk() != null)
		{
			result = (CharacterFormat)element.ivk().Clone();
		}
		if (charFormat != null)
		{
			if (result != null)
			{
				charFormat.ebj(result);
			}
			else
			{
				result = (CharacterFormat)charFormat.Clone();
			}
		}
		if (result == null)
		{
			result = new CharacterFormat();
		}
		return result;
	}

	internal CharacterFormat CharFormat
	{
		get
		{
			return charFormat;
		}
		set
		{
			charFormat = value;
		}
	}

	internal ParagraphFormat ParaFormat
	{
		get
		{
			return paraFormat;
		}
		set
		{
			paraFormat = value;
		}
	}

	internal double Spacing
	{
		get
		{
			return spacing;
		}
		set
		{
			spacing = value;
		}
	}

	internal WelriTec.Fields.Shape.TextOrientation TextDirection
	{
		get
		{
			return textDirection;
		}
		set
		{
			textDirection = value;
		}
	}
}
