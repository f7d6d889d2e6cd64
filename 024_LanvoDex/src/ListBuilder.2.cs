/*
 * Builds a list that keeps a prefix string and list type, accepts only ListItemNode children and
 * counts them, and replays itself to a visitor as a start call, each child's visit, then an end
 * call.
 */
using System.Collections;
using System;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using LanvoDex.General.Paper.Word.ToFlowDoucment;

internal partial class ListBuilder : ListItem
{
	/// <summary>
	/// listType is read from listOverride once here; SetListInfo later replaces listInfo but leaves
	/// listType unchanged.
	/// </summary>
	internal ListBuilder(string route_attribute, ListInfo listOverride)
	{
		prefix = route_attribute;
		listType = listOverride.asga();
		this.listInfo = listOverride;
		itemCount = 0;
	}

	internal void AppendList(ListAttributes fa, ListInfo listOverride)
	{
		ArrayList sets = null;
		if (listOverride.asga() == LanvoDex.General.Paper.Word.ToFlowDoucment.Format.ListType.NumberedList)
		{
			// For asfx() of 3 and asfy() values 1, -2, 3, this adds nodes for [1] starting at 1
			// and [1, -2] starting at 2, then fa gets start 3 and the given node follows; the
			// (int) casts need boxed ints, and Math.Abs throws OverflowException on int.MinValue.
			for (int omitValues = 0; omitValues < listOverride.asfx() - 1; omitValues++)
			{
				sets = new ArrayList(omitValues);
				for(int i=0; i <= omitValues; i++)
				{
					sets.Add(listOverride.asfy()[i]);
				}
				ListInfo lo = new ListInfo(listOverride.asfz(), sets);
				ListAttributes faTemp = new ListAttributes();
				faTemp.answ(FormatAttributeEnum.ListStartAt,Math.Abs((int)sets[(sets.Count-1)]));
				ListItemNode lf = new ListItemNode(faTemp,lo);
				this.Add(lf);
			}
			fa.answ(FormatAttributeEnum.ListStartAt,Math.Abs((int)listOverride.asfy()[(listOverride.asfy().Count-1)]));
		}

		ListItemNode lft = new ListItemNode(fa,listOverride);
		this.Add(lft);
	}

	internal override void Add(ListItem abstractMessageObject)
	{
		if (abstractMessageObject is ListItemNode)
		{
			base.Add(abstractMessageObject);
			itemCount++;
		}
		else
			throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b(null, 14));
	}

	internal override void Accept(IListVisitor visitor)
	{
		visitor.__n5feceb66ffc86f38d952786c(listType, prefix);
		// The cast relies on Add, which rejects every other child type.
		foreach(ListItemNode bpm in this)
		{
			bpm.__n5feceb66ffc86f38d952786c(visitor);
		}

		visitor.__n2c624232cdd221771294dfbb();
	}

	internal string Prefix()
	{
		return prefix;
	}

	internal LanvoDex.General.Paper.Word.ToFlowDoucment.Format.ListType ListType()
	{
		return listType;
	}

	internal ListInfo GetListInfo()
	{
		return listInfo;
	}

	internal void SetListInfo(ListInfo value)
	{
		listInfo = value;
	}
}
