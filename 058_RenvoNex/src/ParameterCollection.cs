/*
 * A string dictionary of header parameters that can be locked read-only and records whether it has
 * changed. The indexer setter, Add, Clear and Remove throw InvalidOperationException when
 * read-only, and otherwise set IsModified after the base call. Parse reads each ";name=value" pair
 * using AddressParser helpers and stores it through the indexer, so a successful parse marks the
 * collection modified.
 */
using System;
using System.Collections.Specialized;

internal class ParameterCollection : StringDictionary
{
	private bool isModified;
	private bool isReadOnly;
	internal ParameterCollection()
	{
	}

	internal ParameterCollection(bool readOnly)
	{
		this.isReadOnly = readOnly;
	}

	public override string this[string key]
	{
		get
		{
			return base[key];
		}
		set
		{
			if (this.isReadOnly)
			{
				throw new InvalidOperationException("Readonly collection.");
			}
			base[key] = value;
			this.isModified = true;
		}
	}

	internal bool IsModified
	{
		get
		{
			return this.isModified;
		}
		set
		{
			this.isModified = value;
		}
	}

	public override void Add(string key, string value)
	{
		if (this.isReadOnly)
		{
			throw new InvalidOperationException("Readonly collection.");
		}
		base.Add(key, value);
		this.isModified = true;
	}

	public override void Clear()
	{
		if (this.isReadOnly)
		{
			throw new InvalidOperationException("Readonly collection.");
		}
		base.Clear();
		this.isModified = true;
	}

	public override void Remove(string key)
	{
		if (!this.isReadOnly)
		{
			base.Remove(key);
			this.isModified = true;
			return;
		}
		throw new InvalidOperationException("Readonly collection.");
	}

	internal void Parse(string value, int index)
	{
		// Each pass consumes one parameter, and the loop ends when SkipWhiteSpace returns false.
		while (AddressParser.SkipWhiteSpace(value, ref index, false))
		{
			index = value.IndexOf(';', index);
			if (index >= 0)
			{
				// Collapses semicolons separated only by spaces, so in "a; ;b=1" index moves from
				// 1 to 3 and the empty parameter is skipped.
				for (int position = index; position < value.Length; position++)
				{
					if (value[position] == ';')
					{
						index = position;
					}
					else if (value[position] != ' ')
					{
						break;
					}
				}
			}
			if (index < 0)
			{
				return;
			}
			index++;
			if (index >= value.Length)
			{
				return;
			}
			string name = AddressParser.ReadToken(value, ref index, null);
			if (string.IsNullOrEmpty(name))
			{
				throw new FormatException("Invalid character in header value.");
			}
			int nextSemicolon = value.IndexOf(';', index);
			index = value.IndexOf('=', index);
			// A name whose next ';' comes before any '=' has no value, and parsing stops there
			// without reading later parameters.
			if (index < 0 || (nextSemicolon >= 0 && nextSemicolon < index))
			{
				return;
			}
			index++;
			if (index >= value.Length)
			{
				return;
			}
			if (!AddressParser.SkipWhiteSpace(value, ref index, false))
			{
				throw new FormatException("Invalid character in header value.");
			}
			string parameterValue;
			// A quoted value runs to the next double quote and is then trimmed. A missing closing
			// quote throws.
			if (value[index] == '"')
			{
				int start = index + 1;
				index = value.IndexOf('"', start);
				if (index < 0)
				{
					throw new FormatException("Invalid character in header value.");
				}
				parameterValue = value.Substring(start, index - start).Trim(new char[] { ' ', '\t', '\r', '\n' });
				index++;
			}
			else
			{
				// An unquoted value runs to the next ';' or to the end of the string.
				int start = index;
				index = value.IndexOf(';', start);
				if (index < 0)
				{
					index = value.Length;
				}
				parameterValue = value.Substring(start, index - start).Trim(new char[] { ' ', '\t', '\r', '\n' });
			}
			// A repeated name overwrites the earlier value.
			this[name] = parameterValue;
		}
	}
}
