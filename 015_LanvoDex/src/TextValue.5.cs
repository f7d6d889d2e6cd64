#pragma warning disable
/// <summary>
/// A class represents an effect whose color is resolved from a text value.
/// </summary>
internal class TextValue : lk
{
	/// <summary>
	/// Initializes a new instance of the <see cref="TextValue"/> class.
	/// </summary>
	public TextValue()
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="TextValue"/> class.
	/// </summary>
	/// <param name="text">The text value.</param>
	public TextValue(string text)
	{
		this.text = text;
	}

	/// <summary>
	/// Gets or sets the text value.
	/// </summary>
	public string Text
	{
		get
		{
			if (text == null)
			{
				text = string.Empty;
			}
			return text;
		}
		set
		{
			text = value;
		}
	} private string text;

	/// <summary>
	/// Apply an effect to a shape.
	/// </summary>
	/// <param name="shape">The shape to apply effect.</param>
	/// <returns>A shape after the effect applied.</returns>
	protected override Color Paint(sprᢘ shape)
	{
		return sprᦢ.ᜀ(Text);
	}

	/// <summary>
	/// Clone a new effect with the same properties.
	/// </summary>
	/// <returns>Cloned effect.</returns>
	public override sprᴄ Clone()
	{
		TextValue copy = new TextValue();
		copy.Text = Text;
		ᜀ(copy);
		return copy;
	}
}
#pragma warning restore
