using System;
using System.Collections.Generic;
using System.Text;
using WelriTec;

/// <summary>
/// Spacing Word 97 of data structures
/// </summary>
internal class LineSpacing2
{

	#region variables
	private short dyaLine;

	private bool fMultLinespace;
	#endregion

	#region Property
	/// <summary>
	/// Gets the line spacing value
	/// </summary>
	internal short Spacing()
	{ 
		return this.dyaLine; 
	}
	

	/// <summary>
	/// Gets the line spacing rule
	/// </summary>
	internal LineSpacingRule Rule()
	{
		if(this.fMultLinespace)
			return LineSpacingRule.Multiple;
        else if (dyaLine >= 0)
            return LineSpacingRule.AtLeast;
		else
			return LineSpacingRule.Exactly;
	}

	internal void SetRule(LineSpacingRule value)
	{
		switch(value)
		{
			case LineSpacingRule.Exactly:
				this.fMultLinespace = false;
				this.dyaLine = (short)-Math.Abs(this.dyaLine);
				break;
			case LineSpacingRule.AtLeast:
				this.fMultLinespace = false;
				this.dyaLine = Math.Abs(this.dyaLine);
				break;
			case LineSpacingRule.Multiple:
				this.fMultLinespace = true;
				this.dyaLine = Math.Abs(this.dyaLine);
				break;
		}
	}

	internal void SetSpacing(short value)
	{
		switch(Rule())
		{
			case LineSpacingRule.AtLeast: this.dyaLine = value; break;
			case LineSpacingRule.Exactly: this.dyaLine = (short)-value; break;
			default: throw new Exception("The line spacing cannot be set for this rule.");
		}
	}
	#endregion

	/// <summary>
	/// Initializes a new instance
	/// </summary>
	internal LineSpacing2()
	{
	}
	/// <summary>
	/// Use the byte array to initialize
	/// </summary>
	/// <param name="param"></param>
	internal LineSpacing2(byte[] param)
	{
		this.ParseBytes(param);
	}
	/// <summary>
	/// Parsing data byte stream and initialize internal property
	/// </summary>
	/// <param name="buffer"></param>
	internal void ParseBytes(byte[] buffer)
	{
		this.dyaLine = BitConverter.ToInt16(buffer, 0);
		this.fMultLinespace = !(BitConverter.ToInt16(buffer, 2) == 0);
	}
	/// <summary>
	/// Converts internal property value to a byte stream
	/// </summary>
	/// <returns></returns>
	internal byte[] ToBytes()
	{
		byte[] buffer = new byte[4];
		BitConverter.GetBytes(this.dyaLine).CopyTo(buffer, 0);
		buffer[2] = this.fMultLinespace ? (byte)1 : (byte)0;
		return buffer;
	}
}
