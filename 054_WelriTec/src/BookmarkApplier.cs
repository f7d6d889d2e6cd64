/// <summary>
/// Casts the item at index in the context's paragraph to NamedSpan, ignores it if it has no name,
/// and otherwise passes its name and length to the context.
/// </summary>
internal class BookmarkApplier : ElementWriterBase
{
	protected override void Apply(ContextNode context, int index)
	{
		ParagraphNode paragraph = context.ᜏ();

		NamedSpan span = (NamedSpan)paragraph.ᜀ().ᜊ(index);

		if (span.Name == null)
			return;

		if (span.Name == WelriTec.BookmarkStart.b("", 0))
			context.ᜀ(true);

		context.ᜆ().ᜀ(span.Name, span.Length);
	}
}
