/*
 * Matches an element only when it has a parent of node type Element. A chain is then walked,
 * starting from the node that __ne7f6c011776e8db7cd330b54 returns on that parent.
 */
using System;

using LanvoDex.General.Paper.Dom;

internal class ImportantRuleNode : CssSelectorList
{
    public ImportantRuleNode(CssToken vValue)
        : base(vValue)
    { }

    internal override bool Matches(MatchContext vValue)
    {
        ElementNode2 vElement = vValue.afqd();

        if (vElement.iga() == null)
        {
            return false;
        }

        if (vElement.iga().__n6c658ee83fb7e812482494f3() != NodeType.Element)
        {
            return false;
        }

        string vResult = vElement.qvz();
        ElementNode2 vDom = ((ElementNode2)vElement.iga()).__ne7f6c011776e8db7cd330b54();

        // The loop stops at the first node whose igi() equals the element's qvz() ignoring case,
        // and returns whether that node is the element itself. If __n7902699be42c8a8e46fbbb45
        // reaches null first, the result is true.
        while (true)
        {
            if (vDom.igi().Equals(vResult, StringComparison.OrdinalIgnoreCase))
            {
                return vDom.Equals(vElement);
            }

            vDom = vDom.__n7902699be42c8a8e46fbbb45();

            if (vDom == null)
            {
                return true;
            }
        }
    }
}
