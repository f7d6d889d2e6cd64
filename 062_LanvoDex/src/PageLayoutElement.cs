#if _USE_GUID_ID_

using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal abstract class PageLayoutElement : ElementHandler
{
	private const float OverlapRatio = 0.25f;
	private const float MarginTolerance = 30f;

	private static readonly float WidthSpacingFactor;

	private static readonly float HeightSpacingFactor;

	private bool layoutPending;

	internal PageLayoutElement(LayoutContext A_0)
		: base(null, A_0)
	{
	}

	internal void ApplyLayout(System.Drawing.SizeF A_0, System.Drawing.RectangleF A_1)
	{
		bool flag = HaveMarginsChanged(A_0, A_1);
		Context.Height(0f);
		Context.Width(0f);
		flag = true;
		EnsureTrailingParagraph();
		if (flag || Context.Elements().ChildCount() == 0 || HasPageSizeChanged(A_0) || layoutPending)
		{
			AddPageFormat(A_0, A_1, flag);
		}
	}

	private void EnsureTrailingParagraph()
	{
		if (Context.Elements().ChildCount() == 0 || Context.TopStyleStack().ChildCount() == 0)
		{
			return;
		}
		BlockContainer block = Context.CurrentStyle() as BlockContainer;
		if (block == null || block.ChildCount() == 0)
		{
			return;
		}
		StyledTextElement text = block.GetChild(block.ChildCount() - 1) as StyledTextElement;
		if (text == null || text.Text().Length <= 1)
		{
			return;
		}
		if (text.Text()[text.Text().Length - 1] == '\r')
		{
			return;
		}
		BlockContainer paragraph = new BlockContainer(new FormatAttributes());
		paragraph.AddChild(new StyledTextElement(string.Empty, PageElement.SuperscriptStateEnum.Regular, new FormatAttributes(), 0));
		Context.TopStyleStack().AddChild(paragraph);
	}

	internal override bool CanHandle(LayoutElement A_0)
	{
		EntryGroup entries = A_0 as EntryGroup;
		if (A_0 == null)
		{
			throw new System.ArgumentException(string.Empty + ToString());
		}
		bool flag = true;
		PageElementList list = new PageElementList();
		return flag & Handle(entries, list);
	}

	private bool HasPageSizeChanged(System.Drawing.SizeF A_0)
	{
		float a_ = Context.TopStyleStack().Format().GetSingle(FormatAttributeEnum.Width);
		float a_2 = Context.TopStyleStack().Format().GetSingle(FormatAttributeEnum.Height);
		if (LayoutGeometry.IsNearlyEqual(a_, A_0.Width))
		{
			return !LayoutGeometry.IsNearlyEqual(a_2, A_0.Height);
		}
		return true;
	}

	private bool HaveMarginsChanged(System.Drawing.SizeF A_0, System.Drawing.RectangleF A_1)
	{
		if (Context.Elements().ChildCount() == 0)
		{
			return true;
		}
		if (!Context.TopStyleStack().Format().Contains(FormatAttributeEnum.TopMargin))
		{
			return true;
		}
		float a_ = Context.TopStyleStack().Format().GetSingle(FormatAttributeEnum.TopMargin);
		bool flag = !LayoutGeometry.IsNearlyEqualWithin(a_, A_1.Top, 30.0);
		float a_2 = Context.TopStyleStack().Format().GetSingle(FormatAttributeEnum.LeftMargin);
		flag |= !LayoutGeometry.IsNearlyEqualWithin(a_2, A_1.Left, 30.0);
		return flag;
	}

	private void AddPageFormat(System.Drawing.SizeF A_0, System.Drawing.RectangleF A_1, bool A_2)
	{
		FormatAttributes format = new FormatAttributes();
		format.Add(FormatAttributeEnum.Width, A_0.Width);
		format.Add(FormatAttributeEnum.Height, A_0.Height);
		if (A_2)
		{
			format.Add(FormatAttributeEnum.TopMargin, DrawingHelper.Min(A_1.Top, 0f));
			format.Add(FormatAttributeEnum.BottomMargin, DrawingHelper.Min(A_0.Height - A_1.Bottom, 0f));
			format.Add(FormatAttributeEnum.LeftMargin, DrawingHelper.Min(A_1.Left, 0f));
			format.Add(FormatAttributeEnum.RightMargin, DrawingHelper.Min(A_0.Width - A_1.Right, 0f));
		}
		PaperFormatter e = new PaperFormatter(format);
		Context.Elements().AddChild(e);
		Context.AppliedStyle(e);
	}

	internal static void RenderItems(ContentNode2 A_0, PageElementList A_1)
	{
		bool flag = false;
		for (int i = 0; i < ElementArranger.MaxItemCount(); i++)
		{
			flag |= ElementArranger.ArrangeElements(A_0, A_1);
			flag |= CurveFitter.ProcessShapes(A_0, A_1);
			flag |= ElementArranger.ArrangeChildren(A_0, A_1);
			if (!flag)
			{
				return;
			}
			A_0.Reflow();
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetLayoutPending(bool A_0)
	{
		layoutPending = A_0;
	}

	protected FormatAttributes CreateItemAttributes(LayoutElement A_0)
	{
		FormatAttributes attributes = new FormatAttributes();
		attributes.Add(FormatAttributeEnum.Y, A_0.Bounds().Y);
		attributes.Add(FormatAttributeEnum.Height, A_0.Bounds().Height + A_0.Spacing() * HeightSpacingFactor);
		attributes.Add(FormatAttributeEnum.X, A_0.Bounds().X);
		attributes.Add(FormatAttributeEnum.Width, System.Math.Max(A_0.Ascent(), A_0.Bounds().Width) + A_0.Spacing() * WidthSpacingFactor);
		return attributes;
	}

	protected void AddSection(SectionElement A_0)
	{
		FormatAttributes attributes = CreateItemAttributes(A_0);
		Context.AppliedStyle().AddChild(new SectionFormatter(A_0, false, true, A_0.GetContentKind(), attributes));
		Context.Height(A_0.Bounds().Bottom);
	}

	static PageLayoutElement()
	{
		WidthSpacingFactor = 1f;
		HeightSpacingFactor = 1.5f;
	}
}

#endif
