/*
 * Indexed, countable view over a DOM node's direct children that walks the parent's
 * FirstChild/NextSibling chain on every call instead of storing a list, so it reflects whatever
 * children exist at that moment.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.Tokens;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

[System.Reflection.DefaultMember("Item")]
internal partial class ElementCollection3 : NodeListBase
{
	
	public ElementCollection3(DomNode A_0)
	{
		parentNode = A_0;
	}
	
	/// <summary>
	/// Walks the sibling chain, counting the index down to zero, so index 2 returns the third
	/// child; a negative or past-the-end index gives null, and each lookup costs time in proportion
	/// to the index.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public override DomNode Item(int A_0)
	{
		if(A_0 < 0)
		{
			return null;
		}
		DomNode curElem = parentNode.FirstChild();
		while(curElem != null)
		{
			if(A_0 == 0)
			{
				return curElem;
			}
			curElem = curElem.NextSibling();
			A_0--;
		}
		return null;
	}
	
	/// <summary>
	/// Recounts the children on every call by following the sibling chain to its end.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public override System.Int32 Count()
	{
		Int32 retVal = 0;
		DomNode cur = parentNode.FirstChild();
		while(cur != null)
		{
			retVal++;
			cur = cur.NextSibling();
		}
		return retVal;
	}
	
	public override System.Collections.Generic.IEnumerator<DomNode> GetEnumerator()
	{
		return new DomNodeEnumerator(parentNode);
	}
}
