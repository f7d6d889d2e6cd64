/*
 * Extends a row format with typed accessors over values stored under numeric keys: shading colors
 * and texture taken from the shading object, borders, paddings, alignment and several measures.
 * Each read goes through ReadValue, which calls TouchProperty before using the indexer, while
 * writes go straight to the indexer. CreateResolvedCopy builds a plain RowFormat from this format
 * and, recursing through BaseFormat, attaches a resolved copy of each base as its base.
 */
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

internal class TableRowFormat : RowFormat
{
	internal Color ShadingForeColor
	{
		get
		{
			return ShadingFormat.ᜉ();
		}
		set
		{
			ShadingFormat.ᜁ(value);
		}
	}

	internal Color ShadingBackColor
	{
		get
		{
			return ShadingFormat.ᜈ();
		}
		set
		{
			ShadingFormat.ᜂ(value);
		}
	}

	internal TextureStyle ShadingTexture
	{
		get
		{
			return ShadingFormat.ᜐ();
		}
		set
		{
			ShadingFormat.ᜀ(value);
		}
	}

	internal abf ShadingFormat
	{
		get
		{
			return (abf)ReadValue(4330);
		}
	}

	internal Borders BordersFormat
	{
		get
		{
			// When the stored value is not a Borders, as yields null.
			return ReadValue(1) as Borders;
		}
	}

	internal Paddings PaddingsFormat
	{
		get
		{
			return ReadValue(3) as Paddings;
		}
	}

	internal float FirstMeasure
	{
		get
		{
			return (float)ReadValue(4290);
		}
		set
		{
			WriteValue(4290, value);
		}
	}

	internal float SecondMeasure
	{
		get
		{
			return (float)ReadValue(4340);
		}
		set
		{
			WriteValue(4340, value);
		}
	}

	internal RowAlignment RowAlignmentValue
	{
		get
		{
			return (RowAlignment)ReadValue(RowFormat.ᜊ);
		}
		set
		{
			WriteValue(RowFormat.ᜊ, value);
		}
	}

	internal long FirstLongValue
	{
		get
		{
			return (long)ReadValue(4510);
		}
		set
		{
			WriteValue(4510, value);
		}
	}

	internal long SecondLongValue
	{
		get
		{
			return (long)ReadValue(4500);
		}
		set
		{
			WriteValue(4500, value);
		}
	}

	internal TableRowFormat(IDocument document)
		: base(document)
	{
	}

	internal FormatBase CreateResolvedCopy()
	{
		RowFormat rowFormat = new RowFormat(Document);
		// The copy is filled from this format before any base is attached.
		rowFormat.ᜆ(this);
		if (BaseFormat != null)
		{
			// Recursion stops at the first format in the chain that has no base; each base is
			// expected to be a TableRowFormat.
			rowFormat.ApplyBase((BaseFormat as TableRowFormat).CreateResolvedCopy());
		}
		return rowFormat;
	}

	internal object ReadValue(int key)
	{
		TouchProperty(key);
		return this[key];
	}

	internal void WriteValue(int key, object value)
	{
		this[key] = value;
	}

	internal void TouchProperty(int key)
	{
		// The returned flag is discarded, so only the call itself matters here.
		IsPropertyUpdated(key);
	}

	internal override bool HasValue(int key)
	{
		if (HasKey(key))
		{
			return true;
		}
		return false;
	}
}
