/*
 * Stores paragraph line spacing as a signed height plus a multiple flag. A negative height means
 * Exactly and a non-negative one means AtLeast, and a set flag makes the rule Multiple whatever
 * the sign. Parse and ToBytes convert these two values to and from a four-byte form.
 */
using System;
using System.Collections.Generic;
using System.Text;
using WelriTec;

/// <summary>
/// Paragraph line spacing
/// </summary>
internal class LineSpacingDescriptor
{
    short lineHeight;
    bool isMultiple;

    #region Properties
    /// <summary>
    /// Gets or sets line spacing.
    /// </summary>
    internal short LineHeight
    {
        // Returns the stored signed value, so an Exactly height of 240 reads back as -240.
        get
        {
            return lineHeight;
        }
        set
        {
            // The sign comes from the current rule: under Exactly, setting 240 stores -240. Under
            // Multiple the setter throws, so Rule must be changed first.
            switch (Rule)
            {

                case LineSpacingRule.AtLeast:
                    lineHeight = value;
                    break;
                case LineSpacingRule.Exactly:
                    lineHeight = (short)(-value);
                    break;

                default:
                    throw new Exception("Line spacing is set.");
            }
        }
    }

    /// <summary>
    /// Gets or sets the line spacing rule.
    /// </summary>
    internal LineSpacingRule Rule
    {
        get
        {
            if (isMultiple)
                return LineSpacingRule.Multiple;

            // A height of zero has no negative form, so it always reads back as AtLeast.
            if (lineHeight >= 0)
                return LineSpacingRule.AtLeast;
            else
                return LineSpacingRule.Exactly;
        }
        set
        {
            switch (value)
            {
                case LineSpacingRule.Exactly:
                    isMultiple = false;
                    // Math.Abs throws OverflowException when the height is short.MinValue.
                    lineHeight = (short)-Math.Abs(lineHeight);
                    break;
                case LineSpacingRule.AtLeast:
                    isMultiple = false;
                    lineHeight = (short)Math.Abs(lineHeight);
                    break;
                case LineSpacingRule.Multiple:
                    isMultiple = true;
                    lineHeight = (short)Math.Abs(lineHeight);
                    break;
            }
        }
    }

    #endregion
    #region Constructors

    internal LineSpacingDescriptor()
    {
    }

    internal LineSpacingDescriptor(byte[] data)
    {
        Parse(data);
    }

    #endregion
    #region get and set value

    internal void Parse(byte[] data)
    {
        // data needs at least four bytes, and both shorts are read in the machine's byte order.
        lineHeight = BitConverter.ToInt16(data, 0);
        isMultiple = BitConverter.ToInt16(data, 2) != 0;
    }

    internal byte[] ToBytes()
    {
        byte[] buffer = new byte[4];
        BitConverter.GetBytes(lineHeight).CopyTo(buffer, 0);
        // Only byte 2 carries the flag and byte 3 stays zero. Parse treats any nonzero pair as
        // Multiple, so a round trip keeps the flag.
        buffer[2] = (byte)(isMultiple ? 1 : 0);
        return buffer;
    }

    #endregion
}
