/// <summary>
/// Document node that holds an editable text value.
/// </summary>
internal abstract class TextElement : DomNode
{
	#region ' Instance Fields '

	private string text;

	#endregion

	#region ' Protected Constructors '

	/// <summary>
	/// Initializes a new instance of the <see cref="TextElement"/> class.
	/// </summary>
	/// <param name="value">The text value.</param>
	/// <param name="owner">The owner node.</param>
	protected internal TextElement(string value, DocumentNode owner) : base(owner)
	{
		text = value;
	}

	#endregion

	#region ' Public Methods '

	/// <summary>
	/// Gets the text.
	/// </summary>
	[global::System.Runtime.CompilerServices.SpecialName]
	public virtual string GetText()
	{
		return text != null ? text : string.Empty;
	}

	/// <summary>
	/// Sets the text.
	/// </summary>
	[global::System.Runtime.CompilerServices.SpecialName]
	public virtual void SetText(string value)
	{
		text = value;
	}

	/// <summary>
	/// Gets the text length.
	/// </summary>
	[global::System.Runtime.CompilerServices.SpecialName]
	public int Length()
	{
		if (text != null)
		{
			return text.Length;
		}
		return 0;
	}

	/// <summary>
	/// Gets the substring.
	/// </summary>
	/// <param name="startIndex">The start index.</param>
	/// <param name="length">The length.</param>
	/// <returns><c>System.String</c> value.</returns>
	public virtual string Substring(int startIndex, int length)
	{
		if (Length() == 0)
		{
			return string.Empty;
		}
		return text.Substring(startIndex, length);
	}

	/// <summary>
	/// Appends the specified string.
	/// </summary>
	/// <param name="value">The string to append.</param>
	public virtual void Append2(string value)
	{
		text = new System.Text.StringBuilder(text).Append(value).ToString();
	}

	/// <summary>
	/// Inserts the string at the <paramref name="index"/>.
	/// </summary>
	/// <param name="index">The index.</param>
	/// <param name="value">String</param>
	public virtual void InsertText(int index, string value)
	{
		text = new System.Text.StringBuilder(text).Insert(index, value).ToString();
	}

	/// <summary>
	/// Removes the part of string specified with <paramref name="startIndex"/> and <paramref name="length"/>.
	/// </summary>
	/// <param name="startIndex">The start index.</param>
	/// <param name="length">The length.</param>
	public virtual void RemoveText(int startIndex, int length)
	{
		text = new System.Text.StringBuilder(text).Remove(startIndex, length).ToString();
	}

	/// <summary>
	/// Replaces the part of string specified with <paramref name="startIndex"/>
	/// and <paramref name="length"/> with string value in <paramref name="value"/>.
	/// </summary>
	/// <param name="startIndex">The start index.</param>
	/// <param name="length">The length.</param>
	/// <param name="value">The new value.</param>
	public virtual void ReplaceText(int startIndex, int length, string value)
	{
		text = new System.Text.StringBuilder(text).Remove(startIndex, length).Insert(startIndex, value).ToString();
	}

	#endregion
}
