/*
 * Holds one indexed name/value pair that can be copied with Clone. The pair can also be rendered
 * as a formatted string.
 */
using System;

internal class IniEntry: ICloneable
{
	
	private int index;
	
	private string name = string.Empty;
	
	private string value = string.Empty;
	
	public IniEntry(int index, string name, string value)
	{
		this.index = index;
		this.name = name;
		this.value = value;
	}
	
	/// <summary>
	/// Creates a new entry from the three current values, so later setter calls on either copy
	/// leave the other one unchanged.
	/// </summary>
	public object Clone()
	{
		return new IniEntry(Index, Name, Value);
	}

	public int Index
	{
		get
		{
			return index;
		}
		set
		{
			if (index != value)
			{
				index = value;
			}
		}
	}

	public string Name
	{
		get
		{
			return name;
		}
		set
		{
			if (name != value)
			{
				name = value;
			}
		}
	}

	public string Value
	{
		get
		{
			return this.value;
		}
		set
		{
			if (this.value != value)
			{
				this.value = value;
			}
		}
	}

	public string ToDisplayString()
	{
		return string.Format("", index, name, value);
	}

	public int DisplayLength
	{
		get
		{
			// The string is rebuilt on each read, so the length always reflects the current index,
			// name and value.
			return ToDisplayString().Length;
		}
	}
}
