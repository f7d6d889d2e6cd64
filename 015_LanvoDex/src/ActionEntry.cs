/*
 * Holds one glyph line of the form name;hex and lazily turns the hex text into code points, four
 * hex digits per code. For example, the value 00410042 gives the codes 0x41 and 0x42.
 */
using System;
using System.Globalization;

internal class ActionEntry
{
	public ActionEntry(string line)
	{
		string[] parts = line.Split(';');
		if(parts.Length != 2)
		{
			throw new ArgumentException("Invalid glyph description line.");
		}
		this.SetName(parts[0]);
		// Spaces are stripped so that a value written as 0041 0042 still splits cleanly into
		// four-digit groups.
		this.SetValue(parts[1].Replace(" ", ""));
	}

	public ActionEntry(string name, string value)
	{
		this.SetName(name);
		this.SetValue(value);
	}

	#region [-----Private methods-----]

	private void SetName(string name)
	{
		m_Name = name;
	}

	private void SetValue(string value)
	{
		m_Value = value;
	}

	#endregion

	#region [-----Public methods-----]

	public bool IsLongValue()
	{
		// True when the value holds more than one four-digit code.
		return Value().Length > 4;
	}

	/// <summary>
	/// The array of Unicode Reserved Values
	/// </summary>
	public int[] Codes()
	{
		if(m_Code == null)
		{
			// Integer division drops any trailing digits that do not fill a group, so a value
			// shorter than four characters yields an empty array and Code() then throws
			// IndexOutOfRangeException.
			int count = Value().Length / 4;
			m_Code = new int[count];

			for(int i = 0; i < m_Code.Length; i++)
			{
				m_Code[i] = int.Parse(Value().Substring(i * 4, 4), NumberStyles.HexNumber);
			}
		}
		return m_Code;
	}

	/// <summary>
	/// The Adobe glyph name
	/// </summary>
	public string Name()
	{
		return m_Name;
	}

	public string Value()
	{
		return m_Value;
	}

	public int Code()
	{
		return Codes()[0];
	}
	
	#endregion

	#region [-----Overrides-----]

	public override String ToString()
	{
		return String.Concat(new object[]{Name(), ';', Value(), '(', (char)Code(), ')'});
	}

	#endregion
	
	#region [-----Private Instance Memebers-----]

	private String	m_Name;
	private String  m_Value;
	private int[]   m_Code;

	#endregion
}
