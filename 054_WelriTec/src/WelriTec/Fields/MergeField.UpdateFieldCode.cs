// Written from its callers (the docx load DocxReader.ProcessFields/DocxReader.ReadParagraphBody and the field
// builders): a merge field takes its data field name and its \b / \f texts from its code (ECMA-376 17.16.5.35).
using System.Collections.Generic;
using System.Text;

namespace WelriTec.Fields
{
	public partial class MergeField
	{
		/// <summary>
		/// Takes <paramref name="code" /> as the field code (as Field does), then the data field name (the first word
		/// after the field keyword, FieldTypeNames.Parse; the first word when the code starts at the name) and the \b
		/// (text before) and \f (text after) switches.
		/// </summary>
		internal override void UpdateFieldCode(string code)
		{
			base.UpdateFieldCode(code);
			List<string> words = SplitCode(Code);
			int start = 0;
			if (words.Count > 0 && FieldTypeNames.Parse(words[0]) == FieldType.FieldMergeField)
			{
				start = 1;
			}
			if (words.Count > start && !words[start].StartsWith("\\"))
			{
				FieldName = words[start];
			}
			for (int i = start; i + 1 < words.Count; i++)
			{
				if (words[i] == "\\b")
				{
					TextBefore = words[i + 1];
				}
				else if (words[i] == "\\f")
				{
					TextAfter = words[i + 1];
				}
			}
		}

		// The words of a field code; a quoted word loses its quotes.
		private static List<string> SplitCode(string code)
		{
			List<string> words = new List<string>();
			StringBuilder word = new StringBuilder();
			bool quoted = false;
			foreach (char c in code)
			{
				if (c == '"')
				{
					quoted = !quoted;
				}
				else if ((c == ' ' || c == (char)0xA0) && !quoted)
				{
					if (word.Length > 0)
					{
						words.Add(word.ToString());
						word.Length = 0;
					}
				}
				else
				{
					word.Append(c);
				}
			}
			if (word.Length > 0)
			{
				words.Add(word.ToString());
			}
			return words;
		}
	}
}
