/*
 * Builds a text dump of a PostScript node. The name and kind are written back to back with no
 * separator. Each entry follows as its key, a space, its value and a newline, with "] " written
 * after any entry whose terminator is a closing token.
 */
using System.Text;

internal class NodeFormatter
{
	public static string Format(PostScriptNode node)
	{
		NodeEntry entry = default(NodeEntry);
		NodeEntry[] entries = default(NodeEntry[]);
		int index = default(int);
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.AppendFormat("{0}", node.GetName());
		stringBuilder.AppendFormat("{0}", node.GetKind());
		// A null entries array takes the same branch as an empty one.
		if (node.GetEntries() != null && node.GetEntries().Length > 0)
		{
			stringBuilder.AppendFormat("{0}[", new object[0]);
			entries = node.GetEntries();
			index = 0;
			while (index < entries.Length)
			{
				entry = entries[index];
				stringBuilder.AppendFormat("{0} ", entry.GetKey());
				stringBuilder.AppendFormat("{0}\n", entry.GetValue());
				stringBuilder.AppendFormat("{0}", (entry.GetTerminator() is ClosingToken) ? "] " : "");
				index++;
			}
		}
		else
		{
			stringBuilder.AppendFormat("{0}", new object[0]);
		}
		return stringBuilder.ToString();
	}
}
