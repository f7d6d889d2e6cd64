/*
 * Writes a section's settings through the context's MarkupWriter2. WriteSection first collects the
 * section's attributes into a SectionBlocks using ApplySectionAttributes, which stores the result
 * in the blocks field that the other methods read. If a revision was among those attributes, the
 * revision's attributes are collected in the same way and replace the first result. It then writes
 * an element holding blocks.ptn, with the column block from WriteColumns inside it. WriteColumns
 * emits one entry per column through WriteColumn.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Tables;


internal class SectionWriter
{
    /// <summary>
    /// Set by ApplySectionAttributes and read by WriteColumns and WriteColumn, so one of those
    /// calls must come after it.
    /// </summary>
    private SectionBlocks blocks = null;

    private readonly DocumentContext2 context = null;

    internal SectionWriter(DocumentContext2 context)
    {
        this.context = context;
    }

    internal void WriteSection(WelriTec.Section section)
    {
        MarkupWriter2 writer = context.zre();

        ApplySectionAttributes(section, section.SectPr);

        // ApplySectionAttributes creates a fresh SectionBlocks, so after this call blocks holds
        // only the revision's attributes.
        if (blocks.pto != null)
        {
            ApplySectionAttributes(section, blocks.pto.Attributes());
        }

        if (blocks.pth > 0)
        {
            writer.jha(BookmarkStart.b(@"/ez", 13));
            writer.WriteStringValue(BookmarkStart.b(@"zz3z", 13), blocks.ptn);
            WriteColumns();
            writer.jhc(BookmarkStart.b(@"zz|z", 13));
        }
    }

    internal void WriteColumns()
    {
        MarkupWriter2 writer = context.zre();
        writer.jha(BookmarkStart.b(@"{{{{{i", 14));
        writer.WriteStringValue(BookmarkStart.b(@"{{{{{i", 14), blocks.ptj.Count.ToString());

        // When ptm is true, only the single value ptk is written and the per-column entries below
        // are left out.
        if (blocks.ptm)
        {
            writer.WriteStringValue(BookmarkStart.b(@"dz|z{", 14), blocks.ptk);
        }

        if (blocks.ptl)
        {
            writer.jhg(BookmarkStart.b(@"{{{{zz{", 14));
        }

        if (blocks.ptj != null && !blocks.ptm)
        {
            for (int index = 0; index < blocks.ptj.Count; index++)
            {
                WriteColumn(blocks.ptj[index], index);
            }
        }

        writer.jhc(BookmarkStart.b(@"{{{{z{", 14));
    }

    internal void WriteColumn(Column column, int index)
    {
        MarkupWriter2 writer = context.zre();
        float leftSpacing = 0f;
        float rightSpacing = 0f;
        // A column's written width includes half the gap on each side. For three columns of width
        // 100 with spaces 20 and 30, the first gets 100 + 10 = 110, the middle 100 + 10 + 15 = 125
        // and the last 100 + 15 = 115.
        if (index > 0)
        {
            leftSpacing = blocks.ptj[index - 1].Space / 2f;
        }

        if (index < blocks.ptj.Count - 1)
        {
            rightSpacing = (float)column.Space / 2f;
        }

        // A spacing of zero is written as a fixed string instead of being passed through
        // UnitConverter3.nse.
        writer.WriteProperties(BookmarkStart.b(@"{{z{", 12), new string[6]
        {
                    BookmarkStart.b(@"{{z{", 12),
                    string.Format(BookmarkStart.b(@"/{{", 12), UnitConverter3.nsy(column.Width + leftSpacing + rightSpacing)),
                    BookmarkStart.b(@"/}z{", 12),
                    leftSpacing == 0.0 ? BookmarkStart.b(@"/y{", 12) : UnitConverter3.nse(leftSpacing),
                    BookmarkStart.b(@"/{z}", 12),
                    rightSpacing == 0.0 ? BookmarkStart.b(@"/|z{", 12) : UnitConverter3.nse(rightSpacing)
        });
    }

    internal SectionBlocks ApplySectionAttributes(WelriTec.Section section, WordAttrCollection attributes)
    {
        blocks = new SectionBlocks();
        // ptm starts false and stays false unless key 2360 is present.
        blocks.ptm = false;
        for (int i = 0; i < attributes.Count; i++)
        {
            int key = attributes.jcq(i);
            object value = attributes.jcr(i);
            // Null values are skipped and not counted in pth.
            if (value == null)
            {
                continue;
            }

            // pth counts non-null attributes with a recognized key; the default branch undoes the
            // increment for any other key.
            blocks.pth++;
            switch (key)
            {
                case 10010:
                    blocks.pto = (FormatRevision2)value;
                    break;
                case 2380:
                    blocks.ptj = (ColumnCollection)value;
                    break;
                case 2350:
                    blocks.pti = (int)value;
                    break;
                case 2060:
                    blocks.ptl = (bool)value;
                    break;
                case 2360:
                    blocks.ptm = (bool)value;
                    break;
                case 2370:
                    // The integer is divided by 20 before conversion, so a value of 720 is passed
                    // on as 36.
                    blocks.ptk = UnitConverter3.nse((int)value / 20f);
                    break;
                default:
                    blocks.pth--;
                    break;
            }
        }

        // Which of two strings becomes ptn depends only on the document settings test, not on the
        // section's attributes.
        blocks.ptn = context.zrc().Settings.zie().ziw()
            ? BookmarkStart.b(@"|||z|y", 0)
            : BookmarkStart.b(@"{{{{{y", 0);

        // This increment counts ptn itself, so pth is at least 1 on return.
        blocks.pth++;
        return blocks;
    }
}
