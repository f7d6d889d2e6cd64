/*
 * Writes one paragraph, meaning its ParagraphProperties plus an ordered list of ElementWriter
 * entries, into a tree of PropertyWriter nodes. BuildParagraphs is the entry point. It can first
 * wrap the output in a "keep" writer that is shared through a cache in the context. It then writes
 * either one plain body node or a nested outer/inner/line/children structure with a computed
 * indent. WriteFormatting applies formatting for each node that receives it. ResolveTarget follows
 * style chains to find numbering data.
 */
using System;
using System.Collections;
using System.Text;

internal class ParagraphWriter : PropertyBase2
{
	private ParagraphProperties content;

	private ArrayList entries = new ArrayList();

	internal ParagraphWriter()
	{
	}

	public ArrayList Entries
	{
		get
		{
			return entries;
		}
		set
		{
			entries = value;
		}
	}

	public ParagraphProperties Content
	{
		get
		{
			return content;
		}
		set
		{
			content = value;
		}
	}

	public ActionInfo[] GetAttributes()
	{
		return new ActionInfo[0];
	}

	/// <summary>
	/// Content comes first, then every entry in list order. The foreach cast throws if an entry is
	/// not an ElementWriter.
	/// </summary>
	public ActionEntry[] BuildActions()
	{
		ArrayList arrayList = new ArrayList();
		arrayList.Add(new ActionEntry(@"", content));
		foreach (ElementWriter current in entries)
		{
			arrayList.Add(new ActionEntry(@"", current));
		}
		return (ActionEntry[])arrayList.ToArray(typeof(ActionEntry));
	}

	/// <summary>
	/// Recurses through format.annx() links in context.tjo() until a format carries
	/// anny().Borders().ajnk(). It then returns the number read from properties' borders together
	/// with format.anoc(). A chain with no such format ends in the two-element fallback.
	/// </summary>
	internal static string[] ResolveTarget(FormatInfo format, ParagraphProperties properties, DocumentContext2 context)
	{
		if (format.anny() != null)
		{
			if (format.anny().Borders() != null)
			{
				if (format.anny().Borders().ajnk() != null)
				{
					string[] obj = new string[2];
					int num = properties.Borders().ajnk().alvr();
					obj[0] = num.ToString();
					obj[1] = format.anoc();
					return obj;
				}
			}
		}
		if (format.annx() != null)
		{
			return ResolveTarget((FormatInfo)context.tjo()[format.annx().xon()], properties, context);
		}
		return new string[2] { @"", "" };
	}

	/// <summary>
	/// Order matters: context-wide formatting is written first, then the paragraph style's
	/// formatting, then the paragraph's own actions. Each step is skipped when its source is null.
	/// </summary>
	private void WriteFormatting(PropertyWriter writer, DocumentContext2 context)
	{
		FormatInfo format = null;
		if (context.tjk() != null)
		{
			context.tjk().annx(writer, context, "");
		}
		if (content != null)
		{
			if (content.Style() != null)
			{
				format = (FormatInfo)context.tjo()[content.Style().xon()];
			}
		}
		if (format != null)
		{
			format.annx(writer, context, "");
		}
		if (content != null)
		{
			content.WriteActions(writer, context);
		}
	}

	/// <summary>
	/// Requires content to be non-null, because it is dereferenced with no check.
	/// </summary>
	internal void BuildParagraphs(PropertyWriter writer, DocumentContext2 context)
	{
		// The key joins the formatted values of up to four measurements in the order adxk, adxl,
		// adxj, adxi. Paragraphs with equal keys reuse the cached writer from context.tjh(). An
		// At_least spacing rule always creates a new writer, which replaces the cache entry.
		if (content.Keep() != null)
		{
			PropertyWriter keepWriter = new PropertyWriter(@"");
			StringBuilder stringBuilder = new StringBuilder();
			ActionEntry2 item;
			if (content.Keep().adxk() != null)
			{
				item = new ActionEntry2(@"", NumberFormatter.aluz(content.Keep().adxk().anoh()));
				keepWriter.ajmd(item);
				stringBuilder.Append(item.afwl());
			}
			if (content.Keep().adxl() != null)
			{
				item = new ActionEntry2(@"", NumberFormatter.aluz(content.Keep().adxl().anoh()));
				keepWriter.ajmd(item);
				stringBuilder.Append(item.afwl());
			}
			if (content.Keep().adxj() != null)
			{
				item = new ActionEntry2(@"", NumberFormatter.aluz(content.Keep().adxj().xol()));
				keepWriter.ajmd(item);
				stringBuilder.Append(item.afwl());
			}
			if (content.Keep().adxi() != null)
			{
				item = new ActionEntry2(@"", NumberFormatter.aluz(content.Keep().adxi().xol()));
				keepWriter.ajmd(item);
				stringBuilder.Append(item.afwl());
			}
			string key = stringBuilder.ToString();
			if (context.tjh().Contains(key) && (content.Shading() == null || content.Shading().afxb() != LineSpacingRule.WlineSpacingRuleValue.At_least))
			{
				keepWriter = (PropertyWriter)context.tjh()[key];
			}
			else
			{
				keepWriter.ajmd(new ActionEntry2(@"", @""));
				writer.ajmd(PropertyWriter.ajmd(keepWriter));
				context.tjh()[key] = keepWriter;
			}
			// All further output goes into the keep writer instead of the caller's writer.
			writer = keepWriter;
		}
		// Without Borders, a body node is added only when there are entries or a Frame. Otherwise
		// nothing is written.
		if (content.Borders() == null)
		{
			if (Entries.Count > 0 || content.Frame() != null)
			{
				PropertyWriter body = new PropertyWriter(@"");
				writer.ajmd(PropertyWriter.ajmd(body));
				WriteFormatting(body, context);
				foreach (ElementWriter entry in Entries)
				{
					entry.WriteBody(body, context, this);
				}
			}
			return;
		}
		PropertyWriter outer = new PropertyWriter(@"");
		writer.ajmd(PropertyWriter.ajmd(outer));
		PropertyWriter inner = new PropertyWriter(@"");
		outer.ajmd(PropertyWriter.ajmd(inner));
		WriteFormatting(inner, context);
		PropertyWriter line = new PropertyWriter(@"");
		inner.ajmd(PropertyWriter.ajmd(line));
		line.ajmd(new ActionEntry2(@"", @""));
		// The indent comes from the first source present: Spacing().abth(), then a List tab, then
		// a Clear tab, then the list definition.
		float indent;
		CellProperty tab;
		if (content.Spacing() != null && content.Spacing().abth() != null)
		{
			indent = content.Spacing().abth().anoh();
		}
		else if (content.TryFindTab(CellProperty.WtabJCValue.List, out tab))
		{
			indent = tab.qdm().anoh();
		}
		else if (content.TryFindTab(CellProperty.WtabJCValue.Clear, out tab))
		{
			indent = tab.qdm().anoh();
		}
		else
		{
			// This path requires content.Style() to be non-null and its id to exist in
			// context.tjo().
			FormatInfo format = (FormatInfo)context.tjo()[content.Style().xon()];
			string[] target = ResolveTarget(format, content, context);
			string styleId = target[1];
			int level = 0;
			int position = 0;
			if (content.Borders() != null && content.Borders().ajnk() != null)
			{
				// Cell, then list, are looked up by id. The level defaults to 0. The first row at
				// that level supplies the anof() of its last List tab stop, because later stops
				// overwrite earlier ones.
				TableCell cell = (TableCell)context.tjn()[content.Borders().ajnk().alvr()];
				if (content.Borders().ajni() != null)
				{
					level = content.Borders().ajni().alvr();
				}
				if (context.tjm().Contains(cell.apff().alvr()))
				{
					ArrayList rows = ((ItemList)context.tjm()[cell.apff().alvr()]).asad();
					foreach (RowItem row in rows)
					{
						if (row.vkr().alvr() != level)
						{
							continue;
						}
						foreach (CellProperty stop in row.vlg().TabStops())
						{
							if (stop.qdl() == CellProperty.WtabJCValue.List)
							{
								position = stop.qdm().anof();
							}
						}
						break;
					}
				}
			}
			else if (content.Style() != null && content.Borders() != null && content.Borders().ajnk() != null)
			{
				TableCell cell = (TableCell)context.tjn()[content.Borders().ajnk().alvr()];
				ArrayList rows = ((ItemList)context.tjm()[cell.apff().alvr()]).asad();
				foreach (RowItem row in rows)
				{
					if (!(row.vla().xon() == styleId))
					{
						continue;
					}
					foreach (CellProperty stop in row.vlg().TabStops())
					{
						if (stop.qdl() == CellProperty.WtabJCValue.List)
						{
							position = stop.qdm().anof();
						}
					}
					break;
				}
			}
			// Integer division, for example 730 becomes 36.
			if (position != 0)
			{
				position /= 20;
			}
			indent = position;
		}
		line.ajmd(new ActionEntry2(@"", NumberFormatter.aluz(indent)));
		if (content.Spacing() != null)
		{
			content.Spacing().abti(line, context, @"");
		}
		line.ajmd(new ActionEntry2(@"", @""));
		PropertyWriter children = new PropertyWriter(@"");
		line.ajmd(PropertyWriter.ajmd(children));
		foreach (ElementWriter entry in Entries)
		{
			entry.WriteBody(children, context, this);
		}
		// A paragraph with no entries still gets one empty child node.
		if (Entries.Count == 0)
		{
			children.ajmd(PropertyWriter.ajmd(new PropertyWriter(@"")));
		}
	}
}
