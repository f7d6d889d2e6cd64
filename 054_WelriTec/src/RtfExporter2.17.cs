/*
 * Builds the exporter's output fragments for drop-down form fields, comment marks and comment
 * bodies, and turns character-format colours into colour strings. Fragments go into ContentBuffer
 * objects that callers append to the shared ColorBuffer or ListBuffer. Comment start and end marks
 * are linked through IndexMap: a start mark records the number it was given, and the matching end
 * mark reads that number back, so a start must be built before its end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class RtfExporter2 : RtfWriterBase, IDisposable
{
	private RtfExporter2.ContentBuffer BuildDropDownField(DropDownFormField field)
	{
		// The field is pushed onto the context stack before any text is built.
		this.ContextStack().Push(field);
		RtfExporter2.ContentBuffer buffer = new RtfExporter2.ContentBuffer();
		buffer.AddText(BookmarkStart.b("", 19) + this.separator + BookmarkStart.b("", 19));
		// Locked fields get one extra separator and fragment; unlocked fields skip it.
		if (field.IsLocked)
		{
			buffer.AddText(this.separator + BookmarkStart.b("", 19));
		}
		buffer.AddText(BookmarkStart.b("", 19) + this.separator + BookmarkStart.b("", 19) + this.separator + BookmarkStart.b("", 19));
		buffer.AddText(this.BuildRunProperties(field.CharacterFormat));
		buffer.AddText(BookmarkStart.b("", 19));
		// The field type is written through MapFieldType between two fixed fragments.
		buffer.AddText(this.MapFieldType(field.Type));
		buffer.AddText(BookmarkStart.b("", 19));
		buffer.AddText(BookmarkStart.b("", 19) + this.separator + BookmarkStart.b("", 19));
		buffer.AddText(BookmarkStart.b("", 19) + this.separator + BookmarkStart.b("", 19));
		buffer.AddText(this.separator + BookmarkStart.b("", 19));
		buffer.AddText(this.separator + BookmarkStart.b("", 19));
		// Only fields with CalculateOnExit set get this extra separator and fragment.
		if (field.CalculateOnExit)
		{
			buffer.AddText(this.separator + BookmarkStart.b("", 19));
		}
		buffer.AddText(this.separator + BookmarkStart.b("", 19));
		buffer.AddText(this.separator + BookmarkStart.b("", 19));
		// A null or empty name writes nothing, and the name is escaped before it is added.
		if (!string.IsNullOrEmpty(field.Name))
		{
			buffer.AddText(BookmarkStart.b("", 19) + this.separator + BookmarkStart.b("", 19));
			buffer.AddText(this.EscapeString(field.Name) + BookmarkStart.b("", 19));
		}
		buffer.AddText(BookmarkStart.b("", 19));
		// Items are written in list order, each escaped and wrapped in its own fragments; an empty
		// list leaves only the closing fragment.
		int count = field.DropDownItems.Count;
		for (int i = 0; i < count; i++)
		{
			buffer.AddText(BookmarkStart.b("", 19) + this.separator + BookmarkStart.b("", 19));
			buffer.AddText(this.EscapeString(field.DropDownItems[i].Text));
			buffer.AddText(BookmarkStart.b("", 19));
		}
		buffer.AddText(BookmarkStart.b("", 19));
		return buffer;
	}

	private RtfExporter2.ContentBuffer BuildCommentMark(CommentMark mark)
	{
		RtfExporter2.ContentBuffer buffer = new RtfExporter2.ContentBuffer();
		// A start mark takes a fresh number and stores it under the mark's CommentId.
		// Dictionary.Add throws if a start for the same id was already recorded.
		if (mark.Type == CommentMarkType.CommentStart)
		{
			buffer.AddText(BookmarkStart.b("", 14) + this.separator + BookmarkStart.b("", 14) + this.separator + BookmarkStart.b("", 14));
			int number = this.NextStyleNumber();
			buffer.AddText(number.ToString());
			this.IndexMap().Add(mark.CommentId, number);
		}
		else
		{
			buffer.AddText(BookmarkStart.b("", 14) + this.separator + BookmarkStart.b("", 14) + this.separator + BookmarkStart.b("", 14));
			// The end mark reuses the start's number; the dictionary indexer throws
			// KeyNotFoundException if no start was recorded for this id.
			int number = this.IndexMap()[mark.CommentId];
			buffer.AddText(number.ToString());
		}
		buffer.AddText(BookmarkStart.b("", 14));
		return buffer;
	}

	private void WriteComment(Comment comment)
	{
		RtfExporter2.ContentBuffer buffer = new RtfExporter2.ContentBuffer();
		string commentId = null;
		// A number already stored in IndexMap for this comment's id takes priority over a new one.
		if (this.commentIds != null && this.IndexMap().ContainsKey(comment.Format.CommentId))
		{
			commentId = this.IndexMap()[comment.Format.CommentId].ToString();
		}
		// A new number is taken only when no stored number exists and the comment has items;
		// otherwise commentId stays null and the id block below is skipped.
		if (commentId == null && comment.Items.Count != 0)
		{
			commentId = this.NextStyleNumber().ToString();
		}
		// The marked range is written before the comment's own header fragments.
		if (comment.AppendItems)
		{
			this.WriteCommentRange(comment, int.Parse(commentId));
		}
		buffer.AddText(BookmarkStart.b("", 12));
		// The initial block, headed by the comment's run properties, is written only when an
		// initial is set; the author block only when an author is set.
		if (!string.IsNullOrEmpty(comment.Format.Initial))
		{
			buffer.AddText(this.BuildRunProperties(comment.CharacterFormat));
			buffer.AddText(BookmarkStart.b("", 12) + this.separator + BookmarkStart.b("", 12) + this.separator + BookmarkStart.b("", 12));
			buffer.AddText(comment.Format.Initial);
			buffer.AddText(BookmarkStart.b("", 12));
		}
		if (!string.IsNullOrEmpty(comment.Format.Author))
		{
			buffer.AddText(BookmarkStart.b("", 12) + this.separator + BookmarkStart.b("", 12) + this.separator + BookmarkStart.b("", 12));
			buffer.AddText(comment.Format.Author);
			buffer.AddText(BookmarkStart.b("", 12));
		}
		buffer.AddText(this.separator + BookmarkStart.b("", 12));
		buffer.AddText(BookmarkStart.b("", 12) + this.separator + BookmarkStart.b("", 12) + this.separator + BookmarkStart.b("", 12));
		if (commentId != null)
		{
			buffer.AddText(BookmarkStart.b("", 12) + this.separator + BookmarkStart.b("", 12) + this.separator + BookmarkStart.b("", 12));
			buffer.AddText(commentId);
			buffer.AddText(BookmarkStart.b("", 12));
		}
		// The header goes into ColorBuffer first, then the body items, then a closing fragment, so
		// the body lands inside the comment.
		this.ColorBuffer().AddRange(buffer);
		this.WriteBodyItems(comment.Body.Items);
		this.ColorBuffer().AddText(BookmarkStart.b("", 12));
	}

	private void WriteCommentRange(Comment comment, int commentId)
	{
		// Both marks carry the same id, so the end mark finds the number stored when the start
		// mark is built. If the id is 5 and NextStyleNumber returns 7, IndexMap maps 5 to 7 and
		// both marks write "7".
		CommentMark commentMark = new CommentMark(comment.Document, commentId, CommentMarkType.CommentStart);
		CommentMark commentMark2 = new CommentMark(comment.Document, commentId, CommentMarkType.CommentEnd);
		this.ColorBuffer().AddRange(this.BuildCommentMark(commentMark));
		IEnumerator enumerator = comment.Items.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				// Each item is cast to ParagraphBase; any other item type throws
				// InvalidCastException.
				ParagraphBase item = (ParagraphBase)enumerator.Current;
				this.WriteParagraph(item);
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		this.ColorBuffer().AddRange(this.BuildCommentMark(commentMark2));
	}

	private string ResolveFontColor(WelriTec.Formatting.CharacterFormat format, Color color, WelriTec.Formatting.CharacterFormat fallbackFormat, Color fallbackColor, int key, string name)
	{
		// The colour is used when the format itself has a value for the key. Otherwise the
		// fallback colour is used only if the fallback format exists, has that key and the colour
		// is not empty; failing that, the result is an empty string.
		if (format.HasValue(key))
		{
			// Named, known colours go through ResolveNamedColor; all others go straight to
			// GetColorClass.
			if (color.IsNamedColor && color.IsKnownColor)
			{
				return this.ResolveNamedColor(color, name);
			}
			return this.GetColorClass(color, name);
		}
		if (fallbackFormat == null || !fallbackFormat.HasValue(key) || fallbackColor.IsEmpty)
		{
			return string.Empty;
		}
		if (fallbackColor.IsNamedColor && fallbackColor.IsKnownColor)
		{
			return this.ResolveNamedColor(fallbackColor, name);
		}
		return this.GetColorClass(fallbackColor, name);
	}

	private string ResolveNamedColor(Color color, string name)
	{
		Color resolved = default(Color);
		string colorName = color.Name;
		if (colorName != null)
		{
			// The 13-entry lookup is built once, on first use, and kept in the shared LookupTables
			// field for later calls.
			if (LookupTables.NamedColorIndices == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(13);
				dictionary.Add(BookmarkStart.b("", 16), 0);
				dictionary.Add(BookmarkStart.b("", 16), 1);
				dictionary.Add(BookmarkStart.b("", 16), 2);
				dictionary.Add(BookmarkStart.b("", 16), 3);
				dictionary.Add(BookmarkStart.b("", 16), 4);
				dictionary.Add(BookmarkStart.b("", 16), 5);
				dictionary.Add(BookmarkStart.b("", 16), 6);
				dictionary.Add(BookmarkStart.b("", 16), 7);
				dictionary.Add(BookmarkStart.b("", 16), 8);
				dictionary.Add(BookmarkStart.b("", 16), 9);
				dictionary.Add(BookmarkStart.b("", 16), 10);
				dictionary.Add(BookmarkStart.b("", 16), 11);
				dictionary.Add(BookmarkStart.b("", 16), 12);
				LookupTables.NamedColorIndices = dictionary;
			}
			int index;
			if (LookupTables.NamedColorIndices.TryGetValue(colorName, out index))
			{
				// Each index maps to a fixed RGB value, e.g. index 3 gives (0, 0, 128).
				// Color.FromArgb with three arguments sets alpha to 255, so a resolved colour is
				// never empty.
				switch (index)
				{
				case 0:
					resolved = Color.FromArgb(255, 0, 0);
					break;
				case 1:
					resolved = Color.FromArgb(0, 255, 0);
					break;
				case 2:
					resolved = Color.FromArgb(128, 128, 0);
					break;
				case 3:
					resolved = Color.FromArgb(0, 0, 128);
					break;
				case 4:
					resolved = Color.FromArgb(255, 0, 255);
					break;
				case 5:
					resolved = Color.FromArgb(0, 255, 255);
					break;
				case 6:
					resolved = Color.FromArgb(255, 0, 0);
					break;
				case 7:
					resolved = Color.FromArgb(0, 128, 0);
					break;
				case 8:
					resolved = Color.FromArgb(255, 255, 0);
					break;
				case 9:
					resolved = Color.FromArgb(0, 0, 255);
					break;
				case 10:
					resolved = Color.FromArgb(128, 0, 128);
					break;
				case 11:
					resolved = Color.FromArgb(0, 128, 128);
					break;
				case 12:
					resolved = Color.FromArgb(128, 100, 0);
					break;
				}
			}
		}
		// A null name or an unmatched name leaves resolved at default, which is empty, so the
		// original colour is passed on unchanged.
		if (resolved.IsEmpty)
		{
			return this.GetColorClass(color, name);
		}
		return this.GetColorClass(resolved, name);
	}

	private void WriteFieldEnd()
	{
		// The separator and a closing fragment go to ListBuffer; the checks on hasContent and
		// embedImages pick which branch returns.
		if (this.hasContent && this.embedImages)
		{
			this.ListBuffer().AddText(this.separator + BookmarkStart.b("", 8));
			return;
		}
		if (this.embedImages)
		{
			this.ListBuffer().AddText(this.separator + BookmarkStart.b("", 8));
			return;
		}
		this.ListBuffer().AddText(this.separator + BookmarkStart.b("", 8));
	}
}
