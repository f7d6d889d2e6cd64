/*
 * Widens the base match: when the base test fails, an OfficeMath object is still accepted if its
 * content kind is Run or BlockCell. The matcher reports its own kind as Span.
 */
using System;
using WelriTec;
using WelriTec.Documents;

internal class OfficeMathMatcher : NodeContent
{
    #region Methods

    internal override bool Matches(DocumentObject obj)
    {
        if (base.Matches(obj))
        {
            return true;
        }
        if (obj.DocumentObjectType != DocumentObjectType.OfficeMath)
        {
            return false;
        }
        NodeKind kind = ((ContainerNode)obj).GetContent().Kind;
        if (kind == NodeKind.Run)
        {
            return true;
        }
        return kind == NodeKind.BlockCell;
    }

    internal override NodeKind Kind
    {
        get
        {
            return NodeKind.Span;
        }
    }
    #endregion
}
