/*
 * Holds one axis group of a chart: the axis parent record, an optional position record, up to
 * three axes (category, value, series) and a default-formats collection shared with the chart's
 * other group. Reading starts at an axis parent record and walks its Begin/End block, passing each
 * record to the axis, title, format or plot-area parser, which all advance one shared row index.
 * Serialization writes the records back in a fixed order: axis parent, Begin, position, axes,
 * titles, plot area and formats, End. An axis parent Index of 0 marks the primary group, and
 * m_defaultFormats must be set (EnsureDefaultFormats) before formats are parsed or serialized.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Charts;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;

/// <summary>
/// 图表坐标轴组合类
/// </summary>
internal class ChartAxesGroup : XlsObject
{
	#region Fields

	/// <summary>
	/// Its Index decides primary (0) versus secondary, and IsPrimaryAxisGroup reads it, so it must
	/// be non-null before that method is called.
	/// </summary>
	private AxisParentRecord m_axisParent;
	/// <summary>
	/// Set from a ChartPos record while reading or by InitializeAxes; only the primary group writes
	/// it back.
	/// </summary>
	private ChartPosRecord m_chartPos;
	private XlsChartCategoryAxis m_categoryAxis;
	private XlsChartValueAxis m_valueAxis;
	private XlsChartSeriesAxis m_seriesAxis;
	/// <summary>
	/// 父图表实例
	/// </summary>
	internal XlsChart Chart;
	/// <summary>
	/// The same instance is assigned to both the primary and secondary group of a chart; each group
	/// reads only its own half (PrimaryFormats or SecondaryFormats).
	/// </summary>
	private ChartDefaultFormatsCollection m_defaultFormats;

	#endregion

	#region Methods

	#region Constructors

	internal ChartAxesGroup(IApplicationContext application, object parent)
		: this(application, parent, true)
	{
	}

	/// <summary>
	/// 构造函数
	/// </summary>
	/// <param name="application">Excel 应用</param>
	/// <param name="parent">父对象</param>
	/// <param name="createAxes">是否创建分类轴和数值轴</param>
	internal ChartAxesGroup(IApplicationContext application, object parent, bool createAxes)
		: base(application, parent)
	{
		// Created before the axes because IsPrimaryAxisGroup, called just below, reads its Index.
		m_axisParent = (AxisParentRecord)RecordFactory.CreateRecord(TBIFFRecord.ChartAxisParent);
		if (createAxes)
		{
			m_categoryAxis = new ChartCategoryAxis((ExcelObjectFactory)application, this, AxisType.Category, IsPrimaryAxisGroup());
			m_valueAxis = new ChartValueAxis((ExcelObjectFactory)application, this, AxisType.Value, IsPrimaryAxisGroup());
		}
		if (!IsPrimaryAxisGroup())
			m_axisParent.Index = 1;
		// Fails with ArgumentException when no XlsChart ancestor exists, so this group can only be
		// built inside a chart.
		SetParents();
	}

	#endregion

	/// <summary>
	/// 查找父图表
	/// </summary>
	private void SetParents()
	{
		Chart = (XlsChart)FindParent(typeof(XlsChart));
		if (Chart == null)
			throw new ArgumentException();
	}

	/// <summary>
	/// 读取坐标轴组合的数据记录
	/// </summary>
	/// <param name="records">数据记录</param>
	/// <param name="firstRow">第一行</param>
	internal void ReadChartRecords(IList<BiffRecordRaw> records, ref int firstRow)
	{
		if (records == null)
			throw new ArgumentNullException("records");

		// firstRow must point at the axis parent record; it replaces the record made in the
		// constructor.
		m_axisParent = (AxisParentRecord)records[firstRow];
		firstRow++;
		BiffRecordRaw record = records[firstRow];
		record.CheckTypeCode(TBIFFRecord.Begin);
		firstRow++;
		// Counts only this group's block; nested Begin blocks are skipped whole, so the loop stops
		// at the first End it reaches at this level.
		int depth = 1;

		while (depth != 0)
		{
			record = records[firstRow];
			TBIFFRecord code = record.TypeCode;

			switch (code)
			{
				case TBIFFRecord.ChartChartFormat:
					ParseChartFormat(records, ref firstRow);
					break;
				case TBIFFRecord.ChartAxis:
					ParseAxis(records, ref firstRow);
					break;
				case TBIFFRecord.ChartText:
					ParseAxisTitle(records, ref firstRow);
					break;
				case TBIFFRecord.Begin:
					// The -1 offsets the increment at the end of the loop, so the next pass starts
					// at the index the skip returned.
					firstRow = BiffRecordRaw.SkipBeginEndBlock(records, firstRow) - 1;
					break;
				case TBIFFRecord.End:
					depth--;
					break;
				case TBIFFRecord.ChartPlotArea:
					// The plot area constructor reads its own records and advances firstRow.
					ChartPlotArea plotArea = new ChartPlotArea((ExcelObjectFactory)ReservedHandle, Chart, records, ref firstRow);
					// Only a ChartPos record met earlier in this block is applied here; one found
					// after the plot area is stored but not copied onto it during this read.
					if (m_chartPos != null)
					{
						plotArea.X = m_chartPos.X;
						plotArea.IsXMode = true;
						plotArea.Y = m_chartPos.Y;
						plotArea.IsYMode = true;
						plotArea.Width = m_chartPos.Width;
						plotArea.Height = m_chartPos.Height;
					}
					Chart.PlotArea = plotArea;
					break;
				case TBIFFRecord.ChartPos:
					m_chartPos = (ChartPosRecord)record;
					break;
				default:
					break;
			}

			// After the closing End this moves past it, so the caller resumes at the record after
			// the block.
			firstRow++;
		}
	}

	/// <summary>
	/// 读取坐标轴
	/// </summary>
	/// <param name="records">数据记录</param>
	/// <param name="firstRow">第一行</param>
	private void ParseAxis(IList<BiffRecordRaw> records, ref int firstRow)
	{
		if (records == null)
			throw new ArgumentNullException("records");

		BiffRecordRaw record = records[firstRow];
		record.CheckTypeCode(TBIFFRecord.ChartAxis);
		ChartAxisRecord axisRecord = (ChartAxisRecord)records[firstRow];

		// The axis record's type picks the slot to fill; each axis is told whether it belongs to
		// the primary group, and an unknown type throws.
		switch (axisRecord.AxisType)
		{
			case ChartAxisRecord.ChartAxisType.CategoryAxis:
				m_categoryAxis = new ChartCategoryAxis((ExcelObjectFactory)ReservedHandle, this, records, ref firstRow, m_axisParent.Index == 0);
				break;
			case ChartAxisRecord.ChartAxisType.ValueAxis:
				m_valueAxis = new ChartValueAxis((ExcelObjectFactory)ReservedHandle, this, records, ref firstRow, m_axisParent.Index == 0);
				break;
			case ChartAxisRecord.ChartAxisType.SeriesAxis:
				m_seriesAxis = new ChartSeriesAxis((ExcelObjectFactory)ReservedHandle, this, records, ref firstRow, m_axisParent.Index == 0);
				break;
			default:
				throw new ArgumentOutOfRangeException();
		}

		// Steps back one so the loop's increment lands on the index the axis parser left.
		firstRow--;
	}

	/// <summary>
	/// 读取坐标轴标题
	/// </summary>
	/// <param name="records">数据记录</param>
	/// <param name="firstRow">第一行</param>
	private void ParseAxisTitle(IList<BiffRecordRaw> records, ref int firstRow)
	{
		if (records == null)
			throw new ArgumentNullException("records");

		XlsChartTextArea textArea = new ChartTextArea((ExcelObjectFactory)ReservedHandle, this);
		// Parse returns the index after the text block; -1 again offsets the loop's increment.
		firstRow = textArea.Parse(records, firstRow) - 1;
		ObjectTextLinkType linkType = textArea.ObjectLink.LinkType;

		// The title goes to the axis its link type names; if that axis is null or the link is
		// another kind, the parsed title is not attached.
		switch (linkType)
		{
			case ObjectTextLinkType.YAxis:
				if (m_valueAxis != null)
					m_valueAxis.SetTitle(textArea);
				break;
			case ObjectTextLinkType.XAxis:
				if (m_categoryAxis != null)
					m_categoryAxis.SetTitle(textArea);
				break;
			case ObjectTextLinkType.ZAxis:
				if (m_seriesAxis != null)
					m_seriesAxis.SetTitle(textArea);
				break;
		}
	}

	/// <summary>
	/// 读取 ChartFormat 记录
	/// </summary>
	/// <param name="records">数据记录</param>
	/// <param name="firstRow">第一行</param>
	private void ParseChartFormat(IList<BiffRecordRaw> records, ref int firstRow)
	{
		if (records == null)
			throw new ArgumentNullException("records");

		// Throws NullReferenceException if m_defaultFormats was never set, since it is
		// dereferenced without a check.
		XlsChartFormatCollection formatCollection = IsPrimaryAxisGroup() ? m_defaultFormats.PrimaryFormats : m_defaultFormats.SecondaryFormats;
		XlsChartFormat chartFormat = new XlsChartFormat((ExcelObjectFactory)ReservedHandle, formatCollection);
		chartFormat.Parse(records, ref firstRow);
		formatCollection.Add(chartFormat, false);

		firstRow--;
	}

	/// <summary>
	/// 序列化坐标轴组合
	/// </summary>
	/// <param name="records">数据记录</param>
	public void SerializeRecords(RecordArrayList records)
	{
		if (records == null)
			throw new ArgumentNullException("records");
		if (m_axisParent == null)
			return;

		// The series axis and its title are written only for chart types listed in
		// DEF_SUPPORT_SERIES_AXIS and only in the primary group.
		bool supportsSeriesAxis = Array.IndexOf<ExcelChartType>(XlsChart.DEF_SUPPORT_SERIES_AXIS, Chart.ChartType) != -1;
		// Adds a clone of the record rather than the field itself.
		records.AddRecord((IRecordStorage)m_axisParent.Clone());
		records.AddRecord(RecordFactory.CreateRecord(TBIFFRecord.Begin));

		if (m_chartPos != null && IsPrimaryAxisGroup())
			records.AddRecord((IRecordStorage)m_chartPos.Clone());

		if (m_categoryAxis != null)
			m_categoryAxis.SerializeDataToList(records);
		if (m_valueAxis != null)
			m_valueAxis.SerializeDataToList(records);
		if (m_seriesAxis != null && m_axisParent.Index == 0 && supportsSeriesAxis)
			m_seriesAxis.SerializeDataToList(records);

		// All axis records are written before any axis title.
		if (m_categoryAxis != null)
			m_categoryAxis.SerializeTitle(records);
		if (m_valueAxis != null)
			m_valueAxis.SerializeTitle(records);
		if (m_seriesAxis != null && m_axisParent.Index == 0 && supportsSeriesAxis)
			m_seriesAxis.SerializeTitle(records);

		if (IsPrimaryAxisGroup())
		{
			// The plot area is written only once per chart, inside the primary group, ahead of its
			// formats.
			Chart.SerializePlotArea(records);
			m_defaultFormats.PrimaryFormats.SerializeDataToList(records);
		}
		else
		{
			m_defaultFormats.SecondaryFormats.SerializeDataToList(records);
		}

		records.AddRecord(RecordFactory.CreateRecord(TBIFFRecord.End));
	}

	/// <summary>
	/// Creates the record when missing, so callers always get a non-null record.
	/// </summary>
	internal AxisParentRecord GetChartAxisParent()
	{
		if (m_axisParent == null)
			m_axisParent = (AxisParentRecord)RecordFactory.CreateRecord(TBIFFRecord.ChartAxisParent);
		return m_axisParent;
	}

	public XlsChartFormatCollection GetFormats()
	{
		if (IsPrimaryAxisGroup())
			return m_defaultFormats.PrimaryFormats;
		return m_defaultFormats.SecondaryFormats;
	}

	public bool IsPrimaryAxisGroup()
	{
		return m_axisParent.Index == 0;
	}

	public XlsChartCategoryAxis GetCategoryAxis()
	{
		return m_categoryAxis;
	}

	public void SetCategoryAxis(XlsChartCategoryAxis value)
	{
		m_categoryAxis = value;
	}

	public XlsChartValueAxis GetValueAxis()
	{
		return m_valueAxis;
	}

	public void SetValueAxis(XlsChartValueAxis value)
	{
		m_valueAxis = value;
	}

	public XlsChartSeriesAxis GetSeriesAxis()
	{
		return m_seriesAxis;
	}

	public void SetSeriesAxis(XlsChartSeriesAxis value)
	{
		m_seriesAxis = value;
	}

	internal XlsChart GetParentChart()
	{
		object parent = FindParent(typeof(XlsChart));
		if (parent == null)
			throw new ArgumentException();
		return parent as XlsChart;
	}

	public ChartDefaultFormatsCollection GetDefaultFormats()
	{
		return m_defaultFormats;
	}

	/// <summary>
	/// 创建默认格式集合
	/// </summary>
	public void EnsureDefaultFormats()
	{
		// One collection is built from both parent axes of the chart and handed to both, so the
		// two groups share it.
		ChartDefaultFormatsCollection defaultFormats = new ChartDefaultFormatsCollection(ReservedHandle, GetParentChart().PrimaryParentAxis, GetParentChart().SecondaryParentAxis);
		GetParentChart().PrimaryParentAxis.m_defaultFormats = defaultFormats;
		GetParentChart().SecondaryParentAxis.m_defaultFormats = defaultFormats;
		// For a newly built chart one format is seeded into the primary list; while the workbook
		// loads, formats come from ParseChartFormat instead.
		if (!Chart.ParentWorkbook.Loading)
		{
			XlsChartFormat chartFormat = new XlsChartFormat((ExcelObjectFactory)ReservedHandle, defaultFormats.PrimaryFormats);
			defaultFormats.PrimaryFormats.Add(chartFormat, false);
		}
	}

	/// <summary>
	/// 初始化次坐标轴组合
	/// </summary>
	/// <param name="createAxes">是否创建分类轴和数值轴</param>
	public void InitializeAxes(bool createAxes)
	{
		// Turns this group into a secondary group: Index 1 and a new ChartPos record; existing
		// axes are kept and only missing ones are created when createAxes is true.
		m_axisParent = (AxisParentRecord)RecordFactory.CreateRecord(TBIFFRecord.ChartAxisParent);
		m_axisParent.Index = 1;
		m_chartPos = (ChartPosRecord)RecordFactory.CreateRecord(TBIFFRecord.ChartPos);
		if (createAxes)
		{
			if (m_categoryAxis == null)
				m_categoryAxis = new ChartCategoryAxis((ExcelObjectFactory)ReservedHandle, this, AxisType.Category, false);
			if (m_valueAxis == null)
				m_valueAxis = new ChartValueAxis((ExcelObjectFactory)ReservedHandle, this, AxisType.Value, false);
		}
	}

	public ChartAxesGroup Clone(object parent, Dictionary<int, int> hashNewNames, Dictionary<string, string> dicNewSheetNames)
	{
		// MemberwiseClone shares every reference, so the lines below replace the records, formats
		// and axes; SetParents then points Chart at the new parent's chart.
		ChartAxesGroup clone = (ChartAxesGroup)MemberwiseClone();
		clone.SetParent(parent);
		clone.SetParents();
		clone.m_axisParent = (AxisParentRecord)ArrayCloner.CloneObject(m_axisParent);
		clone.m_chartPos = (ChartPosRecord)ArrayCloner.CloneObject(m_chartPos);

		// A primary clone copies its own formats; a secondary clone reuses the collection of the
		// new chart's primary group and adds its secondary formats to it, so the primary group has
		// to be cloned first.
		if (IsPrimaryAxisGroup())
		{
			if (m_defaultFormats != null)
				clone.m_defaultFormats = m_defaultFormats.CloneForPrimary(clone);
		}
		else if (m_defaultFormats != null)
		{
			clone.m_defaultFormats = clone.GetParentChart().PrimaryParentAxis.GetDefaultFormats();
			m_defaultFormats.CloneForSecondary(clone.m_defaultFormats, clone);
		}

		// Each axis is cloned with the new group as its parent, so the cloned axes refer to the
		// clone rather than this group.
		if (m_seriesAxis != null)
			clone.m_seriesAxis = (XlsChartSeriesAxis)m_seriesAxis.Clone(clone, hashNewNames, dicNewSheetNames);
		if (m_valueAxis != null)
			clone.m_valueAxis = (XlsChartValueAxis)m_valueAxis.Clone(clone, hashNewNames, dicNewSheetNames);
		if (m_categoryAxis != null)
			clone.m_categoryAxis = (XlsChartCategoryAxis)m_categoryAxis.Clone(clone, hashNewNames, dicNewSheetNames);

		return clone;
	}

	/// <summary>
	/// 清除所有坐标轴的网格线
	/// </summary>
	public void ClearGridLines()
	{
		// Turns off major and minor grid lines on each axis that exists; null axes are skipped.
		if (m_categoryAxis != null)
		{
			m_categoryAxis.HasMajorGridLines = false;
			m_categoryAxis.HasMinorGridLines = false;
		}
		if (m_valueAxis != null)
		{
			m_valueAxis.HasMajorGridLines = false;
			m_valueAxis.HasMinorGridLines = false;
		}
		if (m_seriesAxis != null)
		{
			m_seriesAxis.HasMajorGridLines = false;
			m_seriesAxis.HasMinorGridLines = false;
		}
	}

	/// <summary>
	/// Each existing axis sets flags in the shared usedItems array; the same three axes are visited
	/// by UpdateAllReferenceIndexes below.
	/// </summary>
	internal void MarkAllUsedReferences(bool[] usedItems)
	{
		if (m_valueAxis != null)
			m_valueAxis.MarkUsedReferences(usedItems);
		if (m_categoryAxis != null)
			m_categoryAxis.MarkUsedReferences(usedItems);
		if (m_seriesAxis != null)
			m_seriesAxis.MarkUsedReferences(usedItems);
	}

	internal void UpdateAllReferenceIndexes(int[] arrUpdatedIndexes)
	{
		if (m_valueAxis != null)
			m_valueAxis.UpdateReferenceIndexes(arrUpdatedIndexes);
		if (m_categoryAxis != null)
			m_categoryAxis.UpdateReferenceIndexes(arrUpdatedIndexes);
		if (m_seriesAxis != null)
			m_seriesAxis.UpdateReferenceIndexes(arrUpdatedIndexes);
	}

	/// <summary>
	/// true clears the category axis and false clears the value axis; the series axis is never
	/// removed here.
	/// </summary>
	internal void RemoveAxis(bool isCategoryAxis)
	{
		if (isCategoryAxis)
		{
			m_categoryAxis = null;
			return;
		}
		m_valueAxis = null;
	}

	#endregion Methods
}
