/*
 * Gathers name/value style pairs from a node's children into a FontInfo stored in PageTable, and
 * measures parsed content as a Block. ComputeBounds parses the content, then runs four passes over
 * the same action tree, filling a DrawingElement and a size. Any dimension still zero is taken
 * from the element's computed bounds. Finally the y-axis is flipped so the drawing fits the
 * block's height.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class AnnotationPainter
{
	private void LoadEntries(SvgElementNode parentNode)
	{
		string key = null;
		string value = null;
		FontInfo info = new FontInfo();
		// Disposing in finally when the enumerator is IDisposable mirrors what foreach would do.
		IDictionaryEnumerator enumerator = parentNode.ChildNodes.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				DictionaryEntry entry = (DictionaryEntry)enumerator.Current;
				SvgElementNode node = (SvgElementNode)entry.Value;
				if (node.Name == "")
				{
					if (node.Styles.ContainsKey(""))
					{
						info.pcw = node.Styles[""].ToString();
					}
					if (node.Styles.ContainsKey(""))
					{
						info.pcx = node.Styles[""].ToString();
					}
				}
				if (node.Name == "" || node.Name == "")
				{
					key = "";
					value = "";
					if (node.Styles.ContainsKey(""))
					{
						key = node.Styles[""].ToString();
					}
					if (node.Styles.ContainsKey(""))
					{
						value = node.Styles[""].ToString();
					}
					if (node.Styles.ContainsKey(""))
					{
						node.Styles[""].ToString();
					}
					if (node.Name == "")
					{
						key = "";
					}
					// Empty keys are skipped, and the first value seen for a key wins over later
					// duplicates.
					if (!string.IsNullOrEmpty(key) && !info.pcq.ContainsKey(key))
					{
						info.pcq.Add(key, value);
					}
				}
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		// A FontInfo is registered only when pcw was found in some child.
		if (!string.IsNullOrEmpty(info.pcw))
		{
			PageTable.Add(info.pcw, info);
		}
	}

	public AnnotationPainter()
	{
	}

	public AnnotationPainter(ObjectResolver resolver)
	{
		context = resolver;
	}

	internal Block ComputeBounds(string content)
	{
		RectangleF bounds = RectangleF.Empty;
		PageLayer layer = ContentParser.aczh(content);
		WalkActionTree(layer.ker, false);
		DrawingElement element = new DrawingElement();
		SizeF size = new SizeF(0f, 0f);
		ApplyActionEntries(layer.ker, size, false);
		BuildActionText(layer.ker);
		ResolveFieldReferences(layer.ker, element, ref size);
		// Only zero dimensions are replaced: a size of (50, 0) with bounds bottom 30 becomes (50,
		// 30).
		if (size.Width == 0f || size.Height == 0f)
		{
			BoundsCalculator2 calculator = new BoundsCalculator2();
			bounds = calculator.__n785f3ec7eb32f30b90cd0fcf((IDrawable)element);
			if (size.Width == 0f)
			{
				size.Width = bounds.Right;
			}
			if (size.Height == 0f)
			{
				size.Height = bounds.Bottom;
			}
		}
		Block block = new Block(size.Width, size.Height);
		if (TransformMatrix.agyp(element.Source(), null))
		{
			element.Next(new TransformMatrix());
		}
		// This matrix maps y to height minus y, so with height 100 a point at y=20 lands at 80.
		// Prepend applies it before the element's existing transform.
		element.Source().agyn(new TransformMatrix(1f, 0f, 0f, -1f, 0f, size.Height), MatrixOrder.Prepend);
		block.hvf((IDrawable)element);
		return block;
	}
}
