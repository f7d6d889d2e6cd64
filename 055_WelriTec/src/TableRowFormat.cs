using System.Drawing;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;

/// <summary>Specifies the format for a table row.</summary>
internal class TableRowFormat : WelriTec.Formatting.RowFormat
{
	/// <summary>Shading color</summary>
	internal Color BackgroundColor
	{
		get
		{
			if (PropertiesHash.ContainsKey(4330))
			{
				return ShadingData.ForeColor;
			}
			return (Color)GetProperty(108);
		}
		set
		{
			SetProperty(108, value);
		}
	}

	/// <summary>Specifies the foreground color of a pattern.</summary>
	internal Color ForegroundColor
	{
		get
		{
			if (PropertiesHash.ContainsKey(4330))
			{
				return ShadingData.BackColor;
			}
			return (Color)GetProperty(111);
		}
		set
		{
			SetProperty(111, value);
		}
	}

	/// <summary>Gets or sets background texture style.</summary>
	internal TextureStyle BackgroundTexture
	{
		get
		{
			if (PropertiesHash.ContainsKey(4330))
			{
				return ShadingData.TextureStyle;
			}
			return (TextureStyle)GetProperty(110);
		}
		set
		{
			SetProperty(110, value);
		}
	}

	/// <summary>Gets the shading properties.</summary>
	internal ColorProperty ShadingData => (ColorProperty)GetProperty(4330);

	/// <summary>Gets the border formatting of the row.</summary>
	internal WelriTec.Documents.Borders Borders => GetProperty(1) as WelriTec.Documents.Borders;

	/// <summary>Gets the cell paddings.</summary>
	internal WelriTec.Formatting.Paddings CellPaddings => GetProperty(3) as WelriTec.Formatting.Paddings;

	/// <summary>Gets or sets the height of the row.</summary>
	internal float Height
	{
		get
		{
			return (float)GetProperty(4290);
		}
		set
		{
			SetProperty(4290, value);
		}
	}

	/// <summary>Gets or sets the default  space between adjacent cells.</summary>
	internal float CellSpacing
	{
		get
		{
			return (float)GetProperty(4340);
		}
		set
		{
			SetProperty(4340, value);
		}
	}

	/// <summary>Gets or sets alignment of the table row. Determines horizontal position of the table row.</summary>
	internal RowAlignment Alignment
	{
		get
		{
			return (RowAlignment)GetProperty(WelriTec.Formatting.RowFormat._horizontalAlignment);
		}
		set
		{
			SetProperty(WelriTec.Formatting.RowFormat._horizontalAlignment, value);
		}
	}

	/// <summary>Gets or sets the total width value.</summary>
	internal long TotalWidth
	{
		get
		{
			return (long)GetProperty(4510);
		}
		set
		{
			SetProperty(4510, value);
		}
	}

	/// <summary>Gets or sets the width value.</summary>
	internal long Width
	{
		get
		{
			return (long)GetProperty(4500);
		}
		set
		{
			SetProperty(4500, value);
		}
	}

	/// <summary>
	/// Initializes a new instance of the TableRowFormat class with the specified document object
	/// </summary>
	/// <param name="doc">doc</param>
	internal TableRowFormat(WelriTec.Interface.IDocument doc)
		: base(doc)
	{
	}

	/// <summary>
	/// Clones a new object
	/// </summary>
	/// <returns>A new FormatBase object</returns>
	internal FormatBase CloneFormat()
	{
		WelriTec.Formatting.RowFormat rowFormat = new WelriTec.Formatting.RowFormat();
		rowFormat.ImportContainer(this);
		if (BaseFormat != null)
		{
			rowFormat.ApplyBase((BaseFormat as TableRowFormat).CloneFormat());
		}
		return rowFormat;
	}

	/// <summary>
	/// Gets the property value with specific key.
	/// </summary>
	/// <param name="propertyKey">Specifies property key</param>
	/// <returns>Returns property value according to specific key</returns>
	internal object GetProperty(int propertyKey)
	{
		MarkUpdated(propertyKey);
		return this[propertyKey];
	}

	/// <summary>
	/// Sets the property value with the specific key and value. 
	/// </summary>
	/// <param name="propertyKey">specify property key </param>
	/// <param name="propertyValue">specify property value </param>
	internal void SetProperty(int propertyKey, object propertyValue)
	{
		this[propertyKey] = propertyValue;
	}

	/// <summary>
	/// Marks the property with the specific key as updated.
	/// </summary>
	/// <param name="propertyKey">specify property key </param>
	internal void MarkUpdated(int propertyKey)
	{
		IsPropertyUpdated(propertyKey);
	}

	/// <summary>
	/// Check whether property hash has value or not
	/// </summary>
	/// <param name="propKey">properties key</param>
	/// <returns>whether has value</returns>
	internal override bool HasValue(int propKey)
	{
		if (HasKey(propKey))
		{
			return true;
		}
		return false;
	}
}
