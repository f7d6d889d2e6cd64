/*
 * Converts a page layout into flow-document output: TryProcess first breaks widely spaced
 * single-row text blocks into one block per child, then dispatches each unhandled element by type.
 * Text blocks become positioned elements whose contents pass through elementChecker, box sequences
 * become frames, and collections are wrapped and appended to the current block.
 */
using System;
using System.Collections;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

#pragma warning disable 1591

internal class FlowDocumentWriter : PageSetupBase
{
	private sprḴ elementChecker;

	internal FlowDocumentWriter(sprᾳ context)
		: base(context)
	{
		elementChecker = new sprḴ(context);
		elementChecker.ᜀ(true);
	}

	/// <summary>
	/// Elements whose type matches none of the three cases are skipped, and the result is always
	/// true.
	/// </summary>
	protected override bool TryProcess(FlowPageLayout layout, PageElementList handled)
	{
		bool result = true;
		SplitSpacedTextBlocks(layout);
		foreach (IPageElement item in (IEnumerable)layout)
		{
			IPageElement current = item;
			if (handled.Contains(current))
			{
				continue;
			}
			TextBlock textBlock = current.ᜇ() as TextBlock;
			if (textBlock != null)
			{
				this.WriteTextBlock(textBlock);
				continue;
			}
			BoxSequence box = current.ᜇ() as BoxSequence;
			if (box != null)
			{
				this.AddFrame(box);
				continue;
			}
			ElementCollection2 collection = current.ᜇ() as ElementCollection2;
			if (collection != null)
			{
				this.WriteCollection(collection);
			}
		}
		return result;
	}

	private static void SplitSpacedTextBlocks(FlowPageLayout layout)
	{
		// Split parts are gathered here and merged only after the loop, so the layout is not
		// extended while it is being enumerated.
		spr᳷ regrouped = new spr᳷();
		TextMeasurer measurer = new TextMeasurer();
		foreach (IPageElement item in (IEnumerable)layout)
		{
			IPageElement current = item;
			TextBlock textBlock = current.ᜇ() as TextBlock;
			if (textBlock == null || textBlock.RowCount() != 1)
			{
				continue;
			}
			TextElement text = textBlock.GetItem(0).GetItem(0) as TextElement;
			if (text == null || text.GetTotalCount() == 1 || text.HasParagraphElements())
			{
				continue;
			}
			// A block is split once any gap between adjacent groups reaches this limit; for
			// example, with a limit of 5 and gaps of 2 then 6, the second pair triggers the split.
			float gapLimit = measurer.ᜀ("", ((ContentGroup)text.GetItem(0)).ᜁ()).Width * textBlock.MaxWidth();
			bool flag = false;
			for (int i = 1; i < text.GetTotalCount(); i++)
			{
				ContentGroup previous = (ContentGroup)text.GetItem(i - 1);
				ContentGroup next = (ContentGroup)text.GetItem(i);
				if (GeometryHelper2.ttw(previous, next) >= gapLimit)
				{
					flag = true;
					break;
				}
			}
			if (!flag)
			{
				continue;
			}
			foreach (IPageElement child in text)
			{
				TextBlock part = new TextBlock();
				part.AddElement(child.ᜇ());
				regrouped.AddElement(part);
			}
			foreach (IPageElement child in text.GetElements())
			{
				TextBlock part = new TextBlock();
				part.AddElement(child.ᜇ());
				regrouped.AddElement(part);
			}
			current.ᜆ();
		}
		measurer.Dispose();
		layout.ArrangeChildren();
		layout.MergeFrom(regrouped);
	}

	private void WriteTextBlock(TextBlock block)
	{
		Block previousBlock = hwh.ᜄ();
		FormatAttributes format = BuildFrameFormat(block);
		PositionedElement positioned = new PositionedElement(format);
		hwh.ᜄ().ᜀ(positioned);
		hwh.ᜀ(positioned);
		// Box sequences are collected here and added as frames only after the previous block is
		// restored, so they land outside the positioned element.
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
		for (int i = 0; i < block.RowCount(); i++)
		{
			LayoutGroup row = block.GetItem(i);
			for (int j = 0; j < row.GetTotalCount(); j++)
			{
				spr⃚ element = row.GetItem(j);
				if (element is BoxSequence)
				{
					arrayList.Add(element);
					continue;
				}
				TextBlock wrapper = new TextBlock();
				wrapper.AddElement(element);
				wrapper.ᜅ(block);
				// If the checker rejects any element, the whole block is abandoned with an
				// exception.
				if (!elementChecker.ᜀ((spr⃚)wrapper))
				{
					throw new InvalidOperationException();
				}
			}
		}
		hwh.ᜀ(previousBlock);
		hwh.ᜀ((float)format.ᜂ(FormatAttributeEnum.Height) + block.Bounds().Y);
		foreach (BoxSequence item in arrayList)
		{
			this.AddFrame(item);
		}
	}

	private void WriteCollection(ElementCollection2 collection)
	{
		// The collection is appended to the current block directly, with no positioned wrapper as
		// text blocks get.
		hwh.ᜄ().ᜀ(new ValueForwarder(collection));
	}
}
