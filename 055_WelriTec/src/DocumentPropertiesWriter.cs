/*
 * Emits a document's property block through the sprℤ taken from the context. Write first makes
 * twenty ᜏ().ᜄ calls with string pairs, then calls ᜅ, then between matching ᜊ and ᜇ calls writes
 * the built-in properties followed by the custom ones, and ends with ᜎ. Built-in values come from
 * context.ᜡ().BuiltinDocumentProperties, and some optional text is written only when fa.ᜋ accepts
 * it. Each custom property is written as its own group, with its typed value turned into text
 * first. The constructor only fetches the writer, so nothing is output until Write is called.
 */
using System;
using System.IO;
using WelriTec.Collections;
using WelriTec;

	/// <summary>
	/// Writes the built-in and custom document properties.
	/// </summary>
internal class DocumentPropertiesWriter
	{
		/// <summary>
		/// Obtained once in the constructor and shared by every write method, so all output goes to
		/// the same sprℤ.
		/// </summary>
		private readonly sprℤ writer;

		private readonly sprṤ context;

		/// <summary>
		/// Keeps the context for later property lookups and takes the writer from context.ᜁ
		/// straight away.
		/// </summary>
		internal DocumentPropertiesWriter(sprṤ context)
		{
			this.context = context;
			this.writer = context.ᜁ(ColumnCollection.b(954500, 636521));
		}

		internal void Write()
		{
			// These twenty ᜏ().ᜄ calls, each with a pair of strings, run before anything else is
			// written, and they reach the writer in this order.
			this.writer.ᜏ().ᜄ(ColumnCollection.b(954534, 636521), ColumnCollection.b(954548, 636521));
			this.writer.ᜏ().ᜄ(ColumnCollection.b(954562, 636521), ColumnCollection.b(954576, 636521));
			this.writer.ᜏ().ᜄ(ColumnCollection.b(954590, 636521), ColumnCollection.b(954604, 636521));
			this.writer.ᜏ().ᜄ(ColumnCollection.b(954618, 636521), ColumnCollection.b(954648, 636521));
			this.writer.ᜏ().ᜄ(ColumnCollection.b(954662, 636521), ColumnCollection.b(954688, 636521));
			this.writer.ᜏ().ᜄ(ColumnCollection.b(954702, 636521), ColumnCollection.b(954732, 636521));
			this.writer.ᜏ().ᜄ(ColumnCollection.b(954746, 636521), ColumnCollection.b(954778, 636521));
			this.writer.ᜏ().ᜄ(ColumnCollection.b(954816, 636521), ColumnCollection.b(954846, 636521));
			this.writer.ᜏ().ᜄ(ColumnCollection.b(954860, 636521), ColumnCollection.b(954882, 636521));
			this.writer.ᜏ().ᜄ(ColumnCollection.b(954896, 636521), ColumnCollection.b(954916, 636521));
			this.writer.ᜏ().ᜄ(ColumnCollection.b(954930, 636521), ColumnCollection.b(954952, 636521));
			this.writer.ᜏ().ᜄ(ColumnCollection.b(954966, 636521), ColumnCollection.b(954992, 636521));
			this.writer.ᜏ().ᜄ(ColumnCollection.b(955006, 636521), ColumnCollection.b(955024, 636521));
			this.writer.ᜏ().ᜄ(ColumnCollection.b(955038, 636521), ColumnCollection.b(955066, 636521));
			this.writer.ᜏ().ᜄ(ColumnCollection.b(955080, 636521), ColumnCollection.b(955094, 636521));
			this.writer.ᜏ().ᜄ(ColumnCollection.b(955108, 636521), ColumnCollection.b(955126, 636521));
			this.writer.ᜏ().ᜄ(ColumnCollection.b(955140, 636521), ColumnCollection.b(955150, 636521));
			this.writer.ᜏ().ᜄ(ColumnCollection.b(955169, 636521), ColumnCollection.b(955199, 636521));
			this.writer.ᜏ().ᜄ(ColumnCollection.b(955213, 636521), ColumnCollection.b(955243, 636521));
			this.writer.ᜏ().ᜄ(ColumnCollection.b(955257, 636521), ColumnCollection.b(955287, 636521));
			this.writer.ᜅ();
			// This ᜊ call and the ᜇ call below bracket both property groups, with built-in
			// properties written first and custom ones second.
			this.writer.ᜊ(ColumnCollection.b(955652, 636521));
			this.WriteBuiltinProperties();
			this.WriteCustomProperties();
			this.writer.ᜇ(ColumnCollection.b(955662, 636521));
			this.writer.ᜎ();
		}

		private void WriteBuiltinProperties()
		{
			BuiltinDocumentProperties builtinDocumentProperties = this.context.ᜡ().BuiltinDocumentProperties;
			if (this.context.ᜌ().ᜇ())
			{
				this.writer.ᜈ(ColumnCollection.b(955670, 636521), ColumnCollection.b(951660, 636521));
			}
			else
			{
				this.writer.ᜈ(ColumnCollection.b(955670, 636521), ColumnCollection.b(951660, 636521));
			}
			// Title, author, last author and revision number are passed without the fa.ᜋ check
			// that comments, subject and keywords get.
			this.writer.ᜈ(ColumnCollection.b(955670, 636521), builtinDocumentProperties.Title);
			if (fa.ᜋ(builtinDocumentProperties.Comments))
			{
				this.writer.ᜈ(ColumnCollection.b(955670, 636521), builtinDocumentProperties.Comments);
			}
			if (fa.ᜋ(builtinDocumentProperties.Subject))
			{
				this.writer.ᜈ(ColumnCollection.b(955670, 636521), builtinDocumentProperties.Subject);
			}
			if (fa.ᜋ(builtinDocumentProperties.Keywords))
			{
				// Keywords are split on commas only, with no trimming, and each piece is written
				// as its own value, so "a,,b" gives three calls and the middle one gets an empty
				// string.
				string[] array = builtinDocumentProperties.Keywords.Split(new char[]
				{
					','
				});
				for (int i = 0; i < array.Length; i++)
				{
					this.writer.ᜈ(ColumnCollection.b(955670, 636521), array[i]);
				}
			}
			this.writer.ᜈ(ColumnCollection.b(955670, 636521), builtinDocumentProperties.Author);
			BuiltinDocumentProperties builtinDocumentProperties2 = this.context.ᜡ().BuiltinDocumentProperties;
			this.writer.ᜈ(ColumnCollection.b(955670, 636521), yd.ᜃ(builtinDocumentProperties2.CreateDate));
			this.writer.ᜈ(ColumnCollection.b(955670, 636521), builtinDocumentProperties.LastAuthor);
			this.writer.ᜈ(ColumnCollection.b(955670, 636521), yd.ᜃ(builtinDocumentProperties2.LastSaveDate));
			this.writer.ᜈ(ColumnCollection.b(955670, 636521), yd.ᜃ(builtinDocumentProperties2.LastPrinted));
			// The template is written only if fa.ᜋ accepts it and its lowercased file name,
			// without directory and extension, differs from the compared string, so "Report.dotx"
			// is compared as "report".
			if (fa.ᜋ(builtinDocumentProperties.Template) && Path.GetFileNameWithoutExtension(builtinDocumentProperties.Template).ToLower() != ColumnCollection.b(954900, 636521))
			{
				this.writer.ᜀ(ColumnCollection.b(954900, 636521), new object[]
				{
					ColumnCollection.b(954900, 636521),
					builtinDocumentProperties.Template,
					ColumnCollection.b(955640, 636521),
					ColumnCollection.b(955640, 636521)
				});
			}
			this.writer.ᜈ(ColumnCollection.b(955670, 636521), builtinDocumentProperties.RevisionNumber);
			// The cast truncates TotalMinutes, so 90.9 minutes becomes 90. FormatEditingTime
			// returns null for zero or negative time, and only text that passes fa.ᜋ is written.
			string text = DocumentPropertiesWriter.FormatEditingTime((int)builtinDocumentProperties.TotalEditingTime.TotalMinutes);
			if (fa.ᜋ(text))
			{
				this.writer.ᜈ(ColumnCollection.b(955670, 636521), text);
			}
			// All six counts go out in one ᜀ call, each after the same string, in this order:
			// pages, paragraphs, lines, words, characters with spaces, characters.
			this.writer.ᜀ(ColumnCollection.b(955670, 636521), new object[]
			{
				ColumnCollection.b(955670, 636521),
				builtinDocumentProperties.PageCount,
				ColumnCollection.b(955670, 636521),
				builtinDocumentProperties.ParagraphCount,
				ColumnCollection.b(955670, 636521),
				builtinDocumentProperties.LinesCount,
				ColumnCollection.b(955670, 636521),
				builtinDocumentProperties.WordCount,
				ColumnCollection.b(955670, 636521),
				builtinDocumentProperties.CharCountWithSpace,
				ColumnCollection.b(955670, 636521),
				builtinDocumentProperties.CharCount
			});
		}

		/// <summary>
		/// Splits a minute count into whole hours and leftover minutes. Each nonzero part is
		/// formatted on its own and a zero part becomes empty. Hours, minutes and an empty third
		/// part then go into the final format string. For example, 135 minutes gives hours 2 and
		/// minutes 15, while 120 minutes gives hours 2 and an empty minutes part.
		/// </summary>
		private static string FormatEditingTime(int totalMinutes)
		{
			if (totalMinutes <= 0)
			{
				return null;
			}
			long num = 0L;
			long num2 = (long)(totalMinutes % 60);
			long num3 = (long)totalMinutes / 60L;
			string text = (num == 0L) ? "" : string.Format(ColumnCollection.b(651652, 636521), num);
			string text2;
			if (num2 != 0L)
			{
				text2 = string.Format(ColumnCollection.b(651652, 636521), num2);
			}
			else
			{
				text2 = "";
			}
			string text3 = text2;
			string text4;
			if (num3 != 0L)
			{
				text4 = string.Format(ColumnCollection.b(651652, 636521), num3);
			}
			else
			{
				text4 = "";
			}
			string text5 = text4;
			return string.Format(ColumnCollection.b(651656, 636521), text5, text3, text);
		}

		private void WriteCustomProperties()
		{
			// Count and the indexer are read through context.ᜡ() on every pass, so properties are
			// written by index in their stored order.
			for (int i = 0; i < this.context.ᜡ().CustomDocumentProperties.Count; i++)
			{
				DocumentProperty documentProperty = this.context.ᜡ().CustomDocumentProperties[i];
				string text = null;
				// Each cast assumes that Value's runtime type matches ValueType. A mismatch throws
				// InvalidCastException and stops the whole write.
				switch (documentProperty.ValueType)
				{
				case PropertyValueType.Boolean:
					text = yd.ᜀ((bool)documentProperty.Value);
					break;
				case PropertyValueType.Date:
					text = yd.ᜃ((DateTime)documentProperty.Value);
					break;
				case PropertyValueType.Float:
					// Float and any unlisted type are skipped with continue, so nothing is written
					// for them, not even the surrounding ᜊ and ᜇ calls.
					continue;
				case PropertyValueType.Double:
					text = yd.ᜃ((double)documentProperty.Value);
					break;
				case PropertyValueType.Int:
					text = yd.ᜌ((int)documentProperty.Value);
					break;
				case PropertyValueType.String:
					// A null string value stays null and is passed to ᜅ as it is.
					text = (string)documentProperty.Value;
					break;
				default:
					continue;
				}
				// The type text comes from sprᜣ.ᜀ for the property's ValueType and is passed to ᜃ
				// after the name.
				string value = sprᜣ.ᜀ(documentProperty.ValueType);
				// Each property is bracketed by ᜊ and ᜇ with the same string. Its name and type go
				// to ᜃ before the value text goes to ᜅ.
				this.writer.ᜊ(ColumnCollection.b(955703, 636521));
				this.writer.ᜃ(ColumnCollection.b(955720, 636521), documentProperty.Name);
				this.writer.ᜃ(ColumnCollection.b(955730, 636521), value);
				this.writer.ᜅ(text);
				this.writer.ᜇ(ColumnCollection.b(955703, 636521));
			}
		}
	}
