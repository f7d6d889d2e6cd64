/*
 * Walks a tree of SvgElementNode objects, whose children sit as DictionaryEntry values, in three
 * recursive passes. WalkActionTree joins the Content of a matching node's children and hands it to
 * the converter. BuildActionText turns text from a matching node, or from a resource it points to,
 * into fontCollection through ResourceStyleResolver. ApplyActionEntries records style tables of
 * group nodes in dictionaryGroups, copies a referenced group's missing keys into a node, and sends
 * style names listed in BasePath to MergeEntry. Groups are stored as the tree is walked, so a
 * reference only resolves if its group was visited earlier.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Drawing;

internal partial class AnnotationPainter
{
	/// <summary>
	/// The nine alignment names plus "none" are the values of the SVG preserveAspectRatio
	/// attribute.
	/// </summary>
	private const string AlignXMaxYMax = "xMaxYMax";
	private const string AlignXMaxYMid = "xMaxYMid";
	private const string AlignXMaxYMin = "xMaxYMin";
	private const string AlignXMidYMax = "xMidYMax";
	private const string AlignXMidYMid = "xMidYMid";
	private const string AlignXMidYMin = "xMidYMin";
	private const string AlignXMinYMax = "xMinYMax";
	private const string AlignXMinYMid = "xMinYMid";
	private const string AlignXMinYMin = "xMinYMin";
	private const string AlignNone = "none";
	private const float DefaultLineSpacing = 1.3f;
	private const string DefaultFontName = "Times-Roman";
	private const float MinimumScale = 0.01f;
	private const float LineHeightFactor = 1.55f;
	internal static float DefaultLineWidth;
	/// <summary>
	/// Style names are only merged when BasePath contains them wrapped in delimiters, so this
	/// string acts as the list of accepted names.
	/// </summary>
	private static string BasePath;
	private Hashtable ResourceTable;
	private Hashtable PageTable;
	private Hashtable FontTable;
	private Hashtable ImageTable;
	private Hashtable ObjectTable;
	/// <summary>
	/// Receives the joined text from WalkActionTree and expands one kind of declaration value
	/// through tos.
	/// </summary>
	private RenderState converter;
	private int nextNodeIndex;
	private float OffsetX;
	private float OffsetY;
	/// <summary>
	/// Set by BuildActionText at every matching node, so the last such node visited decides its
	/// value.
	/// </summary>
	private DocumentModel fontCollection;
	private Hashtable FontFiles;
	/// <summary>
	/// Maps a group id, minus its first character, to the style table of the node that declared it.
	/// </summary>
	private Dictionary<string, Hashtable> dictionaryGroups;
	private float defaultWidth;
	private float defaultHeight;
	private ObjectResolver context;
	private ArrayList commandCodes;
	private ArrayList actionItems;
	private ArrayList codeRange;
	private ArrayList deferredActions;
	private Hashtable actionLookup;
	private Hashtable keyLookup;
	private string[] FontNames;
	private float accumulatedOffset;
	private static float DefaultScale;
	private Regex numberPattern;
	private float bottomMargin;
	private string currentPrefix;
	private ArrayList keywordList;
	private Hashtable aliasTable;
	private ArrayList argumentList;
	private ArrayList heightPercentKeys;
	private ArrayList actionCollection;

	/// <summary>
	/// The flag is passed unchanged down the recursion and is not read here.
	/// </summary>
	private void WalkActionTree(SvgElementNode node, bool flag)
	{
		if (node.Name == LanvoDex.Actions.PdfNamedAction.b("", 13))
		{
			// A matching node with no children still calls tor, with an empty string.
			string text = "";
			foreach (DictionaryEntry field in node.ChildNodes)
			{
				SvgElementNode child = (SvgElementNode)field.Value;
				text += child.Content;
			}
			converter.tor(text);
		}
		// Recursion continues even into the children just joined, so a nested matching node sends
		// its own text as well.
		IEnumerator enumerator = node.ChildNodes.GetEnumerator();
		while (enumerator.MoveNext())
		{
			DictionaryEntry entry = (DictionaryEntry)enumerator.Current;
			WalkActionTree((SvgElementNode)entry.Value, flag);
		}
	}

	private void BuildActionText(SvgElementNode node)
	{
		// A matching node ends the descent here, so its subtree is never searched.
		if (node.Name == LanvoDex.Actions.PdfNamedAction.b("", 0))
		{
			StringBuilder builder = new StringBuilder();
			foreach (DictionaryEntry field in node.ChildNodes)
			{
				builder.Append(((SvgElementNode)field.Value).Content);
			}
			ContentText content = new ContentText(builder.ToString());
			ResourceStyleResolver resolver = new ResourceStyleResolver((DocumentHost)context);
			fontCollection = resolver.Convert((ContentSource)content);
			return;
		}
		if (node.Name == LanvoDex.Actions.PdfNamedAction.b("", 0))
		{
			// The resource is fetched only when all three style keys exist and two of them hold
			// the expected values.
			if (node.Styles.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 0))
				&& (string)node.Styles[LanvoDex.Actions.PdfNamedAction.b("", 0)] == LanvoDex.Actions.PdfNamedAction.b("", 0)
				&& node.Styles.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 0))
				&& (string)node.Styles[LanvoDex.Actions.PdfNamedAction.b("", 0)] == LanvoDex.Actions.PdfNamedAction.b("", 0)
				&& node.Styles.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 0)))
			{
				ByteContent data = context.__n5feceb66ffc86f38d952786c(this, new FontSource((string)node.Styles[LanvoDex.Actions.PdfNamedAction.b("", 0)]));
				// Encoding.ASCII turns any byte above 127 into '?', so the resolver only ever sees
				// ASCII text.
				string text = Encoding.ASCII.GetString(data.toj());
				ContentText content = new ContentText(text);
				ResourceStyleResolver resolver = new ResourceStyleResolver((DocumentHost)context);
				fontCollection = resolver.Convert((ContentSource)content);
			}
			return;
		}
		foreach (DictionaryEntry field in node.ChildNodes)
		{
			// Using as skips non-node values instead of throwing, as the cast in WalkActionTree
			// would.
			SvgElementNode child = field.Value as SvgElementNode;
			if (child != null)
			{
				BuildActionText(child);
			}
		}
	}

	private void ApplyActionEntries(SvgElementNode node, SizeF size, bool flag)
	{
		// A node with this name stops the whole subtree, children included.
		if (node.Name == LanvoDex.Actions.PdfNamedAction.b("", 1))
		{
			return;
		}
		string name = "";
		string value = "";
		ArrayList groupNames = new ArrayList(new string[] { LanvoDex.Actions.PdfNamedAction.b("", 1), LanvoDex.Actions.PdfNamedAction.b("", 1), LanvoDex.Actions.PdfNamedAction.b("", 1) });
		if (node.Styles.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 1)))
		{
			string id = node.Styles[LanvoDex.Actions.PdfNamedAction.b("", 1)].ToString();
			// Only group node names with a prefixed id are stored; a 4-character id is stored
			// under its last 3 characters.
			if (groupNames.Contains(node.Name) && id.StartsWith(LanvoDex.Actions.PdfNamedAction.b("", 1)))
			{
				id = id.Remove(0, 1);
				// The indexer replaces any earlier group with the same id.
				dictionaryGroups[id] = node.Styles;
			}
		}
		if (node.Styles.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 1)))
		{
			string reference = node.Styles[LanvoDex.Actions.PdfNamedAction.b("", 1)].ToString();
			if (dictionaryGroups.ContainsKey(reference))
			{
				Hashtable group = dictionaryGroups[reference];
				foreach (DictionaryEntry entry in group)
				{
					// Keys the node already has win over the group's, so a group only fills gaps.
					if (!node.Styles.ContainsKey(entry.Key))
					{
						node.Styles[entry.Key] = entry.Value;
					}
				}
			}
		}
		if (node.Styles.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 1)) && groupNames.Contains(node.Name))
		{
			node.Styles[LanvoDex.Actions.PdfNamedAction.b("", 1)] = node.Styles[LanvoDex.Actions.PdfNamedAction.b("", 1)].ToString();
		}
		if (node.Styles.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 1)) && groupNames.Contains(node.Name))
		{
			node.Styles[LanvoDex.Actions.PdfNamedAction.b("", 1)] = node.Styles[LanvoDex.Actions.PdfNamedAction.b("", 1)].ToString();
		}
		if (node.Name == LanvoDex.Actions.PdfNamedAction.b("", 1)
			&& !node.Styles.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 1))
			&& !node.Styles.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 1))
			&& !node.Styles.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 1)))
		{
			// The default is added only when none of the three keys is present.
			node.Styles.Add(LanvoDex.Actions.PdfNamedAction.b("", 1), LanvoDex.Actions.PdfNamedAction.b("", 1));
		}
		foreach (DictionaryEntry entry in node.Styles)
		{
			name = entry.Key.ToString();
			value = entry.Value.ToString();
			// Two keys hold declaration lists; one is used raw, the other is first expanded by
			// converter.tos.
			if (entry.Key.ToString() == LanvoDex.Actions.PdfNamedAction.b("", 1) || entry.Key.ToString() == LanvoDex.Actions.PdfNamedAction.b("", 1))
			{
				string declarations = "";
				if (entry.Key.ToString() == LanvoDex.Actions.PdfNamedAction.b("", 1))
				{
					declarations = entry.Value.ToString();
				}
				else if (entry.Key.ToString() == LanvoDex.Actions.PdfNamedAction.b("", 1))
				{
					declarations = converter.tos(entry.Value.ToString());
				}
				// Empty entries are dropped, so a trailing separator adds no empty part.
				string[] parts = declarations.Split(new string[] { LanvoDex.Actions.PdfNamedAction.b("", 1) }, StringSplitOptions.RemoveEmptyEntries);
				foreach (string part in parts)
				{
					string[] pair = part.Split(new string[] { LanvoDex.Actions.PdfNamedAction.b("", 1) }, StringSplitOptions.RemoveEmptyEntries);
					// A part whose name or value is empty leaves one piece and is skipped; if a
					// value holds the separator too, only the first two pieces are used.
					if (pair.Length < 2)
					{
						continue;
					}
					name = pair[0].Trim();
					value = pair[1].Trim();
					if (CommonHelpers.ContainsText(BasePath, string.Concat(LanvoDex.Actions.PdfNamedAction.b("", 1), name, LanvoDex.Actions.PdfNamedAction.b("", 1)), true))
					{
						MergeEntry(node, name, value, size, flag);
					}
				}
			}
			else if (CommonHelpers.ContainsText(BasePath, string.Concat(LanvoDex.Actions.PdfNamedAction.b("", 1), entry.Key.ToString(), LanvoDex.Actions.PdfNamedAction.b("", 1)), true))
			{
				// Plain style keys pass the same BasePath filter, using the key and value taken
				// from the entry itself.
				MergeEntry(node, name, value, size, flag);
			}
		}
		// Children are handled after the node's own styles, so a group declared on a parent is
		// stored before its children look it up.
		foreach (DictionaryEntry entry in node.ChildNodes)
		{
			ApplyActionEntries((SvgElementNode)entry.Value, size, flag);
		}
	}
}
