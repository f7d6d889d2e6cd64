/// <summary>
/// Assigns list levels to numbered lists kept in a shared collection, and creates a list when none
/// fits. Build takes the first list that the level continues. It reuses that list when the level is
/// deeper than the list's paragraphs, or when the paragraph at that depth matches the level's
/// attributes. That level then becomes the list's source. New lists are named from a per-builder
/// counter.
/// </summary>
internal class ListBuilder
{
	private int nameCounter;

	private readonly TypedNodeList lists;

	internal ListBuilder(TypedNodeList lists)
	{
		this.lists = lists;
	}

	internal NumberedList2 Build(ListLevel level, out int depth)
	{
		NumberedList2 result = null;
		depth = level.Depth();
		bool addParagraph = false;
		AttributeCollection attributes = CreateAttributes(level);
		bool found = false;
		foreach (NumberedList2 list in lists)
		{
			if (!level.IsContinuationOf(list.Source()))
			{
				continue;
			}
			// The level is deeper than any paragraph the list holds, so it counts as a match
			// regardless; a new paragraph is appended afterwards only if CanJoin allows.
			if (level.Depth() >= list.ChildCount())
			{
				addParagraph = level.CanJoin(list.Source());
				found = true;
			}
			else
			{
				ParagraphFormat paragraph = (ParagraphFormat)list.GetChild(level.Depth());
				if (paragraph.Matches(attributes, list.ListKind() == LanvoDex.General.Paper.Word.ToFlowDoucment.Format.ListType.BulletList))
				{
					found = true;
				}
			}
			if (found)
			{
				result = list;
				list.Source(level);
				break;
			}
		}
		if (!found)
		{
			result = new NumberedList2(NextName(), level);
			result.Build(attributes, level);
			lists.Add(result);
		}
		else if (addParagraph)
		{
			ParagraphFormat paragraph2 = new ParagraphFormat(attributes, level);
			result.Add(paragraph2);
		}
		return result;
	}

	private AttributeCollection CreateAttributes(ListLevel level)
	{
		AttributeCollection spr = new AttributeCollection();
		spr.SetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.FontFace, (object)level.Source().Label());
		spr.SetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.FontSize, (object)level.Source().Rotation());
		spr.SetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.FontStyle, (object)level.Source().Style());
		spr.SetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListLevel, (object)level.Depth());
		if (level.Kind() == LanvoDex.General.Paper.Word.ToFlowDoucment.Format.ListType.NumberedList)
		{
			// The number format is the source name minus its last character, so a five-character
			// name keeps its first four; an empty name makes Substring throw.
			spr.SetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListNumberFormat, (object)level.Source().Name().Substring(0, level.Source().Name().Length - 1));
		}
		LayoutElement page = level.Source().Parent().Parent().Parent();
		System.Drawing.RectangleF rectangleF = level.Source().Bounds();
		float left = rectangleF.Left;
		rectangleF = level.Source().Bounds();
		System.Drawing.PointF pointF = page.TransformPoint(new System.Drawing.PointF(left, rectangleF.Top));
		spr.SetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListNumberPosition, (object)pointF.X);
		float x = pointF.X;
		rectangleF = level.Source().Bounds();
		// Text position and left indent get the same value: the transformed x plus the source
		// width plus the indent, e.g. 72 + 10 + 18 = 100.
		spr.SetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListTextPosition, (object)(x + rectangleF.Width + level.IndentWidth()));
		float x2 = pointF.X;
		rectangleF = level.Source().Bounds();
		spr.SetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.LeftIndent, (object)(x2 + rectangleF.Width + level.IndentWidth()));
		return spr;
	}

	private string NextName()
	{
		int num = 4;
		string prefix = LanvoDex.Actions.PdfNamedAction.b("", num);
		// Pre-increment makes the first generated name end in 1, the second in 2, and so on.
		return string.Concat(prefix, ++nameCounter);
	}
}
