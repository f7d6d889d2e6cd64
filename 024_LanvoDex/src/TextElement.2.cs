/*
 * A DOM text node backed by one string, where null reads as empty. Every edit rebuilds the string
 * through a StringBuilder, so indices follow StringBuilder's bounds rules.
 */
using System.Text;
using System.Collections.Generic;



internal abstract class TextElement : DomNode
{
	private string text;

	protected internal TextElement(string value, DomDocument document)
		: base(document)
	{ this.text = value; }

	public virtual string Text
	{
		get
		{
			if (this.text != null)
				return this.text;
			else
				return string.Empty;
		}
		set { this.text = value; }
	}

	public int Length
	{
		get
		{
			if (text != null)
				return text.Length;
			else
				return 0;
		}
	}

	public virtual string Substring(int startIndex, int length)
	{
		if (this.Length == 0)
			return string.Empty;
		// Empty text returns empty for any arguments, while otherwise bad ranges throw from
		// Substring.
		return this.text.Substring(startIndex, length);
	}

	public virtual void Append2(string value)
	{		this.text = new StringBuilder(this.text).Append(value).ToString();
	}

	public virtual void InsertData(int index, string value)
	{		this.text = new StringBuilder(this.text).Insert(index, value).ToString();
	}

	public virtual void DeleteData(int index, int count)
	{		this.text = new StringBuilder(this.text).Remove(index, count).ToString();
	}

	public virtual void ReplaceData(int index, int count, string value)
	{
		// Example: "hello" with index 1, count 3 and "i" becomes "ho" and then "hio".
		this.text = new StringBuilder(this.text).Remove(index, count).Insert(index, value).ToString();
	}
}
