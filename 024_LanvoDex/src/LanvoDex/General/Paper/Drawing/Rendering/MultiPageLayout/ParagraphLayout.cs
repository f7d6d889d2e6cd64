/*
 * Lays out a paragraph's lines and then hands them, in order, to a visitor or to a shape node.
 * ArrangeLines has to run first: it collects raw lines from the context, then replaces textLines
 * with the output of the arranger from lineSource, using a spacing object built from the context
 * and the double passed in. Render, BuildLineList and ApplyAlignment all read that same textLines
 * list. Render also changes each line's value as it goes, so calling it twice shifts the lines
 * twice.
 */
using System.Collections;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

namespace LanvoDex.General.Paper.Drawing.Rendering.MultiPageLayout
{
	internal class ParagraphLayout : LayoutElementBase
	{
		private readonly IContentProvider context;

		private readonly LineSource lineSource;

		/// <summary>
		/// Stays null until ArrangeLines runs.
		/// </summary>
		private ArrayList lines;

		/// <summary>
		/// Starts empty, so the loops below do nothing before ArrangeLines. Render still sends its
		/// start and end values to the visitor.
		/// </summary>
		private ArrayList textLines = new ArrayList();

		public ArrayList Lines
		{
			get
			{
				return this.lines;
			}
		}

		public ArrayList TextLines
		{
			get
			{
				return this.textLines;
			}
		}

		public IContentProvider Context
		{
			get
			{
				return this.context;
			}
		}

		public ParagraphLayout(IContentProvider A_0, LineSource A_1)
		{
			this.context = A_0;
			this.lineSource = A_1;
		}

		/// <summary>
		/// Replaces both lists on each call. The list from the arranger, not the collected one, is
		/// what the other methods work on.
		/// </summary>
		public void ArrangeLines(double A_0)
		{
			LineCollector collector = new LineCollector();
			this.lines = collector.aexz(this.Context);
			LineArranger arranger = this.lineSource.__n5feceb66ffc86f38d952786c();
			ILineSpacing spacing = new LineSpacing3(this.Context.__n4e07408562bedb8b60ce05c1(), A_0);
			this.textLines = arranger.__n5feceb66ffc86f38d952786c(this.lines, spacing);
		}

		public void Render(ILineVisitor A_0)
		{
			double start = this.Context.__n4e07408562bedb8b60ce05c1().__n3fdba35f04dc8c462986c992().__n5feceb66ffc86f38d952786c(this.Context);
			A_0.__n4e07408562bedb8b60ce05c1(start);
			for (int i = 0; i < this.textLines.Count; i++)
			{
				TextLine line = (TextLine)this.textLines[i];
				A_0.__n4e07408562bedb8b60ce05c1(line, this.Context.__n4e07408562bedb8b60ce05c1().__n4fc82b26aecb47d2868c4efb());
				// The increment is added after the line is handed to the visitor, so the visitor
				// sees the value from before the change.
				line.__nef2d127de37b942baad06145(line.__nef2d127de37b942baad06145() + this.Context.__n4e07408562bedb8b60ce05c1().__n19581e27de7ced00ff1ce50b());
			}
			// Runs after the loop, so the visitor never sees this adjustment to the first line
			// during this call.
			this.AdjustFirstLine();
			double end = this.Context.__n4e07408562bedb8b60ce05c1().__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(this.Context);
			A_0.__n4b227777d4dd1fc61c6f884f(end);
		}

		public CanvasElement BuildLineList()
		{
			ShapeNode node = new ShapeNode();
			foreach (TextLine item in this.textLines)
			{
				// Lines for which this check is true are skipped. Only the rest add their element
				// to the node.
				if (!item.__n7902699be42c8a8e46fbbb45())
				{
					node.__nad57366865126e55649ecb23(item.__n2c624232cdd221771294dfbb());
				}
			}
			return node;
		}

		public void ApplyAlignment()
		{
			foreach (TextLine item in this.textLines)
			{
				item.__n4b227777d4dd1fc61c6f884f(this.Context.__n4e07408562bedb8b60ce05c1().__n7902699be42c8a8e46fbbb45());
			}
			// For justified text the last line is set back to left. A three-line paragraph ends up
			// justified, justified, left.
			if (this.textLines.Count > 0 && this.Context.__n4e07408562bedb8b60ce05c1().__n7902699be42c8a8e46fbbb45() == TextAlignment.Justified)
			{
				((TextLine)this.textLines[this.textLines.Count - 1]).__n4b227777d4dd1fc61c6f884f(TextAlignment.Left);
			}
		}

		private void AdjustFirstLine()
		{
			if (this.textLines.Count == 0)
			{
				return;
			}
			TextLine first = (TextLine)this.textLines[0];
			// When the context value is negative, the first line is reduced by the same increment
			// that Render adds, instead of adding the negative value.
			if (this.Context.__n4e07408562bedb8b60ce05c1().__n2c624232cdd221771294dfbb() < 0d)
			{
				first.__nef2d127de37b942baad06145(first.__nef2d127de37b942baad06145() - this.Context.__n4e07408562bedb8b60ce05c1().__n19581e27de7ced00ff1ce50b());
				return;
			}
			// Otherwise the value is added directly, so 0 leaves the first line unchanged.
			first.__nef2d127de37b942baad06145(first.__nef2d127de37b942baad06145() + this.Context.__n4e07408562bedb8b60ce05c1().__n2c624232cdd221771294dfbb());
		}
	}
}
