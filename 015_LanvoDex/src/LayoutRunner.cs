/*
 * Chooses how to lay out a metafile image: EMF+ rendering when the options ask for it, and the
 * vector builder otherwise or as a fallback.
 */
using System.Drawing;

internal class LayoutRunner : MetafileImageRenderer
{
	public LayoutRunner(MetafileImage image, PageRecorder recorder)
		: base(image, recorder)
	{
	}

	protected override ChartSeriesElement CreateLayout(SizeF size, RenderingOptions options)
	{
		if (options.IsEmfPlus)
		{
			ChartSeriesElement result = new MetafileRenderer2(Source(), resourceContext).TryLoad(size, options.IsEmfPlusWithFallback || options.IsVectorWithFallback);
			// Falls through to the vector builder only when the EMF+ pass left the context hidden
			// and EMF+ fallback is allowed.
			if (!resourceContext.IsHidden || !options.IsEmfPlusWithFallback)
			{
				return result;
			}
			OnFallback();
		}
		// Cleared so a hidden flag set by the EMF+ pass does not carry into the vector pass.
		resourceContext.IsHidden = false;
		return new FieldLayoutBuilder(Source(), resourceContext).TryLoad(size, options.IsVectorWithFallback);
	}

	private void OnFallback()
	{
	}
}
