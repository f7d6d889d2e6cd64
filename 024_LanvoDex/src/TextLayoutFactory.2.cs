/*
 * Renderer whose layout step builds an ElementNode with a new LayoutEngine, passing the size and
 * the format's mode.
 */
using System.Drawing;

    internal class TextLayoutFactory : ImageRendererBase
    {
		public TextLayoutFactory(LayoutContext2 context, LayoutOptions options)
			: base(context, options)
		{
		}

		protected override ElementNode CreateLayout(SizeF size, FormatOptions format)
		{
			LayoutBuilder2 builder = new LayoutEngine(GetContext(), options);
			return builder.Build(size, format.GetMode());
		}
    }
