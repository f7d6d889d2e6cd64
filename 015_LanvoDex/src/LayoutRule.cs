/// <summary>
/// Base for rules linked to a parent rule and sharing an ActionContext2. By default a rule matches
/// whatever its parent matches, so a rule without a parent matches nothing. ApplyBottomEdge passes
/// the transformed Y of an element's bottom-right corner to UpdateBottom. CreateDefaultStyle builds
/// a style with one empty regular run of font size 1.
/// </summary>
internal abstract class LayoutRule
{
	protected readonly LayoutRule parent;
	protected readonly ActionContext2 formatInfo;
	internal LayoutRule(LayoutRule parent, ActionContext2 formatInfo)
	{
		this.parent = parent;
		this.formatInfo = formatInfo;
	}
	internal static void ApplyBottomEdge(LayoutElement element, ActionContext2 context)
	{
		System.Drawing.PointF pointF = element.Transform.Apply(new System.Drawing.PointF(element.Bounds.Right, element.Bounds.Bottom));
		context.UpdateBottom(pointF.Y);
	}
	internal virtual bool Matches(LayoutElement element)
	{
		return this.parent != null && this.parent.Matches(element);
	}
	internal static FormatBase CreateDefaultStyle()
	{
		StyleBuilder builder = new StyleBuilder(new AttributeSource());
		AttributeSource attributes = new AttributeSource();
		attributes.SetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.FontSize, 1f);
		builder.Add(new StyleRun("", LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular, attributes, 0));
		return builder;
	}
}
