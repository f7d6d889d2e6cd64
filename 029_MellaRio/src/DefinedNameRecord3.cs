/*
 * Holds a named record whose payload is a two-byte index, a two-byte character count, a flag byte
 * and then the name text. SetName escapes the text and builds that payload. Name() and Index
 * return their cached values when set; otherwise they decode them from the payload and cache the
 * result. CopyFrom copies the base record along with these cached fields.
 */
using System;
using System.Text;

internal class DefinedNameRecord3 : PacketBase
{
	private string name;
	internal bool IsHidden;
	private int index = -1;

	#region Constructors
	internal DefinedNameRecord3()
	{
		base.Tag(1054);
	}
	#endregion

	#region Methods
	internal void SetName(string text, ushort newIndex)
	{
		this.name = this.EscapeFormat(text);
		this.index = newIndex;
		// The size is two bytes per UTF-16 character plus five header bytes, so a 3-character
		// escaped name gives size 11.
		base.Size((short)(this.name.Length * 2 + 5));
		this.data = new byte[base.Size()];
		Array.Copy(BitConverter.GetBytes(newIndex), this.data, 2);
		Array.Copy(BitConverter.GetBytes((ushort)this.name.Length), 0, this.data, 2, 2);
		// Flag 1 marks the text as two-byte characters, and Name() checks this flag when decoding.
		this.data[4] = 1;
		Array.Copy(Encoding.Unicode.GetBytes(this.name), 0, this.data, 5, (base.Size() - 5));
	}

	/// <summary>
	/// Puts a backslash before a slash at either end of the text. It also does so for any other
	/// slash that is not followed by P or p and not preceded by ?, D, M, Y, d, m, y or a backslash.
	/// Quoted runs and backslash-escaped pairs are copied unchanged.
	/// </summary>
	private string EscapeFormat(string format)
	{
		StringBuilder builder = new StringBuilder();
		int i = 0;
		while (i < format.Length)
		{
			char c = format[i];
			if (c == '"')
			{
				builder.Append(format[i]);
				i++;
				while (i < format.Length)
				{
					builder.Append(format[i]);
					if (format[i] == '"')
					{
						break;
					}
					i++;
				}
			}
			else if (c == '/')
			{
				if (i == 0 || i == format.Length - 1)
				{
					builder.Append('\\');
				}
				else if (i + 1 < format.Length)
				{
					char next = format[i + 1];
					if (next != 'P' && next != 'p')
					{
						char previous = format[i - 1];
						if (previous != '?' && previous != 'D' && previous != 'M' && previous != 'Y'
							&& previous != '\\' && previous != 'd' && previous != 'm' && previous != 'y')
						{
							builder.Append('\\');
						}
					}
				}
				builder.Append(format[i]);
			}
			else if (c == '\\')
			{
				builder.Append(format[i]);
				i++;
				builder.Append(format[i]);
			}
			else
			{
				builder.Append(format[i]);
			}
			i++;
		}
		return builder.ToString();
	}

	#endregion

	#region Properties
	internal string Name()
	{
		if (this.name != null && this.name != "")
		{
			return this.name.Replace("åü", "ā");
		}
		if (this.data == null || this.data.Length <= 0)
		{
			return "";
		}
		if (this.data[4] != 0)
		{
			this.name = Encoding.Unicode.GetString(this.data, 5, this.data.Length - 5);
			return this.name;
		}
		// Flag 0 means one byte per character, so each payload byte becomes the low byte of a
		// UTF-16 unit before decoding.
		byte[] chars = new byte[2 * this.data.Length - 10];
		for (int i = 0; i < this.data.Length - 5; i++)
		{
			chars[2 * i] = this.data[i + 5];
		}
		this.name = Encoding.Unicode.GetString(chars);
		return this.name;
	}

	internal int Index
	{
		get
		{
			// A negative cached index means none has been set, so the index is read from the first
			// two payload bytes.
			if (this.index >= 0)
			{
				return this.index;
			}
			if (this.data == null || this.data.Length <= 0)
			{
				return 0;
			}
			this.index = BitConverter.ToUInt16(this.data, 0);
			return this.index;
		}
		set
		{
			if (this.data == null || this.data.Length <= 0)
			{
				return;
			}
			Array.Copy(BitConverter.GetBytes((ushort)value), 0, this.data, 0, 2);
		}
	}
	#endregion

	#region Methods
	internal void CopyFrom(DefinedNameRecord3 source)
	{
		base.CopyFrom(source);
		this.name = source.name;
		this.index = source.index;
	}
	#endregion
}
