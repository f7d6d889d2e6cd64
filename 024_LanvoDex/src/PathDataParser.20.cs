/*
 * Walks a tree of ContentNode objects recursively and feeds what it finds into the parser's shared
 * state. WriteActionTree joins the labels of certain nodes' children and hands the text to
 * graphicsState. CollectActionText builds a ContentStream from a matching node's text, or from
 * bytes that documentContext loads, and stores it in fontSource. ResolveActionEntries stores
 * property sets in savedActionScopes and copies them into nodes that refer to them. It then splits
 * certain property values into name/value pairs and passes those that NumericHelper.ylg accepts to
 * RegisterDestination.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Text.RegularExpressions;

internal partial class PathDataParser {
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
	private const float DefaultLineHeight = 1.3f;
	private const string DefaultFontName = "Times-Roman";
	private const float Tolerance = 0.01f;
	private const float MaxLineSpacing = 1.55f;
	internal static float DefaultScale;
	private static string Label;
	private Hashtable NamedActionTable;
	private Hashtable fontTable;
	private Hashtable FormFieldTable;
	private Hashtable ResourceTable;
	private Hashtable StyleTable;
	private GraphicsState2 graphicsState;
	private int nextIndex;
	private float cursorX;
	private float lineHeight;
	/// <summary>
	/// Set by CollectActionText from the ContentWriter result, and replaced on every later match.
	/// </summary>
	private ContentStream fontSource;
	private Hashtable fontCache;
	/// <summary>
	/// Maps a scope id, with its first character removed, to the Properties table of the node that
	/// declared it, so that later nodes naming that id can inherit its entries.
	/// </summary>
	private Dictionary<String, Hashtable> savedActionScopes;
	private float defaultWidth;
	private float defaultHeight;
	private DocumentContext documentContext;
	private ArrayList SingleValueCommands;
	private ArrayList CommandLetters;
	private ArrayList ControlPointCommands;
	private ArrayList ReflectedCommands;
	private Hashtable Coordinates;
	private Hashtable Cache;
	private string[] defaultNames;
	private float indentOffset;
	private static float Ratio;
	private Regex tokenPattern;
	private float defaultSpacing;
	private string currentText;
	private ArrayList entryList;
	private Hashtable entryMap;
	private ArrayList ignoredTags;
	private ArrayList finishedEntries;
	private ArrayList fontSizeTargets;

	private void WriteActionTree(ContentNode node, bool flag) {
		if (node.Name == LanvoDex.Actions.PdfNamedAction.b("", 12)) {
			string text = "";
			// The text is built from the Label of each direct child, in the order Children
			// enumerates them.
			foreach ( DictionaryEntry entry in node.Children ) {
				text += ((ContentNode)entry.Value).Label;
			}
			this.graphicsState.ttd(text);
		}
		// Recursion also enters the children of a matched node, so each nested match makes its own
		// ttd call.
		foreach ( DictionaryEntry entry in node.Children ) {
			this.WriteActionTree((ContentNode)entry.Value, flag);
		}
	}

	private void CollectActionText(ContentNode node) {
		if (node.Name == LanvoDex.Actions.PdfNamedAction.b("", 10)) {
			StringBuilder builder = new StringBuilder();
			foreach ( DictionaryEntry entry in node.Children ) {
				builder.Append(((ContentNode)entry.Value).Label);
			}
			string text = builder.ToString();
			TextSource source = new TextSource(text);
			ContentWriter writer = new ContentWriter(this.documentContext);
			// Returning here stops the search below this node only, and the parent's loop still
			// visits later siblings. When several nodes match, the last one visited sets
			// fontSource.
			this.fontSource = writer.rbe(source);
			return;
		}
		if (node.Name == LanvoDex.Actions.PdfNamedAction.b("", 10)) {
			if (!node.Properties.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 10))) {
				return;
			}
			if ((string)node.Properties[LanvoDex.Actions.PdfNamedAction.b("", 10)] != LanvoDex.Actions.PdfNamedAction.b("", 10)) {
				return;
			}
			if (!node.Properties.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 10))) {
				return;
			}
			if ((string)node.Properties[LanvoDex.Actions.PdfNamedAction.b("", 10)] != LanvoDex.Actions.PdfNamedAction.b("", 10)) {
				return;
			}
			if (!node.Properties.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 10))) {
				return;
			}
			ByteSource data = this.documentContext.__n5feceb66ffc86f38d952786c(this, new FontNameKey((string)node.Properties[LanvoDex.Actions.PdfNamedAction.b("", 10)]));
			// The loaded bytes are decoded as ASCII, so any byte above 127 becomes '?' before the
			// text is parsed.
			string text = Encoding.ASCII.GetString(data.tsw());
			TextSource source = new TextSource(text);
			ContentWriter writer = new ContentWriter(this.documentContext);
			this.fontSource = writer.rbe(source);
			return;
		}
		foreach ( DictionaryEntry entry in node.Children ) {
			// Children that are not ContentNode are skipped here, while the other two walks cast
			// each child directly.
			ContentNode child = entry.Value as ContentNode;
			if (child != null) {
				this.CollectActionText(child);
			}
		}
	}

	private void ResolveActionEntries(ContentNode node, SizeF size, bool flag) {
		if (node.Name == LanvoDex.Actions.PdfNamedAction.b("", 10)) {
			return;
		}
		string name = "";
		string value = "";
		// Only nodes whose Name is in this three-entry list can declare a scope at 124 or get the
		// string conversions at 140 and 143.
		ArrayList scopedNames = new ArrayList(new string[] { LanvoDex.Actions.PdfNamedAction.b("", 10), LanvoDex.Actions.PdfNamedAction.b("", 10), LanvoDex.Actions.PdfNamedAction.b("", 10) });
		if (node.Properties.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 10))) {
			string scopeId = node.Properties[LanvoDex.Actions.PdfNamedAction.b("", 10)].ToString();
			if (scopedNames.Contains(node.Name) && scopeId.StartsWith(LanvoDex.Actions.PdfNamedAction.b("", 10))) {
				// The id is stored without its first character, so a reference at 130 must give
				// the id without it.
				scopeId = scopeId.Remove(0, 1);
				// A later declaration with the same id replaces the earlier table. The walk is
				// pre-order, so a scope declared on a node is stored before its descendants are
				// visited.
				this.savedActionScopes[scopeId] = node.Properties;
			}
		}
		if (node.Properties.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 10))) {
			string reference = node.Properties[LanvoDex.Actions.PdfNamedAction.b("", 10)].ToString();
			if (this.savedActionScopes.ContainsKey(reference)) {
				Hashtable scope = this.savedActionScopes[reference];
				foreach ( DictionaryEntry entry in scope ) {
					// Entries the node already has take precedence, and only missing keys are
					// filled from the saved scope.
					if (!node.Properties.ContainsKey(entry.Key)) {
						node.Properties[entry.Key] = entry.Value;
					}
				}
			}
		}
		if (node.Properties.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 10)) && scopedNames.Contains(node.Name)) {
			node.Properties[LanvoDex.Actions.PdfNamedAction.b("", 10)] = node.Properties[LanvoDex.Actions.PdfNamedAction.b("", 10)].ToString();
		}
		if (node.Properties.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 10)) && scopedNames.Contains(node.Name)) {
			node.Properties[LanvoDex.Actions.PdfNamedAction.b("", 10)] = node.Properties[LanvoDex.Actions.PdfNamedAction.b("", 10)].ToString();
		}
		// The default property is added only when none of the three listed keys is present on the
		// node.
		if (node.Name == LanvoDex.Actions.PdfNamedAction.b("", 10)
			&& !node.Properties.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 10))
			&& !node.Properties.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 10))
			&& !node.Properties.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 10))) {
			node.Properties.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), LanvoDex.Actions.PdfNamedAction.b("", 10));
		}
		foreach ( DictionaryEntry entry in node.Properties ) {
			name = entry.Key.ToString();
			value = entry.Value.ToString();
			if (entry.Key.ToString() == LanvoDex.Actions.PdfNamedAction.b("", 10) || entry.Key.ToString() == LanvoDex.Actions.PdfNamedAction.b("", 10)) {
				string list = "";
				if (entry.Key.ToString() == LanvoDex.Actions.PdfNamedAction.b("", 10)) {
					list = entry.Value.ToString();
				} else if (entry.Key.ToString() == LanvoDex.Actions.PdfNamedAction.b("", 10)) {
					// For this key the value goes through graphicsState.tte before it is split,
					// while the other key's value is split as it stands.
					list = this.graphicsState.tte(entry.Value.ToString());
				}
				// RemoveEmptyEntries drops empty segments, so repeated or trailing separators
				// yield no items.
				string[] items = list.Split(new String[] { LanvoDex.Actions.PdfNamedAction.b("", 10) }, StringSplitOptions.RemoveEmptyEntries);
				foreach ( string item in items ) {
					string[] parts = item.Split(new String[] { LanvoDex.Actions.PdfNamedAction.b("", 10) }, StringSplitOptions.RemoveEmptyEntries);
					// An item that does not split into at least two parts is skipped. Parts after
					// the second are ignored, and both kept parts are trimmed.
					if (parts.Length < 2) {
						continue;
					}
					name = parts[0].Trim();
					value = parts[1].Trim();
					// Each pair's name, wrapped between two delimiter strings, is tested against
					// the static Label, and only names that pass reach RegisterDestination.
					if (NumericHelper.ylg(Label, LanvoDex.Actions.PdfNamedAction.b("", 10) + name + LanvoDex.Actions.PdfNamedAction.b("", 10), true)) {
						this.RegisterDestination(node, name, value, size, flag);
					}
				}
			} else if (NumericHelper.ylg(Label, LanvoDex.Actions.PdfNamedAction.b("", 10) + entry.Key.ToString() + LanvoDex.Actions.PdfNamedAction.b("", 10), true)) {
				// Here name and value still hold the whole property key and its string value, set
				// at 153 and 154.
				this.RegisterDestination(node, name, value, size, flag);
			}
		}
		// Children are resolved after this node, so they can see scopes this node stored and any
		// properties it merged in.
		foreach ( DictionaryEntry entry in node.Children ) {
			this.ResolveActionEntries((ContentNode)entry.Value, size, flag);
		}
	}
}
