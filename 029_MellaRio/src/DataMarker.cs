/*
 * Holds the settings for one data marker in a workbook: a direction, an index and a label, all
 * settable, plus the workbook it belongs to, which is fixed at construction.
 */
using System;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.TemplateMarkers;

internal class DataMarker
{
	private DataMarkerDirection direction;

	private int index;

	private IWorkbook workbook;

	private string label;

	public DataMarkerDirection Direction
	{
		get
		{
			return direction;
		}
		set
		{
			direction = value;
		}
	}

	public int Index
	{
		get
		{
			return index;
		}
		set
		{
			index = value;
		}
	}

	public IWorkbook Workbook
	{
		get
		{
			return workbook;
		}
	}

	public string Label
	{
		get
		{
			return label;
		}
		set
		{
			label = value;
		}
	}

	/// <summary>
	/// The workbook is required, because there is no setter to supply it later; a null book throws
	/// before any field is set.
	/// </summary>
	public DataMarker(IWorkbook book)
	{
		if (book == null)
		{
			throw new ArgumentNullException("book");
		}
		workbook = book;
	}
}
