/*
 * Builds a HeaderFooterBlock from the reader's current element and passes it to context.wwg().dgi.
 * Adjust first lets ReadAttributes consume attributes, then loops over child names: a matching
 * name applies section settings through SectionFormatter or records Extent or Offset through
 * EntryLocator, and null or unmatched names are skipped with jgy. After the loop, each recorded
 * entry moves one pair of Metrics values by its size.
 */
using System.Security;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices.ComTypes;
using System.Runtime.Versioning;


internal class HeaderFooterBlock : ContainerNode
{
	private SectionProperties metrics;
	private BorderSpacing borders;
	private BorderOffsets spacing;
	private StyleSet shading;
	private LayoutBox extent;
	private LayoutBox offset;
	private bool isLocked;

	/// <summary>
	/// Metrics, Extent and Offset start null and are only set later by Adjust and its helpers.
	/// </summary>
	internal HeaderFooterBlock()
	{
		borders = new BorderSpacing();
		shading = new StyleSet();
		spacing = new BorderOffsets();
		isLocked = false;
	}

	internal SectionProperties Metrics
	{
		get { return metrics; }
		set { metrics = value; }
	}

	internal BorderSpacing Borders
	{
		get { return borders; }
		set { borders = value; }
	}

	internal StyleSet Shading
	{
		get { return shading; }
		set { shading = value; }
	}

	internal BorderOffsets Spacing
	{
		get { return spacing; }
		set { spacing = value; }
	}

	internal LayoutBox Extent
	{
		get { return extent; }
		set { extent = value; }
	}

	internal LayoutBox Offset
	{
		get { return offset; }
		set { offset = value; }
	}

	internal bool IsLocked
	{
		get { return isLocked; }
		set { isLocked = value; }
	}
}

internal class ShapeHelper
{
	private ShapeHelper()
	{
	}

	internal static void Adjust(DocumentContext4 context)
	{
		DocumentStreamReader reader = context.wwf();
		HeaderFooterBlock block = new HeaderFooterBlock();
		ReadAttributes(context, block);
		while (reader.jgy(WelriTec.BookmarkStart.b("", 17)))
		{
			string name = reader.jgq();
			// A null name is skipped with jgy so the loop keeps advancing.
			if (name == null)
			{
				reader.jgy();
			}
			else if (name == WelriTec.BookmarkStart.b("", 17))
			{
				SectionFormatter.ApplySection(context, block);
			}
			else if (name == WelriTec.BookmarkStart.b("", 17))
			{
				block.Extent = EntryLocator.FindEntry(context, reader.jgq());
			}
			else if (name == WelriTec.BookmarkStart.b("", 17))
			{
				block.Offset = EntryLocator.FindEntry(context, reader.jgq());
			}
			else
			{
				reader.jgy();
			}
		}
		if (block.Extent != null)
		{
			// Copies agvg into aguz first, then sets agwa to agvg plus the extent size.
			block.Metrics.aguz(block.Metrics.agvg());
			// A positive Offset is used as the size; otherwise puu() is, so Offset 0 with puu() 12
			// adds 12.
			float extentSize = block.Extent.Offset > 0f ? block.Extent.Offset : block.Extent.puu();
			block.Metrics.agwa(block.Metrics.agvg() + extentSize);
		}
		if (block.Offset != null)
		{
			block.Metrics.agvt(block.Metrics.agwh());
			// Same rule as for Extent, applied to agvt and agvn from agwh.
			float offsetSize = block.Offset.Offset > 0f ? block.Offset.Offset : block.Offset.puu();
			block.Metrics.agvn(block.Metrics.agwh() + offsetSize);
		}
		context.wwg().dgi((ContainerNode)block, context.wwm(), true);
	}

	private static void ReadAttributes(DocumentContext4 context, HeaderFooterBlock block)
	{
		DocumentStreamReader reader = context.wwf();
		// Runs while jhb() returns true; null names are skipped and only the one matching name is
		// applied through dgs.
		while (reader.jhb())
		{
			string name = reader.jgq();
			if (name == null)
			{
				continue;
			}
			if (name == WelriTec.BookmarkStart.b("", 12))
			{
				block.dgs(reader.jgs());
			}
		}
	}
}
