using System;
using System.Text;

/// <summary>
/// displayInfo obj. 字符显示信息通用类型.
/// </summary>
internal class CharDisplayInfo
{
    /// <summary>
    /// drawChar. display word.
    /// unicode valued character, the value can get from below code:
    /// System.Text.Encoding.Unicode.GetBytes("a")[0]
    /// </summary>
    private char drawChar;

    /// <summary>
    /// charType. char commonly use or not, reference to LiteCharactorEnum 枚举.
    /// </summary>
    private Int32 charType;
    /// <summary>
    /// bytes represent the uincode charactor value.
    /// can calculator from:<code>
    /// System.Text.Encoding.Unicode.GetBytes("a")
    /// </code>
    /// </summary>
    private byte[] bytes;

    public CharDisplayInfo()
    {

    }

    public CharDisplayInfo(char c, Int32 t, byte[] b)
    {
        drawChar = c;
        charType = t;
        bytes = b;
    }
    /// <summary>
    /// drawChar. display word. unicode valued character, the value can get from below code:
    /// System.Text.Encoding.Unicode.GetBytes("a")[0]
    /// </summary>
    public char DrawChar
    {
        set
        {
            drawChar = value;
        }
        get
        {
            return drawChar;
        }
    }

    /// <summary>
    /// charType. char commonly use or not, reference to LiteCharactorEnum 枚举.
    /// </summary>
    public Int32 CharType
    {
        set
        {
            charType = value;
        }
        get
        {
            return charType;
        }
    }

    /// <summary>
    /// bytes represent the uincode charactor value. can calculator from:<code>System.Text.Encoding.Unicode.GetBytes("a")</code>
    /// </summary>
    public byte[] Bytes
    {
        set
        {
            bytes = value;
        }
        get
        {
            return bytes;
        }
    }
}
