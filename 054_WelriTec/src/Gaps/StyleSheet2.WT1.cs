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
