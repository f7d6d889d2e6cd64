/*
 * Loads a chart's anchored user shapes from a stored XML document into a container. LoadChart
 * fetches the document by path, passes its XML text to a new reader through nkl, and adds one
 * UserShapeAnchor per anchor element to the container's children. Each anchor's children are
 * dispatched through a name table cached in SymbolTables.NameIndex116, and a lazily created
 * ActionBuilder2 reads the shapes. For clip and styled shapes, each chart section's run properties
 * are then filled by CopyFrom from one cached default. That default is built from the MinorAscii
 * theme font and the Text1 theme entry.
 */
using System.Collections.Generic;
using System.Xml;

class ChartShapeLoader : ActionBase
{
	/// <summary>
	/// Created on first use by GetActionBuilder and reused for every later shape this loader reads.
	/// </summary>
	private ActionBuilder2 actionBuilder;

	/// <summary>
	/// Built once by GetDefaultRunProperties, then reused as the source of every CopyFrom in
	/// ApplyDefaultRunProperties.
	/// </summary>
	private RunProperties defaultRunProperties;

	public ChartShapeLoader(ActionContext context) : base(context)
	{
	}

	private ActionBuilder2 GetActionBuilder()
	{
		if (actionBuilder == null)
		{
			actionBuilder = new ActionBuilder2(nkk());
		}
		return actionBuilder;
	}

	private RunProperties GetDefaultRunProperties()
	{
		int key = 17;
		if (defaultRunProperties != null)
		{
			return defaultRunProperties;
		}
		defaultRunProperties = new RunProperties();
		defaultRunProperties.LatinFont(new LayoutDefaults());
		defaultRunProperties.LatinFont().PrimaryLabel(nkk().__nef2d127de37b942baad06145().__n5feceb66ffc86f38d952786c(LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeFont.MinorAscii));
		// When the theme gives no non-empty MinorAscii name, a name from PdfNamedAction.b replaces
		// it.
		if (!DataUtilities.IsNonEmpty(defaultRunProperties.LatinFont().PrimaryLabel()))
		{
			defaultRunProperties.LatinFont().PrimaryLabel(LanvoDex.Actions.PdfNamedAction.b("", key));
		}
		defaultRunProperties.Fill(new ReferenceNode(nkk().__nef2d127de37b942baad06145().__n5feceb66ffc86f38d952786c(LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Text1)));
		return defaultRunProperties;
	}

	internal void LoadChart(ContainerElement container, string path)
	{
		// This call takes the container's element name, and the call with no argument at the end
		// brackets the read. The closing call also runs when no document is found at path, and the
		// container is then left as it was.
		nkk().Data().__n5feceb66ffc86f38d952786c(container.ElementName());
		XmlDocument xmlDocument = nkk().Data().__n4e07408562bedb8b60ce05c1(path);
		if (xmlDocument != null)
		{
			XmlContentReader reader = new XmlContentReader(XmlUtilities.ToXmlString(xmlDocument), null);
			nkl(reader);
			ReadAnchors(container);
		}
		nkk().Data().__n5feceb66ffc86f38d952786c();
	}

	private void ReadAnchors(ContainerElement container)
	{
		int key = 4;
		while (nkj.IsStartElement(LanvoDex.Actions.PdfNamedAction.b("", key)))
		{
			container.Children().Add(ReadAnchor());
		}
	}

	private UserShapeAnchor ReadAnchor()
	{
		int item = 8;
		string name = nkj.LocalName();
		UserShapeAnchor anchor = new UserShapeAnchor(ParseAnchorType(name));
		// Children are read while the reader stays on start elements with the anchor's own name.
		// Null names and names not in the table go to nkn.
		while (nkj.IsStartElement(name))
		{
			string text = nkj.LocalName();
			int index;
			if (text == null)
			{
				nkn();
				continue;
			}
			// The table is built only when it does not exist yet, on the first anchor read, and
			// later anchors and loads reuse it through SymbolTables.
			if (SymbolTables.NameIndex116 == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(8);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", item), 0);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", item), 1);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", item), 2);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", item), 3);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", item), 4);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", item), 5);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", item), 6);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", item), 7);
				SymbolTables.NameIndex116 = dictionary;
			}
			if (!SymbolTables.NameIndex116.TryGetValue(text, out index))
			{
				nkn();
				continue;
			}
			// Index 0 sets the from point and 1 or 2 set the to point. Indexes 3 and 4 read a clip
			// shape, 5 a styled shape and 6 a paper shape, and 7 goes to nkm.
			switch (index)
			{
			case 0:
				anchor.SetFromPoint(ReadPoint());
				break;
			case 1:
			case 2:
				anchor.SetToPoint(ReadPoint());
				break;
			case 3:
			case 4:
				anchor.SetShape(ReadClipShape());
				break;
			case 5:
				anchor.SetShape(ReadStyledShape());
				break;
			case 6:
				anchor.SetShape(ReadPaperShape());
				break;
			case 7:
				nkm();
				break;
			default:
				nkn();
				break;
			}
		}
		return anchor;
	}

	private System.Drawing.PointF ReadPoint()
	{
		int key = 0;
		string name = nkj.LocalName();
		float x = 0f;
		float y = 0f;
		// Each coordinate accepts two element names, and a repeated element overwrites the earlier
		// value. A coordinate whose element is absent stays 0, so a point with only an x child
		// reading 2.5 becomes (2.5, 0).
		while (nkj.IsStartElement(name))
		{
			string text = nkj.LocalName();
			if (text == null)
			{
				nkn();
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", key) || text == LanvoDex.Actions.PdfNamedAction.b("", key))
			{
				x = (float)InvariantConvert.ParseDoubleOrZero(nkj.ReadString());
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", key) || text == LanvoDex.Actions.PdfNamedAction.b("", key))
			{
				y = (float)InvariantConvert.ParseDoubleOrZero(nkj.ReadString());
			}
			else
			{
				nkn();
			}
		}
		return new System.Drawing.PointF(x, y);
	}

	private TreeNode2 ReadPaperShape()
	{
		PaperRenderer spr = GetActionBuilder().StyleWriter().__n5feceb66ffc86f38d952786c(nkj);
		return spr;
	}

	private TreeNode2 ReadStyledShape()
	{
		ChartStyleBuilder spr = GetActionBuilder().CreateDestinationAction(nkj);
		ApplyDefaultRunProperties(spr.Style());
		return spr;
	}

	private TreeNode2 ReadClipShape()
	{
		ClipRegionRenderer spr = GetActionBuilder().ActionWriter().__n5feceb66ffc86f38d952786c(nkj);
		ApplyDefaultRunProperties(spr.GetClip());
		return spr;
	}

	private void ApplyDefaultRunProperties(LayoutState state)
	{
		// A shape without layout state keeps its run properties as read.
		if (state == null)
		{
			return;
		}
		foreach (ChartSection section in state.Style().afaq())
		{
			section.Properties().aguv().CopyFrom(GetDefaultRunProperties());
		}
	}

	private static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartUserShapeAnchorType ParseAnchorType(string name)
	{
		int key = 18;
		// Only the first name gives Absolute. A null name, the second name and any other name all
		// give Relative.
		if (name != null)
		{
			if (name == LanvoDex.Actions.PdfNamedAction.b("", key))
			{
				return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartUserShapeAnchorType.Absolute;
			}
			if (name == LanvoDex.Actions.PdfNamedAction.b("", key))
			{
				return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartUserShapeAnchorType.Relative;
			}
		}
		return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartUserShapeAnchorType.Relative;
	}
}
