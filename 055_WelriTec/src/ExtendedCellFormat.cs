/*
 * A cell format that exposes shading colours and texture through the inherited Shading object, and
 * reads borders, paddings, vertical alignment and text wrapping from keyed values. GetValue calls
 * NotifyUpdated before it reads the indexer, while WrapText uses the indexer directly.
 */
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

internal class ExtendedCellFormat : CellFormat
{
	internal Color ForegroundColor
	{
		get
		{
			return base.Shading.ᜊ();
		}
		set
		{
			base.Shading.ᜁ(value);
		}
	}

	internal Color BackgroundColor
	{
		get
		{
			return base.Shading.ᜉ();
		}
		set
		{
			base.Shading.ᜂ(value);
		}
	}

	internal TextureStyle Texture
	{
		get
		{
			return base.Shading.ᜁ();
		}
		set
		{
			base.Shading.ᜀ(value);
		}
	}

	internal new Borders Borders
	{
		get
		{
			// The as cast yields null when the stored value is not a Borders instance.
			return this.GetValue(1) as Borders;
		}
	}

	internal new Paddings Paddings
	{
		get
		{
			return this.GetValue(2) as Paddings;
		}
	}

	internal new VerticalAlignment VerticalAlignment
	{
		get
		{
			// Unboxing throws if the stored value is null or of another type.
			return (VerticalAlignment)this.GetValue(3060);
		}
		set
		{
			this.SetValue(3060, value);
		}
	}

	internal bool WrapText
	{
		get
		{
			return (bool)this[3180];
		}
		set
		{
			this[3180] = value;
		}
	}

	internal ExtendedCellFormat(IDocument document) : base(document)
	{
	}

	internal new object GetValue(int key)
	{
		this.NotifyUpdated(key);
		return this[key];
	}

	internal new void SetValue(int key, object value)
	{
		this[key] = value;
	}

	internal new void NotifyUpdated(int key)
	{
		this.IsPropertyUpdated(key);
	}

	internal override bool HasValue(int key)
	{
		if (this.HasKey(key))
		{
			return true;
		}
		return false;
	}
}
