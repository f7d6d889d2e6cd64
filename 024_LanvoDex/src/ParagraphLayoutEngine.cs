/*
 * Lays out a flow container whose first row pairs a column of numbering rows with a content group,
 * matching each content item to the numbering entries whose text it contains. Render checks the
 * container's shape, then ProcessContainer groups consecutive numbering rows through
 * CollectLinePaths and CreateLevel. ProcessGroup or ProcessFlow then walks the content, asking
 * CollectMatches which entries apply to each item. Items with no match go to the base filter once
 * FlushLines has moved any cached line segments into the context style, and rows that yield no
 * entry are rendered through the base filter last.
 */
using System;
using System.Collections;
using System.Drawing;

/// <summary>
/// 识别编号段落并按编号顺序布局
/// </summary>
internal class ParagraphLayoutEngine : ElementFilter
{
	/// <summary>
	/// 编号数值的最大尺寸
	/// </summary>
	private const int _mfcmMaxExtent = 32767;

	/// <summary>
	/// 文档读取对象
	/// </summary>
	private readonly CachedDocumentReader _metafile;

	/// <summary>
	/// 线宽
	/// </summary>
	private int _penwidth;

	/// <summary>
	/// 线段
	/// </summary>
	private readonly ArrayList _lineData = new ArrayList();

	/// <summary>
	/// 构造函数
	/// </summary>
	internal ParagraphLayoutEngine(ElementFilter renderer, PageContext imageRenderInfo) : base(renderer, imageRenderInfo)
	{
		_metafile = new CachedDocumentReader(imageRenderInfo);
	}

	/// <summary>
	/// 构造函数
	/// </summary>
	internal ParagraphLayoutEngine(PageContext imageRenderInfo) : this(new CachedDocumentReader(imageRenderInfo), imageRenderInfo)
	{
	}

	/// <summary>
	/// 处理布局项
	/// </summary>
	internal override bool Render(LayoutItem shapeIfno)
	{
		bool result = false;
		FlowContainer containerParse = shapeIfno as FlowContainer;
		// Only a flow-mode container whose first row holds exactly two elements is handled here:
		// the numbering column and the content beside it. Any other shape, or a false result from
		// ProcessContainer, falls through to base.Matches.
		if (containerParse != null && containerParse.IsFlowMode() && containerParse.GetRow(0).ElementCount() == 2)
		{
			result = ProcessContainer(containerParse);
		}
		if (result)
		{
			FlushLines();
			ElementFilter.UpdateBottom(containerParse, context);
			return result;
		}
		result = base.Matches(shapeIfno);
		return result;
	}

	/// <summary>
	/// 把缓存的线段写入样式
	/// </summary>
	private void FlushLines()
	{
		// Cached segments are added to the style before the next unnumbered item is rendered, and
		// the clear keeps them from being added twice.
		if (_lineData.Count != 0)
		{
			foreach (ElementList2 current in _lineData)
			{
				context.Style().Add(current);
			}
			_lineData.Clear();
		}
	}

	/// <summary>
	/// 按编号顺序处理容器
	/// </summary>
	private bool ProcessContainer(FlowContainer containerParser)
	{
		bool result = false;
		// The first element must be the numbering column; the second, taken later, is the content.
		LayoutBlockList tableShapeParser = containerParser.GetRow(0).GetElement(0) as LayoutBlockList;
		if (tableShapeParser == null)
		{
			return result;
		}
		FlowContainer others = new FlowContainer(true);
		ArrayList linePaths;
		// CollectLinePaths fills others with rows that gave no numbering entry, and returns false
		// when no entry was found at all.
		if (!CollectLinePaths(tableShapeParser, out linePaths, others))
		{
			return result;
		}
		ElementGroup containerParser2 = containerParser.GetRow(0).GetElement(1) as ElementGroup;
		if (containerParser2 != null)
		{
			result = ProcessGroup(containerParser2, linePaths);
		}
		if (others.TotalElementCount() != 0)
		{
			// Leftover rows are rendered after the content, and this happens even when
			// ProcessGroup returned false.
			base.Matches(others);
		}
		return result;
	}

	/// <summary>
	/// 按编号顺序处理元素组
	/// </summary>
	private bool ProcessGroup(ElementGroup containerParser, ArrayList arrayListLinePath)
	{
		bool result = false;
		LayoutBlockList shapeGroupParser = containerParser as LayoutBlockList;
		if (shapeGroupParser == null)
		{
			FlowContainer containerParser2 = containerParser as FlowContainer;
			if (containerParser2 != null)
			{
				result = ProcessFlow(containerParser2, arrayListLinePath);
			}
			return result;
		}
		// A block list is split into separate items so that each one can be matched to numbering
		// entries on its own. The result reported is that of the last item.
		ElementGroup containerParser3 = new ElementGroup(ElementSplitter.Split(shapeGroupParser));
		foreach (ElementWrapper eChartSheet in containerParser3)
		{
			ArrayList list = CollectMatches(eChartSheet.GetCurrent(), arrayListLinePath);
			if (list == null)
			{
				FlushLines();
				// Unmatched content is lifted to the grandparent of the group before the base
				// filter sees it.
				eChartSheet.GetCurrent().SetParent(containerParser.GetParent().GetParent());
				result = base.Matches(eChartSheet.GetCurrent());
			}
			else
			{
				ArrayList lines = new ArrayList();
				// The matches are wrapped as a single group, the same shape that CollectLinePaths
				// produces.
				lines.Add(list);
				eChartSheet.GetCurrent().SetParent(shapeGroupParser.GetParent());
				result = ProcessTable((LayoutBlockList)(object)eChartSheet.GetCurrent(), lines);
			}
		}
		return result;
	}

	/// <summary>
	/// 处理表格形式的元素
	/// </summary>
	private bool ProcessTable(LayoutBlockList containerParser, ArrayList arrayListLinePath)
	{
		return true;
	}

	/// <summary>
	/// 按编号顺序处理流式容器
	/// </summary>
	private bool ProcessFlow(FlowContainer containerParser, ArrayList arrayListLinePath)
	{
		bool result = false;
		// The section is prepared first so that the loop below walks its items.
		FlowPageLayout.ProcessSectionSimple(containerParser);
		foreach (ElementWrapper eChartSheet in containerParser)
		{
			ArrayList list = CollectMatches(eChartSheet.GetCurrent(), arrayListLinePath);
			eChartSheet.GetCurrent().SetParent(eChartSheet.GetCurrent().GetParent().GetParent());
			if (list == null)
			{
				FlushLines();
				eChartSheet.GetCurrent().SetParent(containerParser.GetParent().GetParent());
				ElementFilter.UpdateBottom(eChartSheet.GetCurrent(), context);
				// The parent is moved to the container's grandparent only while Matches runs, then
				// restored so that the container's own structure stays intact.
				result = Matches(eChartSheet.GetCurrent());
				eChartSheet.GetCurrent().SetParent(containerParser);
			}
			else if (eChartSheet.GetCurrent() is LayoutBlockList)
			{
				ArrayList lines = new ArrayList();
				lines.Add(list);
				result = ProcessTable((LayoutBlockList)(object)eChartSheet.GetCurrent(), lines);
			}
			else if (eChartSheet.GetCurrent() is FlowContainer)
			{
				ArrayList lines = new ArrayList();
				lines.Add(list);
				LayoutBlockList table = new LayoutBlockList();
				table.SetParent(eChartSheet.GetCurrent().GetParent());
				ProcessTable(table, lines);
				result = Matches(eChartSheet.GetCurrent());
				RectangleF bounds = eChartSheet.GetCurrent().GetBounds();
				RectangleF parentBounds = eChartSheet.GetCurrent().GetParent().GetBounds();
				// The bottom is kept relative to the parent's top: an item ending at 150 inside a
				// parent at Y 100 sets it to 50.
				context.Bottom(bounds.Bottom - parentBounds.Y);
			}
		}
		return result;
	}

	/// <summary>
	/// 收集与布局项匹配的编号
	/// </summary>
	private ArrayList CollectMatches(LayoutItem srcCon, ArrayList arrayListLinePath)
	{
		// Returns null rather than an empty list when no group matches, and callers use null to
		// choose the unnumbered path. Matches from several groups are concatenated in group order.
		ArrayList arrayList = null;
		for (int i = 0; i < arrayListLinePath.Count; i++)
		{
			ArrayList list = MatchLevels((ArrayList)arrayListLinePath[i], srcCon);
			if (list != null)
			{
				if (arrayList == null)
				{
					arrayList = new ArrayList();
				}
				arrayList.AddRange(list);
			}
		}
		return arrayList;
	}

	/// <summary>
	/// 从组项中找出与布局项匹配的编号
	/// </summary>
	private static ArrayList MatchLevels(ArrayList groupEntry, LayoutItem parentCon)
	{
		ArrayList arrayList = null;
		// CollectLinePaths adds only non-empty groups that hold ListLevel2 items, so these throws
		// mark a broken precondition.
		if (groupEntry.Count == 0)
		{
			throw new InvalidOperationException("需要检查");
		}
		for (int i = 0; i < groupEntry.Count; i++)
		{
			ListLevel2 pointEntryParse = groupEntry[i] as ListLevel2;
			if (pointEntryParse == null)
			{
				throw new InvalidOperationException("需要检查");
			}
			if (GeometryHelper3.ContainsText(pointEntryParse.Text(), parentCon))
			{
				if (arrayList == null)
				{
					arrayList = new ArrayList();
				}
				arrayList.Add(pointEntryParse);
			}
		}
		return arrayList;
	}

	/// <summary>
	/// 把连续的编号行分组
	/// </summary>
	private bool CollectLinePaths(LayoutBlockList tableShapeParser, out ArrayList linePaths, FlowContainer others)
	{
		linePaths = new ArrayList();
		ArrayList group = new ArrayList();
		for (int i = 0; i < tableShapeParser.GroupCount(); i++)
		{
			if (tableShapeParser.GetRow(i).ElementCount() != 1)
			{
				// The numbering column ends at the first row that does not hold exactly one
				// element.
				break;
			}
			ArrayList numbers;
			ListLevel2 pointEntryParse = CreateLevel(tableShapeParser, i, out numbers);
			if (pointEntryParse == null)
			{
				// A row that yields no entry does not close the current group, because
				// continuation is tested against the last entry in the group. Entries A, B and C,
				// where B continues A and C does not continue B, give the groups [A, B] and [C].
				others.Add(tableShapeParser.GetRow(i).GetElement(0));
			}
			else if (group.Count == 0)
			{
				group.Add(pointEntryParse);
			}
			else if (pointEntryParse.IsContinuationOf((ListLevel2)group[group.Count - 1]))
			{
				group.Add(pointEntryParse);
			}
			else
			{
				linePaths.Add(group);
				group = new ArrayList();
				group.Add(pointEntryParse);
			}
		}
		if (group.Count != 0)
		{
			linePaths.Add(group);
		}
		return linePaths.Count != 0;
	}

	/// <summary>
	/// 从行中创建编号项
	/// </summary>
	/// <param name="tableShapeParser">The table shape parser.</param>
	/// <param name="columnIndex">The column index.</param>
	/// <param name="arrayListLinePath">The level numbers.</param>
	private ListLevel2 CreateLevel(LayoutBlockList tableShapeParser, int columnIndex, out ArrayList arrayListLinePath)
	{
		ListLevel2 pointEntryParse = null;
		arrayListLinePath = null;
		// The index is passed to GetRow, so it selects a row. A separator token produces an entry
		// built with the pen width and leaves the number list null, so the extent check below is
		// skipped.
		if (ListLevel2.IsSeparatorToken(tableShapeParser.GetRow(columnIndex).GetElement(0).Text()))
		{
			pointEntryParse = new ListLevel2(tableShapeParser.GetRow(columnIndex).GetElement(0), _penwidth);
		}
		else if (ListLevel2.TryParseLevelNumbers(tableShapeParser.GetRow(columnIndex).GetElement(0).Text(), out arrayListLinePath))
		{
			pointEntryParse = new ListLevel2(tableShapeParser.GetRow(columnIndex).GetElement(0), arrayListLinePath);
		}
		// An entry with any number above 32767 is discarded, which sends its row to the leftover
		// rows.
		if (arrayListLinePath != null && !AllWithinExtent(arrayListLinePath))
		{
			pointEntryParse = null;
		}
		return pointEntryParse;
	}

	/// <summary>
	/// 判断所有数值是否都不超过最大尺寸
	/// </summary>
	private bool AllWithinExtent(ArrayList chartLinePath)
	{
		bool result = true;
		// Each boxed value is unboxed as int. A list [1, 40000] fails at 40000, and an empty list
		// passes.
		foreach (int value in chartLinePath)
		{
			if (value > _mfcmMaxExtent)
			{
				result = false;
				break;
			}
		}
		return result;
	}
}
