/// <summary>
/// Holds ScaledGroup children and writes them as one block. Add rejects other types. It copies this
/// container's horizontal alignment and left margin into each child when that child is added, so
/// attributes set later do not reach children added earlier.
/// </summary>
internal class CompositeElement : FormatContainer
{
	internal override void Add(FormatContainer element)
	{
		if (!(element is ScaledGroup))
		{
			throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("여榕禨孪咬났鰜勀逦겞", 17));
		}
		if (GetAttributes().HasAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.HorizontalAlignment))
		{
			element.GetAttributes().SetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.HorizontalAlignment, GetAttributes().GetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.HorizontalAlignment));
		}
		if (GetAttributes().HasAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.LeftMargin))
		{
			float num = (float)GetAttributes().GetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.LeftMargin);
			// A margin of exactly zero adds nothing; any other value becomes a GroupNode2 inside
			// the child.
			if (num != 0f)
			{
				GroupNode2 margin = new GroupNode2(num, false);
				element.Add(margin);
			}
		}
		base.Add(element);
	}

	internal override void Write(IDocumentWriter writer)
	{
		writer.BeginBlock(GetAttributes());
		foreach (FormatContainer child in this)
		{
			child.Write(writer);
		}
		writer.EndBlock();
	}
}
