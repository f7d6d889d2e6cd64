/*
 * XML declaration node holding name, text and value strings, each set through its own setter.
 * Cloning asks the owning document for a new declaration with the same three strings and ignores
 * the deep flag. The constructor calls SetValue, so a value it rejects makes construction throw.
 */
using System;
using LanvoDex.General.Paper.Dom;

/// <summary>
/// 表示XML声明，主要承载XML的版本注释符，编码器的声明，独立性的声明
/// </summary>
internal partial class DeclarationNode : EventTarget
{

    #region Constructors

    /// <summary>
    /// 初始化节点的新实例。
    /// </summary>
    protected internal DeclarationNode(string name, string text, string value, DomDocument document)
        : base(document)
    {
        SetText(text);
        SetValue(value);
        SetName(name);
    }
    #endregion

    #region Properties

    public string Text
    {
        get
        {
            return _text;
        }
    }

    public void SetText(string value)
    {
        // Null text is stored as empty, so Text never returns null.
        _text = value ?? string.Empty;
    }

    public override EventTarget CloneNode(bool deep)
    {
        return OwnerDocument.CreateDeclaration(Name, Text, Value);
    }

    public override string DisplayName
    {
        get { return LocalName; }
    }

    public override string LocalName
    {
        get { return LanvoDex.Actions.PdfNamedAction.b("", 16); }
    }

    public override NodeType NodeKind
    {
        get { return NodeType.Declaration; }
    }

    public string Value
    {
        get
        {
            return _value;
        }
    }

    public void SetValue(string value)
    {
        // Null is stored as empty.
        if (value == null)
        {
            _value = string.Empty;
            return;
        }
        // Only an empty value or one matching the string from PdfNamedAction.b is accepted;
        // anything else throws ArgumentException.
        if (value.Length != 0
            && value != LanvoDex.Actions.PdfNamedAction.b("", 12)
            && value != LanvoDex.Actions.PdfNamedAction.b("", 12))
        {
            throw new ArgumentException();
        }
        _value = value;
    }

    public string Name
    {
        get
        {
            return _name;
        }
    }

    internal void SetName(string value)
    {
        // Stored as given, with null not replaced.
        _name = value;
    }

    #endregion
	
}
