/// <summary>
/// Writes a whole document through a MarkupWriter taken from the shared context, with separate
/// writers for comments, form fields and shapes built on that same context. RenderSections emits a
/// fixed run of header output and a title block, then has the context visit the body of every
/// section, and finally closes the document with LeaveDocument. UpdateAll makes the comment, shape
/// and form-field writers finish their output unless the context reports channel value 7.
/// </summary>
internal class SectionRenderer
{
	private readonly MarkupWriter writer;

	private readonly DocumentContext2 context;

	private readonly CommentWriter commentWriter;

	private readonly FormFieldWriter formFieldWriter;

	private readonly ShapeExporter shapeExporter;

	internal SectionRenderer(DocumentContext2 context)
	{
		this.context = context;
		// The writer is fetched once here and reused by every header call in RenderSections, so
		// all of that output goes to the same target.
		writer = context.zry(WelriTec.BookmarkStart.b("", 15));
		commentWriter = new CommentWriter(this.context);
		formFieldWriter = new FormFieldWriter(this.context);
		shapeExporter = new ShapeExporter(this.context);
	}

	internal void RenderSections()
	{
		// These twenty calls repeat the same method with identical arguments, and all of them run
		// before WriteTitleBlock, so their output comes ahead of the title block.
		writer.jhj().aeyt(WelriTec.BookmarkStart.b("", 3), WelriTec.BookmarkStart.b("", 3));
		writer.jhj().aeyt(WelriTec.BookmarkStart.b("", 3), WelriTec.BookmarkStart.b("", 3));
		writer.jhj().aeyt(WelriTec.BookmarkStart.b("", 3), WelriTec.BookmarkStart.b("", 3));
		writer.jhj().aeyt(WelriTec.BookmarkStart.b("", 3), WelriTec.BookmarkStart.b("", 3));
		writer.jhj().aeyt(WelriTec.BookmarkStart.b("", 3), WelriTec.BookmarkStart.b("", 3));
		writer.jhj().aeyt(WelriTec.BookmarkStart.b("", 3), WelriTec.BookmarkStart.b("", 3));
		writer.jhj().aeyt(WelriTec.BookmarkStart.b("", 3), WelriTec.BookmarkStart.b("", 3));
		writer.jhj().aeyt(WelriTec.BookmarkStart.b("", 3), WelriTec.BookmarkStart.b("", 3));
		writer.jhj().aeyt(WelriTec.BookmarkStart.b("", 3), WelriTec.BookmarkStart.b("", 3));
		writer.jhj().aeyt(WelriTec.BookmarkStart.b("", 3), WelriTec.BookmarkStart.b("", 3));
		writer.jhj().aeyt(WelriTec.BookmarkStart.b("", 3), WelriTec.BookmarkStart.b("", 3));
		writer.jhj().aeyt(WelriTec.BookmarkStart.b("", 3), WelriTec.BookmarkStart.b("", 3));
		writer.jhj().aeyt(WelriTec.BookmarkStart.b("", 3), WelriTec.BookmarkStart.b("", 3));
		writer.jhj().aeyt(WelriTec.BookmarkStart.b("", 3), WelriTec.BookmarkStart.b("", 3));
		writer.jhj().aeyt(WelriTec.BookmarkStart.b("", 3), WelriTec.BookmarkStart.b("", 3));
		writer.jhj().aeyt(WelriTec.BookmarkStart.b("", 3), WelriTec.BookmarkStart.b("", 3));
		writer.jhj().aeyt(WelriTec.BookmarkStart.b("", 3), WelriTec.BookmarkStart.b("", 3));
		writer.jhj().aeyt(WelriTec.BookmarkStart.b("", 3), WelriTec.BookmarkStart.b("", 3));
		writer.jhj().aeyt(WelriTec.BookmarkStart.b("", 3), WelriTec.BookmarkStart.b("", 3));
		writer.jhj().aeyt(WelriTec.BookmarkStart.b("", 3), WelriTec.BookmarkStart.b("", 3));
		writer.WriteTitleBlock();
		// The formatted line goes out through zsf() rather than the writer field, and only when
		// fkl() on zsc() returns true.
		if (context.zsc().fkl())
		{
			context.zsf().jhj().aeyx(string.Format(WelriTec.BookmarkStart.b("奤䋞夀䌂䋄夆䌈匊弌夎匐帒嘔崖夘䌚帜", 3), WelriTec.BookmarkStart.b("", 3)));
		}
		// This call receives the same zsd() object whose Sections are walked next, and it runs
		// before any section body is visited.
		context.__n5feceb66ffc86f38d952786c(context.zsd());
		foreach (WelriTec.Section section in context.zsd().Sections)
		{
			// A NoBreak section is wrapped: jhn and pvq run before its body is visited and jhp
			// runs after, so each opening pair is matched by one closing call around the same
			// body.
			if (section.BreakCode == WelriTec.SectionBreakType.NoBreak)
			{
				context.zsf().jhn(WelriTec.BookmarkStart.b("", 3));
				context.zsf().pvq(WelriTec.BookmarkStart.b("", 3), context.zuc());
			}
			// The context itself is the visitor, so anything it writes for the body lands between
			// the NoBreak wrapper calls when they apply.
			section.Body.Accept(context);
			if (section.BreakCode == WelriTec.SectionBreakType.NoBreak)
			{
				context.zsf().jhp(WelriTec.BookmarkStart.b("", 3));
			}
		}
		((DocumentVisitor)context).LeaveDocument(context.zsd());
	}

	internal WriteResult UpdateAll()
	{
		// When zsj() equals channel value 7 none of the three writers run; both paths return the
		// default WriteResult, so the result does not show which path was taken.
		if (context.zsj() == (Channel)7)
		{
			return default(WriteResult);
		}
		// The comment writer runs first, then the shape exporter, then the form-field writer.
		commentWriter.abrs();
		shapeExporter.ahdw();
		formFieldWriter.WriteEnd();
		return default(WriteResult);
	}
}
