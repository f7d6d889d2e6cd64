/*
 * Loads a workbook from a file or stream. DocumentSaver clears the workbook, then reads in a fixed
 * order into a shared WorkbookContext2: entries are copied, elements are parsed, worksheets are
 * read once without and once with the second-pass flag, and sheet elements are read between the
 * two passes. ExpressionWriter folds labelled child expressions, looked up by key in a Hashtable,
 * into one cached string. LayoutNode2 tests index runs for adjacency and emptiness.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class ExpressionWriter
{
	internal string Text;

	internal ArrayList Children;

	internal ExpressionWriter(string text, ArrayList children)
	{
		this.Text = text;
		this.Children = children;
	}

	/// <summary>
	/// Each child's SecondLabel keys into expressions, and a missing key yields null, which throws
	/// here. Up to three child renderings are joined with ';' and followed by ';'. Then '@' is
	/// added when weight reaches 3, and otherwise the old Text is added. For example, "A" and "B"
	/// with weight 2 and Text "x" give "A;B;x".
	/// </summary>
	internal string Render(Hashtable expressions)
	{
		if (this.Children == null)
		{
			return this.Text;
		}
		if (this.Children.Count == 0)
		{
			return this.Text;
		}
		string first = null;
		string second = null;
		string third = null;
		int weight = 0;
		for (int index = 0; index < this.Children.Count; index++)
		{
			LabelTriple label = (LabelTriple)this.Children[index];
			if (label.FirstLabel.Equals(RecordTableEnumerator.b("", 5)))
			{
				first = ((ExpressionWriter)expressions[label.SecondLabel]).Render(expressions);
				weight++;
			}
			if (label.FirstLabel.Equals(RecordTableEnumerator.b("", 5)))
			{
				first = ((ExpressionWriter)expressions[label.SecondLabel]).Render(expressions);
				weight += 2;
			}
			else if (label.FirstLabel.Equals(RecordTableEnumerator.b("", 5)))
			{
				second = ((ExpressionWriter)expressions[label.SecondLabel]).Render(expressions);
				weight++;
			}
			else if (label.FirstLabel.Equals(RecordTableEnumerator.b("", 5)))
			{
				third = ((ExpressionWriter)expressions[label.SecondLabel]).Render(expressions);
				weight++;
			}
		}
		StringBuilder builder = new StringBuilder();
		if (first != null)
		{
			builder.Append(first);
		}
		if (second != null)
		{
			if (builder.Length > 0)
			{
				builder.Append(';');
			}
			builder.Append(second);
		}
		if (third != null)
		{
			if (builder.Length > 0)
			{
				builder.Append(';');
			}
			builder.Append(third);
		}
		if (builder.Length > 0)
		{
			builder.Append(';');
		}
		if (weight >= 3)
		{
			builder.Append('@');
		}
		else
		{
			builder.Append(this.Text);
		}
		// The result is cached and Children is cleared, so later calls return this text without
		// recursing.
		this.Text = builder.ToString();
		this.Children = null;
		return this.Text;
	}
}

internal class LayoutNode2
{
	/// <summary>
	/// This is true only when Bounds exists, Left equals StartIndex and Top equals EndIndex. With a
	/// null Bounds, both this method and HasMoreRuns return false.
	/// </summary>
	internal bool IsFirstInRun()
	{
		if (this.Bounds == null)
		{
			return false;
		}
		if (this.Bounds.Left != this.StartIndex)
		{
			return false;
		}
		return this.Bounds.Top == this.EndIndex;
	}

	internal bool HasMoreRuns()
	{
		if (this.Bounds == null)
		{
			return false;
		}
		if (this.Bounds.Left != this.StartIndex)
		{
			return true;
		}
		return this.Bounds.Top != this.EndIndex;
	}

	/// <summary>
	/// Without Bounds the run is inclusive: EndIndex 4 with Length 3 gives 6.
	/// </summary>
	internal int LastIndex()
	{
		if (this.Bounds != null)
		{
			return this.Bounds.Bottom;
		}
		return this.EndIndex + this.Length - 1;
	}

	/// <summary>
	/// The other node must directly follow this run and carry nothing. For example, this node has
	/// EndIndex 4 and Length 3, and the other has EndIndex 7.
	/// </summary>
	internal bool CanMergeWith(Allocator allocator, LayoutNode2 other)
	{
		if (this.StartIndex != other.StartIndex)
		{
			return false;
		}
		if (this.EndIndex + this.Length != other.EndIndex)
		{
			return false;
		}
		if (!other.IsCollapsed())
		{
			return false;
		}
		return this.Depth == other.Depth;
	}

	/// <summary>
	/// This is true only when there is no non-empty Scanner and no Bounds, Sibling, entries, Parent
	/// or Children.
	/// </summary>
	internal bool IsCollapsed()
	{
		if (this.Scanner != null && !this.Scanner.IsEmptyString())
		{
			return false;
		}
		if (this.Bounds != null)
		{
			return false;
		}
		if (this.Sibling != null)
		{
			return false;
		}
		if (this.Entries != null && this.Entries.Count > 0)
		{
			return false;
		}
		if (this.Parent != null)
		{
			return false;
		}
		return this.Children == null;
	}

	internal int StartIndex;

	internal int EndIndex;

	internal Cell Scanner;

	internal ArrayList Entries;

	internal RectangleBounds Bounds;

	internal LayoutNode2[] Children;

	internal Hyperlink Sibling;

	internal CellEntry2 Parent;

	internal int Length = 1;

	internal int Depth = -1;
}

internal class DocumentSaver
{
	/// <summary>
	/// The workbook is reset before any read, so the load starts from a cleared state.
	/// </summary>
	internal DocumentSaver(Workbook2 workbook)
	{
		this.workbook = workbook;
		this.context = new WorkbookContext2(workbook);
		workbook.Reset();
		workbook.Sheets().rhq();
	}

	internal void SaveToFile(string path)
	{
		FileStream fileStream = null;
		try
		{
			// The file is opened read-only, and other handles may still read or write it.
			fileStream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
			this.SaveToStream(fileStream);
		}
		finally
		{
			if (fileStream != null)
			{
				fileStream.Close();
			}
		}
	}

	internal void SaveToStream(Stream stream)
	{
		this.SaveDocument(RecordTable6.fdk(stream));
	}

	internal void SaveDocument(RecordTable6 table)
	{
		this.table = table;
		// The table is set on the context before any reader is built from that context.
		this.context.Options = table;
		try
		{
			EntryContentLoader loader = new EntryContentLoader(table, this.workbook);
			loader.CopyEntries();
			this.ParseElements();
			this.ReadWorksheets(false);
			this.ReadSheets();
			this.ReadWorksheets(true);
		}
		finally
		{
			// The table is released even when a read step throws.
			this.table.ffj();
		}
	}

	private void ReadWorksheets(bool secondPass)
	{
		SheetXmlParser parser = new SheetXmlParser(this.workbook, this.context, secondPass);
		parser.ReadWorksheet(this.table);
	}

	private void ReadSheets()
	{
		SheetXmlReader2 reader = new SheetXmlReader2(this.context);
		reader.ReadSheetElement(this.table);
	}

	private void ParseElements()
	{
		WorksheetReader2 reader = new WorksheetReader2(this.context);
		reader.ParseElements(this.table);
	}

	internal static XmlTextReader OpenXmlReader(RecordTable6 table, string name)
	{
		return XmlElementSerializer.OpenXmlReader(table, name);
	}

	private Workbook2 workbook;

	private RecordTable6 table;

	private WorkbookContext2 context;
}
