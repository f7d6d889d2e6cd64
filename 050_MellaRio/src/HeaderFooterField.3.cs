#region Using directives

using System;
using MellaRio.Conversion.Element.HeaderFooter;

#endregion

/// <summary>
/// Represent some custom fields for header/footer.
/// </summary>
internal class HeaderFooterField : ElementBase
{
	#region Fields

	/// <summary>
	/// Type of the field
	/// </summary>
	private HFFieldType fieldType;

	/// <summary>
	/// Record the current format
	/// </summary>
	private TextFormat textFormat;

	/// <summary>
	/// Field text
	/// </summary>
	private string text;

	#endregion

	#region Methods

	/// <summary>
	/// Gets the type of the field.
	/// </summary>
	internal HFFieldType GetFieldType()
	{
		return this.fieldType;
	}

	/// <summary>
	/// Sets the type of the field.
	/// </summary>
	internal void SetFieldType(HFFieldType value)
	{
		this.fieldType = value;
	}

	/// <summary>
	/// Gets current format.
	/// </summary>
	internal TextFormat GetTextFormat()
	{
		return this.textFormat;
	}

	/// <summary>
	/// Sets current format.
	/// </summary>
	internal void SetTextFormat(TextFormat value)
	{
		this.textFormat = value;
	}

	/// <summary>
	/// Gets the field text.
	/// </summary>
	internal string GetText()
	{
		return this.text;
	}

	/// <summary>
	/// Sets the field text.
	/// </summary>
	internal void SetText(string value)
	{
		this.text = value;
	}
	#endregion
}
