/*
 * Collects writer callbacks (pages, paragraphs, shapes, tables, rows, cells, text, images and
 * vector graphics) into an in-memory ItemList tree. Save then walks that tree with a
 * DocumentVisitor into a DocumentArchive loaded from a template and writes the archive to the
 * output stream. Initialize must run before any EndPage, and StartPage must come before anything
 * that adds to currentPage. Every length is multiplied by the scale set by the latest StartPage.
 * Table, row and cell nesting is tracked by "current" fields plus stacks, while vector paths are
 * grouped, rasterized to PNG and added as floating images.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

/// <summary>
/// Callbacks with empty bodies, such as BeginDocument, StartList or SetColumn, leave the tree
/// unchanged, and GetNestingLevel always reports 0.
/// </summary>
internal class DocumentStream : IDocumentWriter
{
	/// <summary>
	/// Receives page-level children until EndPage adds it to items; EndPage does not clear it.
	/// </summary>
	private GeometryBounds currentPage;
	private TableSource currentTable;
	/// <summary>
	/// A ScaleHolder serves as a row here; its ScaleFactor holds the scaled row height.
	/// </summary>
	private ScaleHolder currentRow;
	/// <summary>
	/// An ObservableSettings serves as a cell; Ratio holds its scaled width and Items its
	/// paragraphs and nested tables.
	/// </summary>
	private ObservableSettings currentCell;
	private ShapeNode currentShape;
	private Paragraph2 currentParagraph;
	/// <summary>
	/// lastParagraph and lastRow remember the latest paragraph and finished row, so StartTable
	/// knows where to put the spacing above a table.
	/// </summary>
	private Paragraph2 lastParagraph;
	private ScaleHolder lastRow;
	private ItemList items;
	private DocumentHost host;
	private Stream output;
	/// <summary>
	/// These stacks hold the enclosing table, cell and row while a nested one is open, and are
	/// popped in the matching End call.
	/// </summary>
	private Stack tableStack = new Stack();
	private Stack cellStack = new Stack();
	private Stack rowStack = new Stack();
	/// <summary>
	/// Factor from FitToMaximumSize, applied to all later lengths until the next StartPage.
	/// </summary>
	private float scale = 1f;

	internal DocumentStream(DocumentHost host, Stream output)
	{
		this.output = output;
		this.host = host;
	}

	public DocumentHost Host
	{
		get { return host; }
		set { host = value; }
	}

	public Stream Output
	{
		get { return output; }
		set { output = value; }
	}

	public void Initialize()
	{
		items = new ItemList();
	}

	public void Save()
	{
		DocumentArchive archive = new DocumentArchive();
		// The template comes from the InstanceProvider singleton and is cast to Stream before
		// loading.
		archive.Load((Stream)InstanceProvider.GetInstance().GetTemplate());
		TableLoader loader = new TableLoader();
		loader.Bind(archive);
		DocumentVisitor visitor = new DocumentVisitor(loader, archive, host);
		// The tree is visited before Commit, and the loader is released only after Commit and
		// before the archive is written to output.
		items.Accept(visitor);
		archive.Commit();
		loader.Release(archive);
		archive.CommitStream(output);
	}

	public void BeginDocument()
	{
	}

	public void EndDocument()
	{
	}

	public void WriteInfo(string name, string value)
	{
	}

	public void BeginBody()
	{
	}

	public void WriteFormat(FormatContainer format, float size, int index)
	{
	}

	public int GetNestingLevel()
	{
		return 0;
	}

	public void EndBody()
	{
	}

	/// <summary>
	/// Scales a page so its longer side is at most 1584 while keeping the aspect ratio, and stores
	/// the factor in scale. Example: 3168 x 2000 becomes 1584 x 1000 with scale 0.5. Pages within
	/// the limit get scale 1.
	/// </summary>
	private void FitToMaximumSize(ref float width, ref float height)
	{
		// Reset first so that a small page does not inherit the factor of an earlier, larger page.
		scale = 1f;
		if (height > 1584f || width > 1584f)
		{
			// A square page takes the else branch, which gives the same result as the width
			// branch.
			if (width > height)
			{
				float ratio = height / width;
				scale = 1584f / width;
				width = 1584f;
				height = 1584f * ratio;
			}
			else
			{
				float ratio = width / height;
				scale = 1584f / height;
				height = 1584f;
				width = 1584f * ratio;
			}
		}
	}

	public void StartPage(float width, float height)
	{
		FitToMaximumSize(ref width, ref height);
		GeometryBounds page = new GeometryBounds();
		// The fitted width goes through SetLeft and the fitted height through SetTop.
		page.SetLeft(width);
		page.SetTop(height);
		currentPage = page;
	}

	public void StartPage(float width, float height, AttributeCollection attributes)
	{
		FitToMaximumSize(ref width, ref height);
		GeometryBounds page = new GeometryBounds();
		page.SetLeft(width);
		page.SetTop(height);
		// Margins are set only when PageMarginMode is nonzero: LeftMargin goes to SetRight,
		// RightMargin to SetBottom, TopMargin to SetWidth, and SetHeight is 0.
		if ((int)host.ConversionOptions().PageMarginMode() != 0)
		{
			page.SetRight((float)attributes.GetAttribute(FormatAttributeEnum.LeftMargin) * scale);
			page.SetBottom((float)attributes.GetAttribute(FormatAttributeEnum.RightMargin) * scale);
			page.SetWidth((float)attributes.GetAttribute(FormatAttributeEnum.TopMargin) * scale);
			page.SetHeight(0f);
		}
		currentPage = page;
	}

	public void EndPage()
	{
		// items is created in Initialize, so without it this throws; each call adds the page
		// again, even if it is unchanged.
		items.Items().Add(currentPage);
	}

	public void StartParagraph(float leftIndent, float rightIndent, float firstLineIndent, float spaceBefore)
	{
		// A paragraph outside any row clears lastRow, so a following table's top spacing goes to
		// this paragraph and not to an earlier row.
		if (lastRow != null && currentRow == null)
		{
			lastRow = null;
		}
		Paragraph2 paragraph = new Paragraph2();
		paragraph.SetLeftIndent(leftIndent * scale);
		paragraph.SetRightIndent(rightIndent * scale);
		paragraph.SetFirstLineIndent(firstLineIndent * scale);
		paragraph.SetSpaceBefore(spaceBefore * scale);
		// Unlike the attribute overload, this one never adds the paragraph to an open shape.
		currentParagraph = paragraph;
		lastParagraph = currentParagraph;
	}

	/// <summary>
	/// The bounds are ignored.
	/// </summary>
	public void StartParagraph(AttributeCollection attributes, RectangleF bounds)
	{
		StartParagraph(attributes);
	}

	public void StartParagraph(AttributeCollection attributes)
	{
		if (lastRow != null && currentRow == null)
		{
			lastRow = null;
		}
		Paragraph2 paragraph = new Paragraph2();
		// Each attribute is optional and keeps the Paragraph2 default when absent: TopMargin sets
		// the first-line indent, BottomMargin the space before and TabPosition the space after;
		// alignment is not scaled.
		if (attributes.HasAttribute(FormatAttributeEnum.LeftMargin))
		{
			paragraph.SetLeftIndent((float)attributes.GetAttribute(FormatAttributeEnum.LeftMargin) * scale);
		}
		if (attributes.HasAttribute(FormatAttributeEnum.RightMargin))
		{
			paragraph.SetRightIndent((float)attributes.GetAttribute(FormatAttributeEnum.RightMargin) * scale);
		}
		if (attributes.HasAttribute(FormatAttributeEnum.TopMargin))
		{
			paragraph.SetFirstLineIndent((float)attributes.GetAttribute(FormatAttributeEnum.TopMargin) * scale);
		}
		if (attributes.HasAttribute(FormatAttributeEnum.BottomMargin))
		{
			paragraph.SetSpaceBefore((float)attributes.GetAttribute(FormatAttributeEnum.BottomMargin) * scale);
		}
		if (attributes.HasAttribute(FormatAttributeEnum.TabPosition))
		{
			paragraph.SetSpaceAfter((float)attributes.GetAttribute(FormatAttributeEnum.TabPosition) * scale);
		}
		if (attributes.HasAttribute(FormatAttributeEnum.HorizontalAlignment))
		{
			paragraph.SetAlignment((HorizontalAlignmentEnum)attributes.GetAttribute(FormatAttributeEnum.HorizontalAlignment));
		}
		if (attributes.HasAttribute(FormatAttributeEnum.LineInterval))
		{
			paragraph.SetLineSpacing((float)attributes.GetAttribute(FormatAttributeEnum.LineInterval) * scale);
		}
		currentParagraph = paragraph;
		// Inside a shape the paragraph joins the shape at once, and WriteTextCore then fills it
		// with runs without splitting.
		if (currentShape != null)
		{
			currentShape.GetShapes().Add(currentParagraph);
		}
		lastParagraph = currentParagraph;
	}

	public void EndParagraph()
	{
		// Only currentParagraph is cleared; lastParagraph still points at it for StartTable.
		currentParagraph = null;
	}

	public void StartShape(RectangleF bounds)
	{
		// Every component of the bounds is scaled, position as well as size.
		ShapeNode shape = new ShapeNode(new RectangleF
		{
			X = bounds.X * scale,
			Y = bounds.Y * scale,
			Width = bounds.Width * scale,
			Height = bounds.Height * scale
		});
		currentShape = shape;
	}

	public void EndShape()
	{
		// Without an open shape this does nothing; a shape reaches the page only here, together
		// with its paragraphs.
		if (currentShape != null)
		{
			currentPage.GetChildItems().Add(currentShape);
			currentShape = null;
		}
	}

	public void StartList(ListType listType, string text)
	{
	}

	public void EndList()
	{
	}

	public void StartTable(AttributeCollection attributes)
	{
		// A table's TopMargin becomes space above it: added to the last row's height (row 20,
		// spacing 6 gives 26), or else replacing the last paragraph's space before.
		if (attributes.HasAttribute(FormatAttributeEnum.TopMargin))
		{
			float spacing = (float)attributes.GetAttribute(FormatAttributeEnum.TopMargin) * scale;
			if (lastRow != null)
			{
				lastRow.ScaleFactor(lastRow.ScaleFactor() + spacing);
			}
			else if (lastParagraph != null)
			{
				lastParagraph.SetSpaceBefore(spacing);
			}
		}
		TableSource table = new TableSource();
		// A table started inside a cell is nested, and the outer table is saved so EndTable can
		// restore it.
		if (currentCell != null)
		{
			tableStack.Push(currentTable);
			table.SetNested(true);
		}
		currentTable = table;
	}

	public void EndTable()
	{
		// A nested table goes into the enclosing cell; a table with no open cell goes to the page.
		if (tableStack.Count > 0 && currentCell != null)
		{
			currentCell.Items().Add(currentTable);
			currentTable = (TableSource)tableStack.Pop();
		}
		else
		{
			currentPage.GetChildItems().Add(currentTable);
			currentTable = null;
		}
	}

	public void StartRow(float height, AttributeCollection attributes)
	{
		ScaleHolder row = new ScaleHolder();
		// The stack always exists, so the previous current row (null at top level) is pushed each
		// time and EndRow restores it.
		if (rowStack != null)
		{
			rowStack.Push(currentRow);
		}
		row.ScaleFactor(height * scale);
		currentRow = row;
	}

	public void EndRow()
	{
		// lastRow is set before the previous row is restored, so StartTable sees the row that just
		// ended.
		lastRow = currentRow;
		if (currentTable != null)
		{
			currentTable.GetRows().Add(currentRow);
		}
		if (rowStack.Count > 0)
		{
			currentRow = (ScaleHolder)rowStack.Pop();
		}
		else
		{
			currentRow = null;
		}
	}

	public void StartCell(float width, AttributeCollection attributes, bool visible)
	{
		ObservableSettings cell = new ObservableSettings();
		// Cells nest like tables: the outer cell waits on cellStack until EndCell.
		if (currentCell != null)
		{
			cellStack.Push(currentCell);
		}
		cell.Ratio(width * scale);
		cell.Visible(visible);
		currentCell = cell;
	}

	public void EndCell()
	{
		// The cell joins the row open at EndCell time, and then the outer cell, or null, becomes
		// current again.
		if (currentRow != null)
		{
			currentRow.Items().Add(currentCell);
		}
		if (cellStack.Count > 0)
		{
			currentCell = (ObservableSettings)cellStack.Pop();
		}
		else
		{
			currentCell = null;
		}
	}

	public void SetColumn(int index, AttributeCollection attributes)
	{
	}

	private void AppendRuns(string text, FontMetrics font, string fontName, float fontSize, bool bold, bool italic, Color color, int position, Paragraph2 paragraph)
	{
		// Inside a cell carriage returns become spaces, because a cell paragraph holds one line.
		if (currentCell != null)
		{
			text = text.Replace('\r', ' ');
		}
		// Each bidirectional segment becomes its own ReportItem whose Selected flag holds the
		// right-to-left state.
		ArrayList runs = BidiTextUtil.SplitRuns(text);
		foreach (BidiTextUtil.TextSegment segment in runs)
		{
			ReportItem item = new ReportItem();
			item.Label = segment.Text();
			item.Selected = segment.IsRtl();
			// With a FontMetrics the scaled size is written back into that font object, so later
			// reads of font.Size see the scaled value.
			if (font != null)
			{
				fontSize = font.Size() * scale;
				item.Owner = font;
				font.Size(fontSize);
			}
			else
			{
				// Without a font object the name, scaled size, bold and italic come from the
				// parameters.
				item.Details.SetFontName(fontName);
				item.Details.SetFontSize(fontSize * scale);
				item.Details.SetBold(bold);
				item.Details.SetItalic(italic);
			}
			item.Tint = color;
			paragraph.GetChildren().Add(item);
		}
	}

	private void WriteTextCore(string text, FontMetrics font, string fontName, float fontSize, bool bold, bool italic, Color color, int position)
	{
		// Inside a shape, or when text begins with a carriage return, the whole text goes unsplit
		// into currentParagraph; outside a shape that paragraph is then added to the page.
		if (currentShape != null || text.IndexOf('\r') == 0)
		{
			AppendRuns(text, font, fontName, fontSize, bold, italic, color, position, currentParagraph);
			if (currentShape == null)
			{
				currentPage.GetChildItems().Add(currentParagraph);
			}
			return;
		}
		// Otherwise each carriage-return piece becomes its own paragraph: "A\rB" gives "A" and
		// "B", and a trailing return gives an empty last piece.
		string[] lines = text.Split('\r');
		for (int i = 0; i < lines.Length; i++)
		{
			if (i == 0)
			{
				// The first piece may continue the last paragraph in the cell or page when that
				// paragraph's Parent is currentParagraph, so consecutive runs of one paragraph
				// join.
				Paragraph2 previous = null;
				if (currentCell != null)
				{
					if (currentCell.Items().Count > 0)
					{
						previous = currentCell.Items()[currentCell.Items().Count - 1] as Paragraph2;
					}
				}
				else if (currentPage.GetChildItems().Count > 0)
				{
					previous = currentPage.GetChildItems()[currentPage.GetChildItems().Count - 1] as Paragraph2;
				}
				if (previous != null && ReferenceEquals(previous.Parent, currentParagraph))
				{
					AppendRuns(lines[i], font, fontName, fontSize, bold, italic, color, position, previous);
					continue;
				}
			}
			// Each piece gets a paragraph built from currentParagraph, which the Parent check
			// above uses to detect continuation.
			Paragraph2 paragraph = new Paragraph2(currentParagraph);
			// All pieces but the last lose their space before; the first piece's value is then
			// recomputed below.
			if (i != lines.Length - 1)
			{
				paragraph.SetSpaceBefore(0f);
			}
			if (i == 0)
			{
				if (font != null)
				{
					// Symbol writers pass a font object, so its CapHeight replaces the zero
					// fontSize.
					fontSize = font.CapHeight();
				}
				// Line spacing of at least twice the font size adds the font size to the space
				// before: spacing 30 with size 12 adds 12, while spacing 20 adds nothing.
				float spaceBefore = paragraph.GetLineSpacing() < fontSize * 2f ? paragraph.GetSpaceBefore() : paragraph.GetSpaceBefore() + fontSize;
				paragraph.SetSpaceBefore(spaceBefore);
				// The first piece then gets zero line spacing; later pieces keep the copied value.
				paragraph.SetLineSpacing(0f);
			}
			if (i > 0 && lines.Length > 1)
			{
				// Continuation pieces start flush, without the first-line indent.
				paragraph.SetFirstLineIndent(0f);
			}
			if (currentCell != null)
			{
				// In a cell a nonempty piece gets a return appended, which AppendRuns turns into a
				// space: "A" becomes "A ".
				if (lines[i].Length != 0)
				{
					AppendRuns(lines[i] + '\r', font, fontName, fontSize, bold, italic, color, position, paragraph);
				}
				else
				{
					AppendRuns("", font, fontName, fontSize, bold, italic, color, position, paragraph);
				}
				currentCell.Items().Add(paragraph);
			}
			else
			{
				AppendRuns(lines[i], font, fontName, fontSize, bold, italic, color, position, paragraph);
				currentPage.GetChildItems().Add(paragraph);
			}
			lastParagraph = paragraph;
		}
	}

	public void WriteRun(string text, string fontName, float fontSize, bool bold, bool italic, Color color, int position)
	{
		// Run, field and hyperlink text take the same path, with no font object.
		WriteTextCore(text, null, fontName, fontSize, bold, italic, color, position);
	}

	public void WriteField(string text, string fontName, float fontSize, bool bold, bool italic, Color color, int position)
	{
		WriteTextCore(text, null, fontName, fontSize, bold, italic, color, position);
	}

	public void WriteHyperlink(string text, string fontName, float fontSize, bool bold, bool italic, Color color, int position)
	{
		WriteTextCore(text, null, fontName, fontSize, bold, italic, color, position);
	}

	public void WriteSymbolRun(string text, FontMetrics font, Color color, int position)
	{
		// Symbol variants pass the FontMetrics with an empty font name and zero size, so the font
		// object supplies the size.
		WriteTextCore(text, font, "", 0f, false, false, color, position);
	}

	public void WriteSymbolField(string text, FontMetrics font, Color color, int position)
	{
		WriteTextCore(text, font, "", 0f, false, false, color, position);
	}

	public void WriteSymbolHyperlink(string text, FontMetrics font, Color color, int position)
	{
		WriteTextCore(text, font, "", 0f, false, false, color, position);
	}

	public void WriteImage(PointF position, SizeF size, byte[] data, bool keepAspectRatio, bool isFloating, bool isPicture, AttributeCollection attributes)
	{
		OrderedElement image = new OrderedElement();
		// Size and position are scaled, and the image always goes to the page, even while a cell
		// or shape is open.
		image.SetSize(new SizeF(size.Width * scale, size.Height * scale));
		image.SetData(data);
		image.SetKeepAspectRatio(keepAspectRatio);
		image.SetIsFloating(isFloating);
		image.SetIsPicture(isPicture);
		// attributes may be null; ZId, when present, becomes the image's Order.
		if (attributes != null && attributes.HasAttribute(FormatAttributeEnum.ZId))
		{
			image.Order = (int)attributes.GetAttribute(FormatAttributeEnum.ZId);
		}
		image.SetPosition(new PointF(position.X * scale, position.Y * scale));
		currentPage.GetChildItems().Add(image);
	}

	/// <summary>
	/// Each candidate merges into the first result group it overlaps, and passes repeat until none
	/// merges, because grown bounds can reach groups passed over earlier. Example: A 0..10, B
	/// 20..30, C 5..25 on x: pass one keeps B and grows A to 0..25, pass two merges B. Requires at
	/// least one group.
	/// </summary>
	private void MergeOverlappingGroups(ref ArrayList groups)
	{
		ArrayList result = new ArrayList();
		bool mergedAny = false;
		result.Add(groups[0]);
		for (int i = 1; i < groups.Count; i++)
		{
			PathGroup candidate = groups[i] as PathGroup;
			bool merged = false;
			for (int j = 0; j < result.Count; j++)
			{
				PathGroup existing = result[j] as PathGroup;
				RectangleF overlap = existing.Bounds;
				overlap.Intersect(candidate.Bounds);
				// An intersection with zero width or height counts as empty, so rectangles that
				// only share an edge stay apart.
				if (!overlap.IsEmpty)
				{
					existing.Merge(candidate);
					mergedAny = true;
					merged = true;
					break;
				}
			}
			if (!merged)
			{
				result.Add(candidate);
			}
		}
		if (mergedAny)
		{
			groups = result;
			MergeOverlappingGroups(ref groups);
		}
	}

	/// <summary>
	/// Builds one group per visible path with its transformed bounds, merges overlapping groups and
	/// rasterizes each one as an image.
	/// </summary>
	private void RenderPaths(PathGeometry2[] paths, int zIndex)
	{
		if (paths.Length == 0)
		{
			return;
		}
		ArrayList groups = new ArrayList();
		for (int index = 0; index < paths.Length; index++)
		{
			PathBuilder3 builder = new PathBuilder3();
			paths[index].Traverse(builder);
			// A path without an effect gets the identity matrix, which GetBounds needs below.
			if (TransformMatrix.AreEqual(paths[index].Effect(), null))
			{
				paths[index].Effect(new TransformMatrix(1f, 0f, 0f, 1f, 0f, 0f));
			}
			RectangleF clipBounds = default(RectangleF);
			bool clipped = false;
			if (paths[index] != null)
			{
				for (ChartSeriesElement parent = paths[index].GetParent() as ChartSeriesElement; parent != null; parent = parent.GetParent() as ChartSeriesElement)
				{
					PathGeometry2 clipPath = parent.GetClipPath();
					if (clipPath == null)
					{
						continue;
					}
					PathBuilder3 clipBuilder = new PathBuilder3();
					clipPath.Traverse(clipBuilder);
					// The clip path's own effect, when set, replaces the parent's effect instead
					// of combining with it.
					TransformMatrix clipMatrix = new TransformMatrix(1f, 0f, 0f, 1f, 0f, 0f);
					if (TransformMatrix.NotEqual(parent.Effect(), null))
					{
						clipMatrix = parent.Effect();
					}
					if (TransformMatrix.NotEqual(clipPath.Effect(), null))
					{
						clipMatrix = clipPath.Effect();
					}
					RectangleF bounds = clipBuilder.Path().GetBounds(TransformHelper.ToSystemMatrix(clipMatrix));
					// Clip paths from several ancestors intersect, so only the area inside all of
					// them remains.
					if (clipped)
					{
						clipBounds.Intersect(bounds);
					}
					else
					{
						clipBounds = bounds;
						clipped = true;
					}
				}
			}
			RectangleF pathBounds = builder.Path().GetBounds(TransformHelper.ToSystemMatrix(paths[index].Effect()));
			PathGroup group = new PathGroup();
			group.Indices.Add(index);
			bool visible = true;
			if (clipped)
			{
				if (pathBounds.IntersectsWith(clipBounds))
				{
					pathBounds.Intersect(clipBounds);
				}
				else
				{
					// A path entirely outside its clip area is left out of all groups and never
					// painted.
					visible = false;
				}
			}
			if (visible)
			{
				group.Bounds = pathBounds;
				groups.Add(group);
			}
		}
		// MergeOverlappingGroups replaces the reference it is given, so it works on a copy of the
		// list.
		ArrayList merged = (ArrayList)groups.Clone();
		if (merged.Count > 0)
		{
			MergeOverlappingGroups(ref merged);
		}
		PdfPagePainter painter = new PdfPagePainter();
		foreach (PathGroup group in merged)
		{
			RectangleF bounds = group.Bounds;
			bool canRetry = true;
			// Each group is first rendered at twice the size; on OutOfMemoryException it is
			// rendered again at normal size, unless its PNG was already saved, in which case the
			// exception is rethrown.
			try
			{
				RenderGroup(paths, group, bounds, 2, painter, ref canRetry, zIndex);
			}
			catch (OutOfMemoryException)
			{
				if (!canRetry)
				{
					throw;
				}
				RenderGroup(paths, group, bounds, 1, painter, ref canRetry, zIndex);
			}
			// Each merged group takes the next z-index after the one before.
			zIndex++;
		}
	}

	public void WriteGraphic(ChartSeriesElement element, Hashtable zOrder)
	{
		PathCollector collector = new PathCollector();
		// The collector gathers every path with its ancestors' transforms already appended to its
		// effect.
		element.Traverse(collector);
		int start = 0;
		PathGeometry2[] paths = collector.GetPaths();
		for (int index = 0; index < paths.Length; index++)
		{
			// Paths are split into runs of consecutive z-order values that differ by at most 1: z
			// 3,4,5,9,10 gives runs starting at 3 and 9. zOrder needs an entry for every path,
			// because unboxing a missing one throws.
			if (index != paths.Length - 1 && (int)zOrder[paths[index + 1]] - (int)zOrder[paths[index]] <= 1)
			{
				continue;
			}
			PathGeometry2[] run = new PathGeometry2[index - start + 1];
			Array.Copy(paths, start, run, 0, run.Length);
			RenderPaths(run, (int)zOrder[paths[start]]);
			start = index + 1;
		}
	}

	private void RenderGroup(PathGeometry2[] paths, PathGroup group, RectangleF bounds, int resolutionFactor, PdfPagePainter painter, ref bool canRetry, int zIndex)
	{
		// Inflating by 1 on each side keeps an edge margin and makes the bitmap at least 2 by 2.
		bounds.Inflate(1f, 1f);
		using (Bitmap bitmap = new Bitmap((int)(bounds.Width * resolutionFactor), (int)(bounds.Height * resolutionFactor), PixelFormat.Format32bppArgb))
		{
			bitmap.SetResolution(96 * resolutionFactor, 96 * resolutionFactor);
			using (Graphics graphics = Graphics.FromImage(bitmap))
			{
				// The 0.75 scale with a matching offset maps the inflated bounds' top-left corner
				// to the bitmap origin.
				graphics.Transform = new Matrix(0.75f, 0f, 0f, 0.75f, -bounds.X * 0.75f, -bounds.Y * 0.75f);
				// Indices are sorted so paths paint in collection order whatever order merging
				// left them in.
				group.Indices.Sort(new Comparer(CultureInfo.CurrentCulture));
				foreach (int index in group.Indices)
				{
					painter.PaintWithPageScale((PathElement2)paths[index], graphics);
				}
				using (MemoryStream stream = new MemoryStream())
				{
					bitmap.Save(stream, ImageFormat.Png);
					// Once the PNG is saved a retry is no longer allowed, so a later
					// OutOfMemoryException is rethrown.
					canRetry = false;
					AttributeCollection attributes = new AttributeCollection();
					attributes.SetAttribute(FormatAttributeEnum.ZId, zIndex);
					WriteImage(new PointF(bounds.X, bounds.Y), new SizeF(bounds.Width, bounds.Height), stream.ToArray(), true, true, true, attributes);
				}
			}
		}
	}

	/// <summary>
	/// A rectangle together with the indices of the paths in the RenderPaths array that it covers.
	/// </summary>
	private class PathGroup
	{
		private RectangleF bounds;
		private ArrayList indices = new ArrayList();

		internal RectangleF Bounds
		{
			get { return bounds; }
			set { bounds = value; }
		}

		internal ArrayList Indices
		{
			get { return indices; }
		}

		internal void Merge(PathGroup other)
		{
			// Merging takes the union rectangle and appends the other group's indices.
			bounds = RectangleF.FromLTRB(Math.Min(bounds.Left, other.Bounds.Left), Math.Min(bounds.Top, other.Bounds.Top), Math.Max(bounds.Right, other.Bounds.Right), Math.Max(bounds.Bottom, other.Bounds.Bottom));
			indices.AddRange(other.indices);
		}
	}

	/// <summary>
	/// Visitor that stacks each chart element's effect, or identity, while inside it and bakes the
	/// combined stack into every path it visits.
	/// </summary>
	internal class PathCollector : Dispatcher
	{
		private Stack matrices = new Stack();
		private ArrayList paths = new ArrayList();

		internal PathGeometry2[] GetPaths()
		{
			return (PathGeometry2[])paths.ToArray(typeof(PathGeometry2));
		}

		public override void Visit(ChartSeriesElement element)
		{
			TransformMatrix matrix;
			if (TransformMatrix.NotEqual(element.Effect(), null))
			{
				matrix = element.Effect();
			}
			else
			{
				matrix = new TransformMatrix(1f, 0f, 0f, 1f, 0f, 0f);
			}
			matrices.Push(matrix);
		}

		public override void EndVisit(ChartSeriesElement element)
		{
			// The count check leaves an EndVisit without a matching Visit harmless.
			if (matrices.Count > 0)
			{
				matrices.Pop();
			}
		}

		private TransformMatrix GetCurrentMatrix()
		{
			TransformMatrix result = new TransformMatrix(1f, 0f, 0f, 1f, 0f, 0f);
			// Stack enumeration runs from the top, so the innermost element's matrix is applied
			// first and the outermost last.
			foreach (TransformMatrix matrix in matrices)
			{
				result.Multiply(matrix, MatrixOrder.Append);
			}
			return result;
		}

		public override void Visit(PathGeometry2 path)
		{
			TransformMatrix matrix = GetCurrentMatrix();
			if (TransformMatrix.AreEqual(path.Effect(), null))
			{
				path.Effect(new TransformMatrix(1f, 0f, 0f, 1f, 0f, 0f));
			}
			// The path's own effect is changed in place by appending the ancestor transforms, so
			// later users of the path see the combined matrix.
			path.Effect().Multiply(matrix, MatrixOrder.Append);
			paths.Add(path);
		}
	}
}
