using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Permissions;
using System.Text;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Reporting;

/// <summary>
///     Represents line spacing: a height together with the rule by which it is applied.
/// </summary>
internal class LineSpacingInfo
{
    private short height; // signed, negative means exactly
    private bool isMultiple; // is multiple

    /// <summary>
    ///     Gets the line height
    /// </summary>
    [SpecialName]
    internal short get_Height() { return height; }
    
    /// <summary>
    ///     Sets the line height according to the current line spacing rule
    /// </summary>
    [SpecialName]
    internal void set_Height(short value) {
        LineSpacingRule rule = get_LineRule();
        switch (rule)
        {
            case LineSpacingRule.AtLeast:
                height = value;
                break;
            case LineSpacingRule.Exactly:
                height = (short)-value;
                break;
            default:
                throw new Exception(Enum.GetName(typeof (LineSpacingRule), rule));
        }
    }

    /// <summary>
    ///     Gets the line spacing rule
    /// </summary>
    [SpecialName]
    internal LineSpacingRule get_LineRule()
    {
        if (isMultiple)
            return LineSpacingRule.Multiple;
        if (height >= 0)
            return LineSpacingRule.AtLeast;
        return LineSpacingRule.Exactly;
    }
    
    /// <summary>
    ///     Sets the line spacing rule
    /// </summary>
    [SpecialName]
    internal void set_LineRule(LineSpacingRule value) {
        switch (value)
        {
            case LineSpacingRule.Exactly:
                isMultiple = false;
                height = (short)-Math.Abs(height);
                break;
            case LineSpacingRule.AtLeast:
                // make sure this value can be read as LineSpacingRule.AtLeast
                isMultiple = false;
                height = Math.Abs(height);
                break;
            case LineSpacingRule.Multiple:
                // make sure this value can be read as LineSpacingRule.Multiple
                isMultiple = true;
                height = Math.Abs(height);
                break;
        }
    }

    internal LineSpacingInfo()
    {
    }

    /// <summary>
    ///     Initializes a new instance of the <see cref="LineSpacingInfo" /> class
    ///     from its binary data.
    /// </summary>
    /// <param name="data">Binary data of the line spacing</param>
    internal LineSpacingInfo(Byte[] data)
    {
        LoadFromBytes(data);
    }

    internal void LoadFromBytes(Byte[] data)
    {
        height = BitConverter.ToInt16(data, 0);
        isMultiple = BitConverter.ToInt16(data, 2) !=
              0;
    }

    internal Byte[] ToBytes()
    {
        Byte[] blw = new Byte[4];
        BitConverter.GetBytes(height).CopyTo(blw, 0);
        blw[2] = (Byte) (isMultiple ?1:0);

        return blw;
    }
}
