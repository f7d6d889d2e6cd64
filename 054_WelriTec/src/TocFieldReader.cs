/*
 * Reads a table-of-contents or index field from the reader held by the context. ReadField picks
 * the field type from the keyword kept on the context's field state and may push a cloned no-break
 * section. It then walks the field's child elements through ReadFieldContent and ReadEntry, and
 * reads the field's attributes. A section pushed in ReadField is popped again at its end, so the
 * two matching tests on the stored value must stay in step.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using System.Collections.Generic;

internal class TocFieldReader
{
	private TocFieldReader()
	{
	}

	internal static bool ReadField(sprᢵ context, DocumentObject container, sprᤌ source)
	{
		context.ᜀ(new aae());
		context.ᜉ().ᜄ(context.ijs().ᜭ());
		context.ᜉ().ᜁ(string.Format(BookmarkStart.b("", 13), context.ᜉ().ᜆ()));
		string fieldKeyword = context.ᜉ().ᜆ();
		// Only two keywords are recognised. Any other value sets the flag, consumes the field's
		// content without typing the field, and returns false to the caller.
		if (fieldKeyword == BookmarkStart.b("", 13))
		{
			context.ᜉ().ᜀ(FieldType.FieldTOC);
			context.ᜉ().ᜀ(BookmarkStart.b("", 13));
		}
		else if (fieldKeyword == BookmarkStart.b("", 13))
		{
			context.ᜉ().ᜀ(FieldType.FieldIndex);
			context.ᜉ().ᜀ(BookmarkStart.b("", 13));
		}
		else
		{
			context.ᜉ().ᜀ(true);
			ReadFieldContent(context, container);
			return false;
		}
		wj reader = context.ijs();
		context.ᜉ().ᜅ(reader.ᜀ(BookmarkStart.b("", 13), (string)null));
		// When this test holds, a copy of the source section with its break set to none is pushed
		// onto the context's section stack for the span of the field.
		if (sprᮾ.ᜋ(context.ᜉ().ᜈ()))
		{
			Section section = source.ᜁ().Clone();
			section.SectPr.ᜀ(SectionBreakType.NoBreak);
			sprᡯ bookmark = (sprᡯ)context.ᜇ().ᜀ(context.ᜉ().ᜈ(), BookmarkStart.b("", 13), context.ᜌ());
			if (bookmark != null && bookmark.ᜁ() != null)
			{
				acr sectPr = (acr)section.SectPr.Clone();
				((FormatBase)sectPr).ᜀ((FormatBase)section.SectPr);
			}
			context.ᜢ().Push(section);
			context.ᜇ(true);
		}
		ReadFieldContent(context, container);
		ReadFieldAttributes(context);
		// A null container falls back to the body of the document's last section.
		if (container == null)
		{
			container = context.ijr().LastSection.Body;
		}
		List<DocumentObject> paragraphs = container.GetChildElements(DocumentObjectType.Paragraph, false);
		// A container with no paragraphs gets a new paragraph created on the document.
		if (paragraphs.Count == 0)
		{
			new Paragraph(context.ijr());
		}
		else
		{
			Paragraph lastParagraph = (Paragraph)paragraphs[paragraphs.Count - 1];
		}
		// This repeats the test used for the push above, so every push is matched by this pop.
		if (sprᮾ.ᜋ(context.ᜉ().ᜈ()))
		{
			context.ᜄ(true);
			context.ᜢ().Pop();
		}
		return true;
	}

	internal static void ReadFieldAttributes(sprᢵ context)
	{
		wj reader = context.ijs();
		// Steps through the current element's attributes, and attributes with no name are passed
		// over.
		while (reader.ᜧ())
		{
			string name = reader.ᜭ();
			if (name == null)
			{
				continue;
			}
			if (name == BookmarkStart.b("", 19))
			{
				context.ᜉ().ᜃ(reader.ᜪ());
			}
			else if (name == BookmarkStart.b("", 19))
			{
				context.ᜉ().ᜅ(reader.ᜪ());
			}
		}
	}

	private static void ReadFieldContent(sprᢵ context, DocumentObject container)
	{
		wj reader = context.ijs();
		// Loops over child elements until the end tag named by the field state. Entry elements go
		// to ReadEntry, one other element kind goes to sprὙ, and anything else is skipped.
		while (reader.ᜃ(context.ᜉ().ᜆ()))
		{
			if (reader.ᜭ() == context.ᜉ().ᜇ())
			{
				ReadEntry(context, container);
			}
			else if (reader.ᜭ() == BookmarkStart.b("KQcVL'%", 6))
			{
				sprὙ.ᜀ(context, BookmarkStart.b("KQcVL'%", 6), container);
			}
			else
			{
				reader.ᜂ();
			}
		}
		context.ᜀ(context.ijs().ᜀ(BookmarkStart.b("", 6), BookmarkStart.b("", 6)));
		sprᤌ body = sprὙ.ᜀ(context);
		container = sprὙ.ᜀ(context, body, container);
	}

	private static void ReadEntry(sprᢵ context, DocumentObject container)
	{
		ReadEntryAttributes(context);
		ReadEntryContent(context, container);
	}

	private static void ReadEntryAttributes(sprᢵ context)
	{
		wj reader = context.ijs();
		while (reader.ᜧ())
		{
			string name = reader.ᜭ();
			if (name == null)
			{
				continue;
			}
			if (name == BookmarkStart.b("", 6))
			{
				// The attribute value is stored after conversion, then also formatted together
				// with a value already held on the field state.
				context.ᜉ().ᜀ(sprṼ.ᜑ(reader.ᜪ()));
				context.ᜉ().ᜀ(string.Format(BookmarkStart.b("", 6), context.ᜉ().ᜁ(), reader.ᜪ()));
			}
		}
	}

	private static void ReadEntryContent(sprᢵ context, DocumentObject container)
	{
		wj reader = context.ijs();
		// Returns at once when no child element remains before the entry's end tag.
		if (!reader.ᜃ(context.ᜉ().ᜇ()))
		{
			return;
		}
		if (reader.ᜭ() == BookmarkStart.b("", 8))
		{
			SkipMarkedElement(context, container);
		}
		else if (reader.ᜭ() == context.ᜉ().ᜄ())
		{
			SkipNestedElement(context, container);
		}
		else if (reader.ᜭ() == BookmarkStart.b("", 8))
		{
			SkipReferenceElement(context, container);
		}
		else
		{
			reader.ᜂ();
		}
	}

	/// <summary>
	/// Each skip helper only advances the reader past the current element and leaves the container
	/// untouched.
	/// </summary>
	private static void SkipMarkedElement(sprᢵ context, DocumentObject container)
	{
		wj reader = context.ijs();
		reader.ᜂ();
	}

	private static void SkipNestedElement(sprᢵ context, DocumentObject container)
	{
		wj reader = context.ijs();
		reader.ᜂ();
	}

	private static void SkipReferenceElement(sprᢵ context, DocumentObject container)
	{
		wj reader = context.ijs();
		reader.ᜂ();
	}
}
