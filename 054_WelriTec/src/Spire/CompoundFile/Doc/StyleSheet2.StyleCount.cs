// The names the .doc chunk readers and writers use on the style sheet (IParentNode): style by index, default style, count,
// style lookup by name and the font name tables, over StyleSheet2's own members.
using System.Collections.Generic;

namespace Spire.CompoundFile.Doc
{
	internal partial class StyleSheet2
	{
		internal ListOverrideHandle nhd(int index)
		{
			return GetStyle(index);
		}

		internal int nhe()
		{
			return GetDefaultStyleIndex();
		}

		internal int nhb()
		{
			return GetStyleCount();
		}

		internal ListOverrideHandle nhb(int index, string name)
		{
			return SetStyle(index, name);
		}

		internal ListOverrideHandle nhb(string name, bool uda)
		{
			return CreateStyle(name, uda);
		}

		// CompoundDocumentFile.LoadStyles: clear the default names, add the file's string table names, and keep an empty slot
		// for a style with no name so the indexes stay those of the file.
		internal void nhg()
		{
			ClearNames();
		}

		// A font string record's alternate name (Suffix), kept as AddProperty keeps a short record's; WordBinaryDocument.BuildStringTable
		// writes it back from AlternateFontNames.
		internal void nhb(StringRecord record)
		{
			if (string.IsNullOrEmpty(record.Suffix))
			{
				return;
			}
			GetProperties()[record.Text] = record.Suffix;
		}

		internal void nhb(string[] names)
		{
			AddNames(names);
		}

		internal int nhf()
		{
			return AppendDefaultStyle();
		}

		internal int StyleCount()
		{
			return GetStyleCount();
		}

		internal int GetStyleIndex(string name)
		{
			return IndexOfStyleId(name);
		}

		internal List<string> FontNames()
		{
			return GetNames();
		}

		internal Dictionary<string, string> AlternateFontNames()
		{
			return GetProperties();
		}
	}
}
