/*
 * Turns document content into a sequence of calls on nzz, whose string arguments are built by
 * ColumnCollection.b from encoded literals and a key set in each method. ᜁ(string, bool) splits
 * text at control characters, hands each plain run to ᜀ(string, bool) and makes separator-specific
 * calls between runs. ᜀ(TableOfContent) emits two groups of calls for a table of contents, each
 * closed by two nzz.ᜁ calls. ᜀ(Paragraph, Paragraph, int) moves child objects from one paragraph
 * to another.
 */
using System;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class sprᬶ : IDisposable
{
	private void ᜁ(string text, bool flag)
	{
		int key = 4;
		char[] separators = new char[]
		{
			'\f',
			'\v',
			'\t',
			'\u001e',
			'\u001f',
			'\u0003'
		};
		int start = 0;
		// Only the six characters in separators end a run, and text is cut after each one, so
		// index is always relative to the text that remains.
		int index = text.IndexOfAny(separators);
		while (index != -1)
		{
			// start stays 0 and text is re-cut after each separator, so part is everything before
			// the separator; for example, "ab\tcd" gives part "ab", then the tab case, then the
			// tail "cd", which is handled after the loop.
			string part = text.Substring(start, index);
			char separator = text[index];
			// Adjacent separators produce an empty part, which is skipped so that only the
			// separator calls are made.
			if (part != string.Empty)
			{
				this.ᜀ(part, flag);
			}
			switch (separator)
			{
			case '\u0003':
				this.nzz.ᜃ(ColumnCollection.b("\uefdc", key), this.odc[ColumnCollection.b("\uefdc", key)]);
				this.nzz.ᜁ();
				break;
			case '\t':
				this.nzz.ᜂ(ColumnCollection.b("\uefd7", key), ColumnCollection.b("퐰", key), this.odc[ColumnCollection.b("퐙", key)]);
				this.nzz.ᜁ();
				break;
			case '\n':
				break;
			case '\v':
				this.nzz.ᜂ(ColumnCollection.b("\uefd7", key), ColumnCollection.b("퐰", key), this.odc[ColumnCollection.b("퐙", key)]);
				this.nzz.ᜁ();
				break;
			case '\f':
				this.nzz.ᜂ(ColumnCollection.b("\uefd7", key), ColumnCollection.b("퐰", key), this.odc[ColumnCollection.b("퐙", key)]);
				this.nzz.ᜀ(ColumnCollection.b("\uefd7", key), ColumnCollection.b("퐰", key), this.odc[ColumnCollection.b("퐙", key)], ColumnCollection.b("퐡", key));
				this.nzz.ᜁ();
				break;
			case '\u001e':
				this.nzz.ᜃ(ColumnCollection.b("\uefdc", key), this.odc[ColumnCollection.b("\uefdc", key)]);
				this.nzz.ᜁ();
				break;
			case '\u001f':
				this.nzz.ᜃ(ColumnCollection.b("\uefdc", key), this.odc[ColumnCollection.b("\uefdc", key)]);
				this.nzz.ᜁ();
				break;
			}
			text = text.Substring(index + 1);
			index = text.IndexOfAny(separators);
		}
		// Text after the last separator, or the whole text when it has none, is emitted here.
		if (text != string.Empty)
		{
			this.ᜀ(text, flag);
		}
	}

	private void ᜀ(Paragraph target, Paragraph source, int index)
	{
		// Covers every child from position index to the end; count is fixed before the loop
		// starts.
		int count = source.Items.Count - index;
		for (int i = 0; i < count; i++)
		{
			IDocumentObject documentObject = source.ChildObjects[index];
			// Fields other than merge fields, and form fields, are moved through the inner lists
			// directly rather than through ChildObjects.Add.
			bool moveDirectly = (documentObject is Field && !(documentObject is MergeField)) || documentObject is FormField;
			if (moveDirectly)
			{
				target.ChildObjects.InnerList.Add(documentObject);
				// Removing at index shifts the next child into that position, so each pass reads
				// the same index.
				source.ChildObjects.InnerList.RemoveAt(index);
				((OwnerHolder)target.LastChild).ᜀ(target);
				ParagraphBase paragraphBase = documentObject as ParagraphBase;
				int startPos = 0;
				if (target.ChildObjects.Count > 1)
				{
					// The moved object's StartPos follows the EndPos of the child before it in
					// target, for example 12 if that child ends at 12; it stays 0 when target has
					// no other child.
					startPos = (target.ChildObjects.InnerList[target.ChildObjects.InnerList.Count - 2] as ParagraphBase).EndPos;
				}
				paragraphBase.StartPos = startPos;
			}
			else
			{
				target.ChildObjects.Add(documentObject);
			}
		}
	}

	private void ᜀ(string text, bool flag)
	{
		int key = 7;
		if (flag)
		{
			this.nzz.ᜃ(ColumnCollection.b("\uefdc", key), this.odc[ColumnCollection.b("\uefdc", key)]);
		}
		else
		{
			this.nzz.ᜃ(ColumnCollection.b("\uefdc", key), this.odc[ColumnCollection.b("\uefdc", key)]);
		}
		this.nzz.ᜀ(ColumnCollection.b("\uefdc", key), ColumnCollection.b("\uefd7", key), ColumnCollection.b("\uefd7", key), ColumnCollection.b("\uefd7", key));
		this.nzz.ᜀ(text);
		this.nzz.ᜁ();
	}

	private void ᜀ(TableOfContent toc)
	{
		int key = 6;
		this.nzz.ᜂ(ColumnCollection.b("\uefdc", key), ColumnCollection.b("\uefd7", key), this.odc[ColumnCollection.b("\uefdc", key)]);
		this.ᜊ(toc.TOCField.CharacterFormat);
		this.nzz.ᜂ(ColumnCollection.b("\uefd7", key), ColumnCollection.b("퐰", key), this.odc[ColumnCollection.b("\uefd7", key)]);
		this.nzz.ᜀ(ColumnCollection.b("\uefd7", key), ColumnCollection.b("퐰", key), this.odc[ColumnCollection.b("\uefd7", key)], ColumnCollection.b("퐡", key));
		// A locked TOC field gets one extra call with the same arguments.
		if (toc.TOCField.IsLocked)
		{
			this.nzz.ᜀ(ColumnCollection.b("\uefd7", key), ColumnCollection.b("퐰", key), this.odc[ColumnCollection.b("\uefd7", key)], ColumnCollection.b("퐡", key));
		}
		this.nzz.ᜁ();
		this.nzz.ᜁ();
		this.nzz.ᜂ(ColumnCollection.b("\uefdc", key), ColumnCollection.b("\uefd7", key), this.odc[ColumnCollection.b("\uefdc", key)]);
		this.ᜊ(toc.TOCField.CharacterFormat);
		this.nzz.ᜂ(ColumnCollection.b("\uefd7", key), ColumnCollection.b("퐰", key), this.odc[ColumnCollection.b("\uefd7", key)]);
		this.nzz.ᜀ(this.ᜀ(FieldType.FieldTOC));
		// toc.amw() runs before FormattingString is read and appended.
		toc.amw();
		this.nzz.ᜀ(ColumnCollection.b("\uefdc", key) + toc.FormattingString);
		this.nzz.ᜁ();
		this.nzz.ᜁ();
	}
}
