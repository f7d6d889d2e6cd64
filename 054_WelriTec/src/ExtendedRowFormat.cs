/*
 * Exposes row formatting values kept in the inherited keyed property store, each under a fixed
 * integer key. Getters read through GetPropertyValue, which calls CheckPropertyUpdated and then
 * this[key]. The casts to float or long throw unless the stored value is a boxed value of exactly
 * that type. Setters write this[key] directly. The three shading properties delegate to the sprῳ
 * object stored under key 4330.
 */
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

internal class ExtendedRowFormat : RowFormat
{
	internal Color ShadingForeColor
	{
		get
		{
			return RowShading.ᜉ();
		}
		set
		{
			RowShading.ᜁ(value);
		}
	}

	internal Color ShadingBackColor
	{
		get
		{
			return RowShading.ᜈ();
		}
		set
		{
			RowShading.ᜂ(value);
		}
	}

	internal TextureStyle ShadingTexture
	{
		get
		{
			return RowShading.ᜐ();
		}
		set
		{
			RowShading.ᜀ(value);
		}
	}

	internal sprῳ RowShading
	{
		get
		{
			return (sprῳ)GetPropertyValue(4330);
		}
	}

	internal Borders RowBorders
	{
		get
		{
			// Because this uses as, it returns null rather than throwing when key 1 holds
			// something other than Borders.
			return GetPropertyValue(1) as Borders;
		}
	}

	internal Paddings RowPaddings
	{
		get
		{
			return GetPropertyValue(3) as Paddings;
		}
	}

	internal float FirstFloatValue
	{
		get
		{
			return (float)GetPropertyValue(4290);
		}
		set
		{
			SetPropertyValue(4290, value);
		}
	}

	internal float SecondFloatValue
	{
		get
		{
			return (float)GetPropertyValue(4340);
		}
		set
		{
			SetPropertyValue(4340, value);
		}
	}

	internal RowAlignment Alignment
	{
		get
		{
			return (RowAlignment)GetPropertyValue(RowFormat.ᜊ);
		}
		set
		{
			SetPropertyValue(RowFormat.ᜊ, value);
		}
	}

	internal long FirstLongValue
	{
		get
		{
			return (long)GetPropertyValue(4510);
		}
		set
		{
			SetPropertyValue(4510, value);
		}
	}

	internal long SecondLongValue
	{
		get
		{
			return (long)GetPropertyValue(4500);
		}
		set
		{
			SetPropertyValue(4500, value);
		}
	}

	internal ExtendedRowFormat(IDocument document)
		: base(document)
	{
	}

	/// <summary>
	/// Copies this format into a new RowFormat with ᜆ, then passes the base's own flattened result
	/// to ApplyBase, recursing until a format has no BaseFormat. Every base in the chain must be an
	/// ExtendedRowFormat.
	/// </summary>
	internal FormatBase GetEffectiveFormat()
	{
		RowFormat rowFormat = new RowFormat((IDocument)Document);
		rowFormat.ᜆ(this);
		if (BaseFormat != null)
		{
			rowFormat.ApplyBase((BaseFormat as ExtendedRowFormat).GetEffectiveFormat());
		}
		return rowFormat;
	}

	internal object GetPropertyValue(int key)
	{
		CheckPropertyUpdated(key);
		return this[key];
	}

	internal void SetPropertyValue(int key, object value)
	{
		this[key] = value;
	}

	internal void CheckPropertyUpdated(int key)
	{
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
