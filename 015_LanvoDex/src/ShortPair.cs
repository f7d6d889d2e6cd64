/*
 * Holds two unrelated types. ShortPair is a value pair of 16-bit integers, read and written
 * through the font reader and writer in First-then-Second order. FirstOfTypeSelector is a rule
 * that matches an element only when its parent is an element and no earlier element sibling shares
 * its name.
 */
using System;
using System.Linq;
using LanvoDex;
using LanvoDex.Graphics;
using System.Windows.Resources;
using System.Windows;
using System.Drawing.Printing;

internal struct ShortPair
{
    internal short First;
    internal short Second;
    internal ShortPair(short first, short second)
    {
        this.First = first;
        this.Second = second;
    }
    internal ShortPair(BinaryFontReader reader)
    {
        this.First = reader.ReadInt16();
        this.Second = reader.ReadInt16();
    }
    internal void WriteTo(BinaryFontWriter writer)
    {
        writer.WriteInt16(this.First);
        writer.WriteInt16(this.Second);
    }
}
internal class FirstOfTypeSelector : RuleBase2
{
    public FirstOfTypeSelector(TokenReader reader)
        : base(reader)
    {
    }
    /// <summary>
    /// Walks back over every previous element sibling, comparing each node name with this element's
    /// local name while ignoring case. In a div holding p, span, p, the first p matches and the
    /// second does not.
    /// </summary>
    internal override bool Matches(MatchContext context)
    {
        ElementNode element = context.GetElement();

        if (element.GetParentNode() == null)
        {
            return false;
        }
        if (element.GetParentNode().GetNodeType() != LanvoDex.General.Paper.Dom.NodeType.Element)
        {
            return false;
        }
        if (element.GetPreviousElementSibling() == null)
        {
            return true;
        }
        string name = element.GetLocalName();
        ElementNode node = element.GetPreviousElementSibling();
        while (node != null)
        {
            if (node.GetNodeName().Equals(name, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            node = node.GetPreviousElementSibling();
        }
        return true;
    }
}
