/*
 * Selects position nodes whose underlying PositionNode has one of the position types given at
 * construction.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;

internal class TypeListSelector : PositionFilterBase, ISelector<IPositionNode>
{
    private List<PositionType> m_typeList;

    public TypeListSelector(params PositionType[] positionType)
    {
        // The List constructor copies the params array, so later changes to the caller's array do
        // not affect the selector.
        m_typeList = new List<PositionType>(positionType);
    }

    public override bool Accept(IPositionNode element)
    {
        var pElement = element.Node as PositionNode;
        return m_typeList.Contains(pElement.Position);
    }
}
