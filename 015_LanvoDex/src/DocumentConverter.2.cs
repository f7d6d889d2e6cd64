/*
 * Turns a Document into a BlockCollection and passes it to a page layout object chosen by the
 * recognition mode. The constructor copies option values into GuideEvaluator statics and a
 * ConversionContext, then calls CreateLayout, so layout exists before ProcessDocument runs.
 * ProcessDocument calls BuildBlocks, which splits the document into an element sequence and two
 * parts. Flow mode builds blocks straight from the sequence; other modes merge the parts in,
 * arrange the blocks and flatten nested collections. The block bounds then go to LayoutPage, and
 * ggl must accept the blocks.
 */
using System;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment;

internal class DocumentConverter
{
	private ConversionContext context;

	private PageLayout layout;

	private ConversionOptions options;

	internal DocumentConverter(ConversionOptions A_0)
	{
		options = A_0;
		GuideEvaluator.vmr(options.jrz());
		// vmp takes the caller's jru value before the override below, so it can differ from
		// options afterwards.
		GuideEvaluator.vmp = options.jru();
		// Every mode except Flow forces jru to true on options.
		if (options.jrt() != RecognitionMode.Flow)
		{
			options.jru(true);
		}
		LayoutContext a = new LayoutContext();
		context = new ConversionContext(a);
		context.ggt = options.jry();
		context.ggu = options.jsa();
		context.ggv = options.jrt();
		this.CreateLayout();
	}

	internal static BlockCollection BuildBlocks(Document A_0, RecognitionMode A_1)
	{
		BlockCollection blocks;
		ElementSequence sequence = new ElementSequence(A_0);
		SequenceHelper.qwt(sequence);
		ElementSequence.da parts = ElementSequence.qui(A_0);
		// FontHelper.srg runs only when gfl() on the first part exceeds 500, so 501 qualifies and
		// 500 does not.
		if (parts.__nf5ca38f748a1d6eaf726b8a4().gfl() > 500)
		{
			FontHelper.srg(parts.__nf5ca38f748a1d6eaf726b8a4());
		}
		// In Flow mode the first part is never merged into the sequence: it is only matched
		// against it by MarkCovered and attached through ggb after LayoutContainer.
		if (A_1 == RecognitionMode.Flow)
		{
			SequenceHelper.qwu(sequence);
			MarkCovered(parts.__nf5ca38f748a1d6eaf726b8a4(), sequence);
			SequenceHelper.qwv(sequence);
			SequenceHelper.qww(sequence);
			BlockBuilder builder = new BlockBuilder();
			blocks = builder.ggh(sequence);
			ElementLayout.LayoutContainer(blocks);
			blocks.ggb(parts.__nf5ca38f748a1d6eaf726b8a4());
			blocks.Add(parts.__n6f4b6612125fb3a0daecd279());
			return blocks;
		}
		SequenceHelper.qwu(sequence);
		blocks = BuildArrangedBlocks(sequence, parts.__nf5ca38f748a1d6eaf726b8a4());
		blocks = Flatten(blocks);
		blocks.Add(parts.__n6f4b6612125fb3a0daecd279());
		return blocks;
	}

	private static BlockCollection BuildArrangedBlocks(ElementSequence A_0, ElementSequence A_1, ElementSequence A_2)
	{
		MarkCovered(A_1, A_0);
		A_0.quh(A_1);
		SequenceHelper.qwv(A_0);
		SequenceHelper.qww(A_0);
		ExtractCollections(A_0, A_2);
		A_0.quh(A_2);
		BlockBuilder builder = new BlockBuilder();
		BlockCollection blocks = builder.ggh(A_0);
		ElementLayout.ArrangeBlocks(blocks);
		return blocks;
	}

	/// <summary>
	/// For each ContainerElement in A_0 with non-empty bounds, queries A_1 over those bounds with
	/// 0.75 and sets the flag to true when wwq() on the result is false; other items stay
	/// unchanged.
	/// </summary>
	private static void MarkCovered(ElementSequence A_0, ElementSequence A_1)
	{
		foreach (LayoutItem item in A_0)
		{
			ContainerElement container = item.hlx() as ContainerElement;
			if (container == null)
			{
				continue;
			}
			RectangleF bounds = container.__ne7f6c011776e8db7cd330b54();
			if (bounds.IsEmpty)
			{
				continue;
			}
			ElementList covered = A_1.gfa(container.__ne7f6c011776e8db7cd330b54(), 0.75f);
			if (!covered.wwq())
			{
				container.__n5feceb66ffc86f38d952786c(true);
			}
		}
	}

	/// <summary>
	/// Each ElementCollection2 in A_0 that overlaps an A_1 item's bounds has its children copied
	/// out and then gets hlt(); the copies are merged back into A_0.
	/// </summary>
	private static void ExtractCollections(ElementSequence A_0, ElementSequence A_1)
	{
		ElementSequence extracted = new ElementSequence();
		foreach (LayoutItem item in A_1)
		{
			ElementList overlapping = A_0.gez(item.hlx().__ne7f6c011776e8db7cd330b54());
			foreach (LayoutItem candidate in overlapping)
			{
				ElementCollection2 collection = candidate.hlx() as ElementCollection2;
				if (collection == null)
				{
					continue;
				}
				foreach (LayoutItem child in collection)
				{
					extracted.Add(child.hlx());
				}
				candidate.hlt();
			}
		}
		A_0.quh(extracted);
	}

	private static BlockCollection BuildArrangedBlocks(ElementSequence A_0, ElementSequence A_1)
	{
		// With an empty third sequence, ExtractCollections loops over nothing and only an empty
		// sequence is merged.
		return BuildArrangedBlocks(A_0, A_1, new ElementSequence());
	}

	private void CreateLayout()
	{
		RecognitionMode mode = options.jrt();
		switch (mode)
		{
		case RecognitionMode.Textbox:
			layout = new SimpleRecognizer(context);
			break;
		case RecognitionMode.Flow:
			layout = new FlowRecognizer(context);
			break;
		// Any mode other than Textbox or Flow throws here, during construction.
		default:
			throw new InvalidOperationException(PdfNamedAction.b("", 10));
		}
		layout.Suspended = options.jrv();
	}

	private BlockCollection BuildBlocks(Document A_0)
	{
		return BuildBlocks(A_0, options.jrt());
	}

	/// <summary>
	/// Recurses into nested BlockCollections and runs GroupContainers at every level, so inner
	/// results are already grouped when added to the parent.
	/// </summary>
	private static BlockCollection Flatten(BlockCollection A_0)
	{
		BlockCollection flat = new BlockCollection(false);
		foreach (LayoutItem item in A_0)
		{
			if (item.hlx() is BlockCollection)
			{
				flat.ges((ElementCollection2)Flatten((BlockCollection)item.hlx()));
			}
			else
			{
				flat.Add(item.hlx());
			}
		}
		GroupContainers(flat);
		return flat;
	}

	/// <summary>
	/// Splits each ElementContainer that directly holds a ContainerElement into runs, keeping order
	/// across all its groups: consecutive other elements form a new ElementContainer and each
	/// ContainerElement stands alone. Example: a, B, c, d with B a ContainerElement gives [a], B,
	/// [c, d].
	/// </summary>
	private static void GroupContainers(BlockCollection A_0)
	{
		ElementSequence grouped = new ElementSequence();
		foreach (LayoutItem item in A_0)
		{
			ElementContainer container = item.hlx() as ElementContainer;
			if (container == null)
			{
				continue;
			}
			bool hasNested = false;
			foreach (LayoutItem child in container)
			{
				if (child.hlx() is ContainerElement)
				{
					hasNested = true;
					break;
				}
			}
			if (!hasNested)
			{
				continue;
			}
			ElementContainer current = new ElementContainer();
			for (int g = 0; g < container.gfj(); g++)
			{
				CurveList curves = container.ges(g);
				for (int i = 0; i < curves.Count; i++)
				{
					LayoutItem2 element = curves.__n5feceb66ffc86f38d952786c(i);
					if (element is ContainerElement)
					{
						// An empty run is never added, so two adjacent ContainerElements get no
						// empty container between them.
						if (current.gfl() != 0)
						{
							grouped.Add(current);
							current = new ElementContainer();
						}
						grouped.Add(element);
					}
					else
					{
						current.Add(element);
					}
				}
			}
			if (current.gfl() != 0)
			{
				grouped.Add(current);
			}
			container.gff();
		}
		// grouped holds only pieces of split containers; items that were not split never enter it.
		A_0.__n71ee45a3c0db9a9865f7313d();
		A_0.ges((ElementCollection2)grouped);
	}

	internal void ProcessDocument(Document A_0)
	{
		BlockCollection blocks = this.BuildBlocks(A_0);
		RectangleF bounds = blocks.__ne7f6c011776e8db7cd330b54();
		layout.LayoutPage(A_0.prl(), bounds);
		if (!layout.ggl(blocks))
		{
			throw new InvalidOperationException(PdfNamedAction.b("", 10));
		}
	}

	internal LayoutContext Context
	{
		get
		{
			return context.gha();
		}
	}
}
