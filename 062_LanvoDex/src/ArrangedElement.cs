/// <summary>
/// Builds a node for the target and, if Content is set, attaches a Content frame placed relative to
/// the Layout bounds. Layout at (10,20) with content bounds (15,25,30,40) gives the frame
/// (5,5,30,40). Empty content bounds give a Layout-sized frame at the origin. The metrics' ᜁ call
/// sits in finally, so it runs even if building throws.
/// </summary>
internal class ArrangedElement : ShapeNodeBase
{
	private LayoutOptions2 content;

	public LayoutOptions2 get_Content()
	{
		return content;
	}

	public void set_Content(LayoutOptions2 value)
	{
		content = value;
	}

	public override sprᯩ Arrange(sprᴩ target)
	{
		target.get_Metrics().ᜀ(Layout());
		try
		{
			sprᥒ shape = ᜁ(target);
			sprឧ node = Builder().ᜀ(shape);
			if (get_Content() != null)
			{
				System.Drawing.RectangleF bounds = Layout().mmg();
				System.Drawing.RectangleF frame = new System.Drawing.RectangleF(new System.Drawing.PointF(0f, 0f), bounds.Size);
				System.Drawing.RectangleF contentBounds = get_Content().Style().mmg();
				if (!contentBounds.IsEmpty)
				{
					frame = new System.Drawing.RectangleF(contentBounds.X - bounds.X, contentBounds.Y - bounds.Y, contentBounds.Width, contentBounds.Height);
				}
				node.ᜁ(get_Content().CreateFrame(target, frame, shape));
			}
			ᜀ(target.get_Metrics(), node);
			return node;
		}
		finally
		{
			target.get_Metrics().ᜁ();
		}
	}
}
