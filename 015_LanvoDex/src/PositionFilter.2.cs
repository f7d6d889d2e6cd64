using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;


#region Structs

internal class PositionFilter : FilterBase2, spr᪲<ElementNode>
{
	#region Fields

	#endregion Fields

	#region Constructors

	public PositionFilter(params PositionType[] args)
	{
		rlx = new System.Collections.Generic.List<PositionType>(args);
	}

	#endregion Constructors

	#region Methods

	/// <summary>
	/// Determines whether [is satisfied by] [the specified element].
	/// </summary>
	/// <param name="element">The element.</param>
	/// <returns>
	///   <c>true</c> if [is satisfied by] [the specified element]; otherwise, <c>false</c>.
	/// </returns>
	public override bool MatchesPosition(ElementNode element)
	{
		var e = element.ᜎ() as PseudoElementStyle;
		return rlx.Contains(e.ᜋ());
	}

	#endregion Methods
}

#endregion Nested Types
