/*
 * Represents one node of a parsed address, either a leaf holding text or a group holding child
 * nodes. ToString turns the node back into text by wrapping its content in the delimiters its kind
 * calls for.
 */
using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
///     格式化的地址节点。
/// </summary>
internal sealed class FormattedNode
{
	private LevelCode2 _kind;
	private string _text;
	private List<FormattedNode> _children;

	public FormattedNode(LevelCode2 kind, string text)
	{
		_kind = kind;
		_text = text;
	}

	public FormattedNode(LevelCode2 kind, List<FormattedNode> children)
	{
		_kind = kind;
		_children = children;
	}

	public LevelCode2 Kind
	{
		get { return _kind; }
		set { _kind = value; }
	}

	public string Text
	{
		get { return _text; }
		set { _text = value; }
	}

	public List<FormattedNode> Children
	{
		get { return _children; }
		set { _children = value; }
	}

	/// <summary>
	///     以<see cref="String" />做为表示形式返回地址。
	/// </summary>
	/// <returns>表示格式化后的地址的<see cref="String" />。</returns>
	public override string ToString()
	{
		// Text wins over Children. Otherwise the children are rendered recursively and joined with
		// no separator. For example, an AngleAddress node whose children are plain nodes "a", "@"
		// and "b" gives "<a@b>", and a Comment with neither text nor children gives "()".
		string format;
		switch (Kind)
		{
			case LevelCode2.QuotedString:
				format = "\"{0}\"";
				break;
			case LevelCode2.Comment:
				format = "({0})";
				break;
			case LevelCode2.AngleAddress:
				format = "<{0}>";
				break;
			case LevelCode2.DomainLiteral:
				format = "[{0}]";
				break;
			default:
				format = "{0}";
				break;
		}
		if (!string.IsNullOrEmpty(Text))
			return string.Format(format, Text);
		if (Children == null || Children.Count == 0)
			return string.Format(format, string.Empty);
		StringBuilder builder = new StringBuilder();
		foreach (FormattedNode item in Children)
		{
			builder.Append(item.ToString());
		}
		return string.Format(format, builder.ToString());
	}
}
