/*
 * Turns a section's attributes into a ColumnGroup and writes it. WriteSection builds that state
 * from SectPr and rebuilds it from a revision's attributes when one is present. It then writes a
 * wrapping element whose body comes from WriteColumns, which writes either one shared value or one
 * element per column. The columnGroup field is the state these methods share, so BuildSectionState
 * must run before WriteColumns or WriteColumn.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;


internal class SectionWriter
{
	private ColumnGroup columnGroup;

	private readonly DocumentContext3 context;

	internal SectionWriter(DocumentContext3 context)
	{
		this.context = context;
	}

	internal void WriteSection(Section section)
	{
		ContentWriter2 writer = this.context.zta();
		this.BuildSectionState(section, section.SectPr);
		if (this.columnGroup.pvj != null)
		{
			// BuildSectionState starts from a new ColumnGroup, so this call replaces the state
			// read from SectPr rather than merging with it.
			this.BuildSectionState(section, this.columnGroup.pvj.abwg());
		}
		if (this.columnGroup.pvc > 0)
		{
			writer.jii(BookmarkStart.b("", 10));
			writer.pwl(BookmarkStart.b("", 10), this.columnGroup.pvi);
			this.WriteColumns();
			writer.jik(BookmarkStart.b("", 10));
		}
	}

	internal void WriteColumns()
	{
		ContentWriter2 writer = this.context.zta();
		writer.jii(BookmarkStart.b("", 2));
		writer.pwl(BookmarkStart.b("", 2), this.columnGroup.pve.Count.ToString());
		if (this.columnGroup.pvh)
		{
			writer.pwl(BookmarkStart.b("", 2), this.columnGroup.pvf);
		}
		if (this.columnGroup.pvg)
		{
			writer.jio(BookmarkStart.b("", 2));
		}
		if (this.columnGroup.pve != null && !this.columnGroup.pvh)
		{
			for (int i = 0; i < this.columnGroup.pve.Count; i++)
			{
				this.WriteColumn(this.columnGroup.pve[i], i);
			}
		}
		writer.jik(BookmarkStart.b("", 2));
	}

	internal void WriteColumn(Column column, int index)
	{
		float num = 0f;
		float num2 = 0f;
		if (index > 0)
		{
			// Each gap between columns is split in half between its two neighbours. With two
			// columns and a first Space of 36, column 0 is written as its width plus 18 with right
			// value 18, and column 1 as its width plus 18 with left value 18. The outer edges get
			// no half-gap.
			num = this.columnGroup.pve[index - 1].Space / 2f;
		}
		if (index < this.columnGroup.pve.Count - 1)
		{
			num2 = column.Space / 2f;
		}
		ContentWriter2 writer = this.context.zta();
		writer.pwg(BookmarkStart.b("", 18), new object[]
		{
			BookmarkStart.b("", 18),
			string.Format(BookmarkStart.b("", 18), UnitConverter3.nut((double)(column.Width + num + num2))),
			BookmarkStart.b("", 18),
			(num == 0f) ? BookmarkStart.b("", 18) : UnitConverter3.ntz(num),
			BookmarkStart.b("", 18),
			(num2 == 0f) ? BookmarkStart.b("", 18) : UnitConverter3.ntz(num2)
		});
	}

	internal ColumnGroup BuildSectionState(Section section, WordAttrCollection attributes)
	{
		string text;
		this.columnGroup = new ColumnGroup();
		this.columnGroup.pvh = false;
		for (int i = 0; i < attributes.Count; i++)
		{
			// pvc counts non-null attributes with a recognised key; for any other key, the default
			// case takes the increment back.
			int num = attributes.jdy(i);
			object obj = attributes.jdz(i);
			if (obj != null)
			{
				this.columnGroup.pvc++;
				switch (num)
				{
				case 2060:
					this.columnGroup.pvg = (bool)obj;
					break;
				case 2350:
					this.columnGroup.pvd = (int)obj;
					break;
				case 2360:
					this.columnGroup.pvh = (bool)obj;
					break;
				case 2370:
					// The stored integer is divided by 20 before conversion, so 720 becomes 36.
					this.columnGroup.pvf = UnitConverter3.ntz((int)obj / 20f);
					break;
				case 2380:
					this.columnGroup.pve = (ColumnCollection)obj;
					break;
				case 10010:
					this.columnGroup.pvj = (FormatRevision2)obj;
					break;
				default:
					this.columnGroup.pvc--;
					break;
				}
			}
		}
		if (this.context.zsy().Settings.zka().zks())
		{
			text = BookmarkStart.b("", 1);
		}
		else
		{
			text = BookmarkStart.b("", 1);
		}
		this.columnGroup.pvi = text;
		// The extra count covers pvi, which is set on every call.
		this.columnGroup.pvc++;
		return this.columnGroup;
	}
}
