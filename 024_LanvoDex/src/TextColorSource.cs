using System;
using System.ComponentModel.Design;

internal class TextColorSource : PropertyBase
{
	/// <summary>
	/// Initializes a new instance of the TextColorSource class with an empty title.
	/// </summary>
	public TextColorSource () : base()
	{
	}
	/// <summary>
	/// Initializes a new instance of the TextColorSource class.
	/// </summary>
	public TextColorSource (string title) : base()
	{
		this.Title = title;
	}
	/// <summary>
	/// Gets or sets the title that holds the hex color value.
	/// </summary>
	public string Title
	{
		get
		{
			if ( title == null )
				title = string.Empty;
			return title;
		}
		set
		{
			title = value;
		}
	}

	/// <summary>
	/// Resolves the color of this text color source.
	/// </summary>
	protected override ArgbColor ResolveColor( ColorResolveContext context )
	{
		if (Title.Length == 0)
		{
			// an empty title gives the empty color
			return ArgbColor.Empty;
		}
		else
		{
			return FromHex( Title );
		}
	}

	public override TextColorCopy Clone()
	{
		TextColorSource copy = new TextColorSource();
		copy.Title = Title;
		CopyTo(copy);
		return copy;
	}

	internal static ArgbColor FromHex(String value)
	{
		int argb = ColorParser.Parse( value) | unchecked((int)0xFF000000);
		return new ArgbColor( argb);
	}
}
