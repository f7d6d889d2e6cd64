internal partial class LayoutBlock
{
	internal partial class RenderVisitor : ElementVisitor
	{
		/// <summary>
		/// Each page gets a fresh group built with the values 1, 0, 0, 1, 0, 0 at the bottom of the
		/// stack.
		/// </summary>
		public override void BeginPage(Document document)
		{
			sprᷘ group = new sprᷘ();
			group.ᜀ(new sprΆ(1f, 0f, 0f, 1f, 0f, 0f));
			ᜂ.Push(group);
		}

		/// <summary>
		/// The page group goes to the text sink, not to Root.
		/// </summary>
		public override void EndPage(Document document)
		{
			iww.ᜀ(ᜂ.Pop() as sprᷘ);
		}

		public override void VisitGroup(sprᷘ group)
		{
			// Only groups and texts directly under the page group are attached to it.
			if (ᜂ.Count == 1)
			{
				((sprᷘ)ᜂ.Peek()).ᜁ(group);
			}
			ᜂ.Push(group);
		}

		public override void LeaveGroup(sprᷘ group)
		{
			ᜂ.Pop();
		}

		public override void VisitImage(ImageElement image)
		{
			// Images and texts share the counter ᜃ, so their numbers interleave in document order.
			Root().ᜀ(new sprἈ(image, ++ᜃ));
		}

		public override void VisitText(spr᪻ text)
		{
			if (ᜂ.Count == 1)
			{
				((sprᷘ)ᜂ.Peek()).ᜁ(text);
			}
			TextSink().ᜀ(text, ++ᜃ);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public LayoutBlock Root()
		{
			return iwv;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public sprៈ TextSink()
		{
			return iww;
		}

		public RenderVisitor()
		{
			iwv = new LayoutBlock();
			iww = new sprៈ();
			ᜂ = new System.Collections.Stack();
		}
	}
}
