using System;
using System.Collections;
using LanvoDex.Actions;
using System.Collections.Generic;

/// <summary>
/// 表示内置字体中字符同适应于编号的集合。
/// </summary>
internal class ActionBase
{
    protected const int NotdefCode = 0;

    public const string NotdefName = ".notdef";

    /// <summary>
    /// 存储适应于编码的字符的集合。Key表示字符编码，Value表示字符的名字
    /// </summary>
    protected Hashtable CodeToName;

    /// <summary>
    /// 存储标准字符的集合。Key表示字符的名字，Value表示字符编码
    /// </summary>
    protected Hashtable NameToCode;

    public ActionBase()
        : this(false)
    {
    }

    public ActionBase(bool deltabol)
    {
        CodeToName = new Hashtable();
        NameToCode = new Hashtable();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ActionBase"/> class.
    /// </summary>
    /// <param name="source">要复制的集合.</param>
    public ActionBase(ActionBase source)
    {
        CopyFrom(source);
    }

    /// <summary>
    /// 将八进制表示的编码字符串转换为整数.
    /// </summary>
    /// <param name="code">八进制编码.</param>
    public static int ParseOctal(string code)
    {
        return Convert.ToInt32(code, 8);
    }

    /// <summary>
    ///  Use to copy from specified collection.
    /// </summary>
    /// <param name="source">The source collection.</param>
    public void CopyFrom(ActionBase source)
    {
        CodeToName = (Hashtable)source.CodeToName.Clone();
        NameToCode = (Hashtable)source.NameToCode.Clone();
    }

    /// <summary>
    /// 确定集合是否包含的指定字符
    /// </summary>
    /// <param name="sender">指定字符的名字</param>
    /// <returns>如果集合包含指定的字符，返回true，否则返回false.</returns>
    public bool ContainsName(string sender)
    {
        return NameToCode.ContainsKey(sender);
    }

    /// <summary>
    /// 确定集合是否包含指定编码
    /// </summary>
    /// <param name="sender">指定的编码</param>
    /// <returns>如果集合包含指定的编码，返回true，否则返回false.</returns>
    public bool ContainsCode(int sender)
    {
        return CodeToName.ContainsKey(sender);
    }

    /// <summary>
    /// 返回集合中所有字符的名字组成的数组
    /// </summary>
    public virtual string[] GetNames()
    {
        ArrayList ca_names = new ArrayList();
        foreach (string name in NameToCode.Keys)
            ca_names.Add(name);
        return (string[])ca_names.ToArray(typeof(string));
    }

    /// <summary>
    /// 返回指定编码的字符的名字
    /// </summary>
    /// <param name="sender">指定的编码</param>
    /// <returns>如果集合中存在指定的编码的字符，则返回符合为指定编码的字符的名字，否则返回默认的字符串</returns>
    public virtual string GetName(int sender)
    {
        object result;
        if (CodeToName.ContainsKey(sender))
            result = CodeToName[sender];
        else
            result = null;
        if (result == null)
            return PdfNamedAction.DecodeString("", 18);
        else return (string)result;
    }

    /// <summary>
    /// 返回指定名字的字符的编码
    /// </summary>
    /// <param name="sender">指定的名字</param>
    /// <returns>如果集合中存在指定名字的字符，则返回符合为指定名字的字符的编码，否则返回0</returns>
    public virtual int GetCode(string sender)
    {
        object result = NameToCode[sender];
        if (result == null)
            return 0;
        else return (int)result;
    }

    /// <summary>
    /// 添加指定名字和编码到集合中
    /// </summary>
    /// <param name="code">八进制表示的编码</param>
    /// <param name="name">指定的名字</param>
    public void AddOctalEntry(string code, string name)
    {
        if (PdfNamedAction.DecodeString("", 7) != code)
        {
            int codeIndex = (int)Convert.ToInt32(code, 8);
            AddEntry(codeIndex, name);
        }
    }

    /// <summary>
    /// 添加指定名字和编码到集合中
    /// </summary>
    /// <param name="code">指定的编码</param>
    /// <param name="name">指定的名字</param>
    public void AddEntry(int code, string name)
    {
        CodeToName[code] = name;
        NameToCode[name] = code;
    }

    /// <summary>
    /// 添加指定的名字和编码到已有的编码集合中
    /// </summary>
    /// <param name="code">八进制表示的编码</param>
    /// <param name="name">指定的名字</param>
    public void ReplaceOctalEntry(string code, string name)
    {
        if (PdfNamedAction.DecodeString("", 19) != code)
        {
            int deltaInt = Convert.ToInt32(code, 8);
            this.ReplaceEntry(deltaInt, name);
        }
    }

    /// <summary>
    /// 添加指定的名字和编码到已有的编码集合中
    /// </summary>
    /// <param name="code">指定的编码</param>
    /// <param name="name">指定的名字</param>
    public void ReplaceEntry(int code, string name)
    {
        if (CodeToName.ContainsKey(code))
        {
            CodeToName.Remove(code);
        }
        CodeToName[code] = name;
        NameToCode[name] = code;
    }

    /// <summary>
    /// 返回指定字符经过编码后所对应的编码后的字符
    /// </summary>
    /// <param name="sender">指定字符的字符串</param>
    /// <returns>经编码后的指定字符的字符串</returns>
    public virtual string MapText(string sender)
    {
        string result = String.Empty;
        for (int i = 0; i < sender.Length; i++)
        {
            char ch = sender[i];
            int newChar = MapChar(ch);
            result += (char)newChar;
        }
        return result;
    }

    public virtual string MapTextVariant(string sender, bool flag)
    {
        string result = String.Empty;
        for (int i = 0; i < sender.Length; i++)
        {
            char ch = sender[i];
            int newChar = this.MapCharVariant(ch);
            result += (char)newChar;
        }
        return result;
    }

    /// <summary>
    ///  Returns the char based on code of this collection.
    /// </summary>
    /// <param name="c">Character to encode.</param>
    public virtual char MapChar(char c)
    {
        return (char)CharCodeConverter.ᜀ(c, this);
    }

    /// <summary>
    ///  对指定编码的字符，返回该字符在当前字符集合中的适应编码
    /// </summary>
    /// <param name="c">指定的字符编码.</param>
    public virtual char MapCharVariant(char c)
    {
        return (char)CharCodeConverter.ᜀ((int)c, this);
    }
}
