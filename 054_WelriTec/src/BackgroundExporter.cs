/// <summary>
/// Reads a section's attributes into a SectionSettings snapshot and writes that snapshot as nested
/// markup. WriteSection calls LoadSectionInfo on the section's own properties and reloads from the
/// nested options when they are present. It then writes the description and the column block.
/// WriteColumns and WriteColumn read the shared settings field, so LoadSectionInfo must have run
/// first.
/// </summary>
internal class BackgroundExporter
{
	private SectionSettings settings;

	private readonly DocumentContext2 context;

	internal BackgroundExporter(DocumentContext2 A_0)
	{
		context = A_0;
	}

	internal void WriteSection(WelriTec.Section section)
	{
		MarkupWriter writer = context.zsf();
		LoadSectionInfo(section, (WelriTec.Formatting.WordAttrCollection)section.SectPr);
		if (settings.options != null)
		{
			// LoadSectionInfo builds a fresh SectionSettings, so from here on only the options'
			// own attributes reach the output.
			LoadSectionInfo(section, settings.options.GetAttributes());
		}
		if (settings.startIndex > 0)
		{
			writer.jhn(WelriTec.BookmarkStart.b("", 10));
			writer.pvq(WelriTec.BookmarkStart.b("", 10), settings.description);
			WriteColumns();
			writer.jhp(WelriTec.BookmarkStart.b("", 10));
		}
	}

	internal void WriteColumns()
	{
		MarkupWriter writer = context.zsf();
		writer.jhn(WelriTec.BookmarkStart.b("", 4));
		writer.pvq(WelriTec.BookmarkStart.b("", 4), settings.columns.Count.ToString());
		if (settings.isLocked)
		{
			writer.pvq(WelriTec.BookmarkStart.b("", 4), settings.caption);
		}
		if (settings.isVisible)
		{
			writer.jht(WelriTec.BookmarkStart.b("", 4));
		}
		if (settings.columns != null && !settings.isLocked)
		{
			for (int i = 0; i < settings.columns.Count; i++)
			{
				WriteColumn(settings.columns[i], i);
			}
		}
		writer.jhp(WelriTec.BookmarkStart.b("", 4));
	}

	internal void WriteColumn(WelriTec.Column column, int index)
	{
		// Half of each shared gap is added on either side of a column. Three columns of width 100
		// and Space 36 give 118, 136 and 118. The left half comes from the previous column's Space
		// and the right half from this column's own.
		float leftSpace = 0f;
		float rightSpace = 0f;
		if (index > 0)
		{
			leftSpace = settings.columns[index - 1].Space / 2f;
		}
		if (index < settings.columns.Count - 1)
		{
			rightSpace = column.Space / 2f;
		}
		MarkupWriter writer = context.zsf();
		writer.pvl(WelriTec.BookmarkStart.b("", 1), new object[6]
		{
			WelriTec.BookmarkStart.b("", 1),
			string.Format(WelriTec.BookmarkStart.b("", 1), UnitConverter4.nty(column.Width + leftSpace + rightSpace)),
			WelriTec.BookmarkStart.b("", 1),
			(leftSpace == 0f) ? WelriTec.BookmarkStart.b("", 1) : UnitConverter4.nte(leftSpace),
			WelriTec.BookmarkStart.b("", 1),
			(rightSpace == 0f) ? WelriTec.BookmarkStart.b("", 1) : UnitConverter4.nte(rightSpace)
		});
	}

	internal SectionSettings LoadSectionInfo(WelriTec.Section section, WelriTec.Formatting.WordAttrCollection attributes)
	{
		settings = new SectionSettings();
		settings.isLocked = false;
		// Null values are skipped, and unknown keys undo their increment, so startIndex counts
		// only the recognised non-null attributes.
		for (int i = 0; i < attributes.Count; i++)
		{
			int key = attributes.jdd(i);
			object value = attributes.jde(i);
			if (value == null)
			{
				continue;
			}
			settings.startIndex++;
			switch (key)
			{
			case 2060:
				settings.isVisible = (bool)value;
				break;
			case 2350:
				settings.endIndex = (int)value;
				break;
			case 2360:
				settings.isLocked = (bool)value;
				break;
			case 2370:
				// The integer is divided by 20 before conversion, so 720 becomes 36.
				settings.caption = UnitConverter4.nte((int)value / 20f);
				break;
			case 2380:
				settings.columns = (WelriTec.Collections.ColumnCollection)value;
				break;
			case 10010:
				settings.options = (FormatRevision2)value;
				break;
			default:
				settings.startIndex--;
				break;
			}
		}
		settings.description = context.zsd().Settings.zjf().zjx() ? WelriTec.BookmarkStart.b("", 11) : WelriTec.BookmarkStart.b("", 11);
		// startIndex therefore ends one above that count, so it is at least 1.
		settings.startIndex++;
		return settings;
	}
}
