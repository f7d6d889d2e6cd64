using System;
using System.Collections.Generic;
using System.Globalization;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;

/// <summary>
/// The Attr token represents an optimized jump or a space character.
/// The Attr token is never used by itself; it always affects the following token or token subexpression.
/// The token is composed of an attribute byte and unsigned word parameter. 
/// The attribute byte indicates the optimization type and indicates where the token applies. 
/// The unsigned word parameter depends on the optimization type.
/// </summary>
[FormulaTokenAttribute(FormulaToken.tAttr)]
[CLSCompliant(false)]
internal partial class AttrToken : FunctionVarToken
{
    #region .ctor
    public AttrToken()
    {
        flags = 0x0;
        m_wAttr = 0x0;
        SetParamCount(0x1);
        TokenCode = FormulaToken.tAttr;
    }
    public AttrToken(DataProvider dp, int offset, ExcelVersion version)
        : base(dp, offset, version) { }

    public AttrToken(byte attr, UInt16 wAttr)
    {
        TokenCode = FormulaToken.tAttr;
        flags = attr;
        m_wAttr = wAttr;
        byte b = (flags == 1) ? (byte)0 : (byte)1;
        SetParamCount(b);
    }
    public AttrToken(int attr, int wAttr)
        : this((byte)attr, (ushort)wAttr) { }
    
    #endregion
    #region Properties

    /// <summary>
    /// Gets the attribute byte
    /// </summary>
    public byte Flags
    {
        get { return flags; }
    }
    /// <summary>
    /// Gets or sets the unsigned word parameter
    /// </summary>
    public ushort Value
    {
        get { return m_wAttr; }
        set
        {
            m_wAttr = value;
        }
    }
    /// <summary>
    /// Gets or sets the low byte of the unsigned word parameter.
    /// </summary>
    public int LowByte
    {
        get { return m_wAttr & 0xff; }
        internal set
        {
            m_wAttr = (ushort)((m_wAttr & 0xff00) | (value & 0xff));
        }
    }
    /// <summary>
    /// Gets or sets the number of spaces;
    /// meaningful only if the space flag is on.
    /// </summary>
    public int HighByte
    {
        get
        {
            if (!IsSpace)
                return -1;
            return m_wAttr >> 8;
        }
        set
        {
            if (!IsSpace) throw new NotSupportedException();
            if (value < 1 || value > 0xff) throw new ArgumentOutOfRangeException("value", "valid values between 0 and 256 inclusive");
            m_wAttr = (ushort)((m_wAttr & 0xff) + (value << 8));
        }
    }
    /// <summary>
    /// Gets or sets whether the spaces follow the expression;
    /// supported only if the space flag is on.
    /// </summary>
    public bool IsSpaceAfter
    {
        get
        {
            if (IsSpace)
                return (m_wAttr & 0x4) != 0;
            return false;
        }
        set
        {
            if (!IsSpace) throw new NotSupportedException();
            m_wAttr = (ushort)(value ? m_wAttr | 0x4 : m_wAttr & ~0x4);
        }
    }
    /// <summary>
    /// Gets whether the semi flag is set.
    /// </summary>
    public bool IsSemi
    {
        get
        {
            return (flags & 0x1) == 0x1;
        }
        set
        {
            if (value)
                flags |= 0x1;
            else
                flags &= 0xFE;
        }
    }
    /// <summary>
    /// Gets wether flag tAttrIf is set.
    /// </summary>
    public bool IsIf
    {
        get
        {
            return (flags & 0x2) == 0x2;
        }
        set
        {
            if (value)
                flags |= 0x2;
            else
                flags &= 0xFD;
        }
    }
    /// <summary>
    /// Gets whether flag tAttrChoose is set.
    /// </summary>
    public bool IsChoose
    {
        get
        {
            return (flags & 0x4) == 0x4;
        }
        set
        {
            if (value)
                flags |= 0x4;
            else
                flags &= 0xFB;
        }
    }
    /// <summary>
    /// Gets wether flag tAttrGoto is set.
    /// </summary>
    public bool IsGoto
    {
        get
        {
            return (flags & 0x8) == 0x8;
        }
        set
        {
            if (value)
                flags |= 0x8;
            else
                flags &= 0xF7;
        }
    }

    ///<summary>
    ///Gets whether flag tAttrSum is set.
    ///</summary>
    public bool IsSum
    {
        get
        {
            return (flags & 0x10) == 0x10;
        }
        set
        {
            if (value)
                flags |= 0x10;
            else
                flags &= 0xEF;
        }
    }
    ///<summary>
    ///Gets whether the baxcel flag is set.
    ///</summary>
    public bool IsBaxcel
    {
        get
        {
            return (flags & 0x20) == 0x20;
        }
        set
        {
            if (value)
                flags |= 0x20;
            else
                flags &= 0xDF;
        }
    }
    ///<summary>
    ///Gets whether the space flag is set.
    ///</summary>
    public bool IsSpace
    {
        get
        {
            return (flags & 0x40) == 0x40;
        }
        set
        {
            if (value)
                flags |= 0x40;
            else
                flags &= 0xBF;
        }
    }
    #endregion
    #region Overrides

    public override int GetSize(ExcelVersion version)
    {
        if (IsChoose == true)
        {
            return 4 + jumpOffsets.Length * 2;
        }
        else
        {
            return 4;
        }
    }

    #endregion
    #region Public

    public override void Calculate(FormulaUtil util, Stack<object> tokenStack, bool isArray)
    {
        string strSpaceValue = null;
        object item;
        string strItem;

        // get spaces number
        if (IsSpace == true)
        {
            strSpaceValue = new string(' ', HighByte);
            if (IsSpaceAfter == false)
            {
                tokenStack.Push(this);
                return;
            }

            item = tokenStack.Pop();
            strItem = item.ToString();

            if (strItem.EndsWith(")") && strItem[0] == ' ')
            {
                strItem = tokenStack.Pop().ToString();
            }
            else
            {
                item = null;
            }

            tokenStack.Push(strItem + strSpaceValue);
            if (item != null)
            {
                tokenStack.Push(item);
            }
            return;
        }

        if (flags != 0)
        {
            base.Calculate(util, tokenStack, isArray);
        }
    }

    public override string ToString(FormulaUtil util, int row, int column,
        bool isRVAToken, NumberFormatInfo numFormat, bool isArray)
    {
        if (IsSum == true)
        {
            return string.Empty;
        }
        if (IsIf == true)
        {
            return string.Empty;   // Special token 
        }
        if (IsGoto == true)
        {
            return string.Empty;
        }
        if (IsChoose == true)
        {
            return string.Empty;
        }
        if (IsSpace == true)
        {
            return new string(' ', HighByte);
        }
        return string.Empty;
    }


    public override byte[] ToByteArray(ExcelVersion version)
    {
        byte[] retValue = new byte[GetSize(version)];
        int offset = 0;
        retValue[offset++] = 0x19;
        retValue[offset++] = flags;
        Buffer.BlockCopy(BitConverter.GetBytes(m_wAttr), 0, retValue, offset, sizeof(ushort));
        offset += sizeof(ushort);
        if (IsChoose == true)
        {
            //optimized switch jump table
            Buffer.BlockCopy(jumpOffsets, 0, retValue, offset, GetSize(version) - offset);
        }
        return retValue;
    }

    public override void InfillPTG(DataProvider dp, ref int offset, ExcelVersion version)
    {
        int startOffset = offset;
        TokenCode = FormulaToken.tAttr;
        flags = dp.ReadByte(offset++);
        m_wAttr = dp.ReadUInt16(offset);
        offset += 2;
        if (this.IsChoose == true)
        {
            int row2 = m_wAttr + 1;
            jumpOffsets = new ushort[row2];
            for (int row = 0; row < row2; row++)
            {
                jumpOffsets[row] = dp.ReadUInt16(offset);
                offset += 2;
            }
        }
        else
        {
            byte b = (flags == 1) ? (byte)0 : (byte)1;
            SetParamCount(b);
        }
        offset = startOffset + GetSize(version) - 1;
    }

    #endregion
}
