/*
 * Writes a directory listing into a document as tree nodes, each holding a content stream with one
 * element per directory entry. AddTreeEntries writes the root's own directory under an empty path,
 * then one more node for each existing node whose directory reports adbi() above zero. Each
 * written node is appended to root.ucw().
 */
using System;
using System.Collections;

internal class ArchiveTreeWriter
{
	private ArchiveTreeWriter()
	{
	}

	public static void AddTreeEntries(PdfDocumentRoot root, bool flag)
	{
		ArchiveTreeWriter.AddDirectory(root, root.ucy(), "", flag);
		// The qualifying nodes are collected first because AddDirectory appends to root.ucw(), the
		// collection being walked, so nodes added during this pass are never revisited.
		ArrayList nodes = new ArrayList();
		foreach (TreeNode node in (IEnumerable)root.ucw())
		{
			if (node.anaz().adbi() > 0)
			{
				nodes.Add(node);
			}
		}
		foreach (TreeNode node in nodes)
		{
			ArchiveTreeWriter.AddDirectory(root, node.anaz(), node.anav(), flag);
		}
	}

	private static void AddDirectory(PdfDocumentRoot root, Directory2 directory, string path, bool flag)
	{
		int key = 9;
		// The path is split at its last slash: "a/b/c" gives parent "a/b/" and name "c"; an empty
		// path gives -1, so both parts are empty.
		int slash = path.LastIndexOf('/');
		string parent = path.Substring(0, slash + 1);
		string name = path.Substring(slash + 1);
		string format = LanvoDex.Actions.PdfNamedAction.b("", key);
		string prefix;
		if (parent.StartsWith(LanvoDex.Actions.PdfNamedAction.b("", key)))
		{
			prefix = "";
		}
		else
		{
			prefix = LanvoDex.Actions.PdfNamedAction.b("", key);
		}
		string nodeName = string.Format(format, prefix, parent, name);
		TreeNode node = new TreeNode(nodeName, LanvoDex.Actions.PdfNamedAction.b("", key));
		ContentStream stream = new ContentStream(node.anay(), flag);
		stream.aipd(LanvoDex.Actions.PdfNamedAction.b("puzo:vfmwvU`eNm|h:qeeknrvn", key));
		stream.aipe(LanvoDex.Actions.PdfNamedAction.b("dqgk^XA", key), LanvoDex.Actions.PdfNamedAction.b("kwgskut", key));
		// Each entry becomes one element carrying three attributes, plus a fourth only when aiqk()
		// is true; aipg() closes it before the next entry starts.
		foreach (DirectoryEntry entry in (IEnumerable)directory)
		{
			stream.aipf(LanvoDex.Actions.PdfNamedAction.b("ntrwxadldldl:ldk", key));
			stream.aipe(LanvoDex.Actions.PdfNamedAction.b("sgtg", key), entry.aiqh());
			stream.aipe(LanvoDex.Actions.PdfNamedAction.b("pofgq", key), entry.aiqi());
			stream.aipe(LanvoDex.Actions.PdfNamedAction.b("fgqvtg", key), entry.aiqj());
			if (entry.aiqk())
			{
				stream.aipe(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.Actions.PdfNamedAction.b("", key));
			}
			stream.aipg();
		}
		stream.aipe();
		root.ucw().Add(node);
	}
}
