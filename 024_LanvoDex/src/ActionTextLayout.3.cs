internal partial class ActionTextLayout
{
	/// <summary>
	/// Collects the child dictionaries of root into one ActionEntry and registers it in
	/// PageInfoByName under its pge value. Each lookup string comes from PdfNamedAction.b with the
	/// same key.
	/// </summary>
	private void ImportEntries(ActionDictionary root)
	{
		int key = 17;
		// A single entry is shared by every node in the loop, so matching nodes add to and
		// overwrite the same fields.
		ActionEntry entry = new ActionEntry();
		foreach (System.Collections.DictionaryEntry item in root.hol)
		{
			// Every value in root.hol must be an ActionDictionary; any other value makes this cast
			// throw InvalidCastException.
			ActionDictionary node = (ActionDictionary)item.Value;
			if (node.hom == LanvoDex.Actions.PdfNamedAction.b(string.Empty, key))
			{
				if (node.hoh.ContainsKey(LanvoDex.Actions.PdfNamedAction.b(string.Empty, key)))
				{
					// When more than one node matches, the last one enumerated sets pge. Hashtable
					// enumeration order is not defined, so the winner is not predictable.
					entry.pge = node.hoh[LanvoDex.Actions.PdfNamedAction.b(string.Empty, key)].ToString();
				}
				if (node.hoh.ContainsKey(LanvoDex.Actions.PdfNamedAction.b(string.Empty, key)))
				{
					// pgf follows the same last-match-wins rule as pge.
					entry.pgf = node.hoh[LanvoDex.Actions.PdfNamedAction.b(string.Empty, key)].ToString();
				}
			}
			if (node.hom == LanvoDex.Actions.PdfNamedAction.b(string.Empty, key) || node.hom == LanvoDex.Actions.PdfNamedAction.b(string.Empty, key))
			{
				// name and value restart empty for each node, so a node that lacks a key adds an
				// empty value, or no entry at all if name stays empty.
				string name = "";
				string value = "";
				if (node.hoh.ContainsKey(LanvoDex.Actions.PdfNamedAction.b(string.Empty, key)))
				{
					name = node.hoh[LanvoDex.Actions.PdfNamedAction.b(string.Empty, key)].ToString();
				}
				if (node.hoh.ContainsKey(LanvoDex.Actions.PdfNamedAction.b(string.Empty, key)))
				{
					value = node.hoh[LanvoDex.Actions.PdfNamedAction.b(string.Empty, key)].ToString();
				}
				if (node.hom == LanvoDex.Actions.PdfNamedAction.b(string.Empty, key))
				{
					// For this node kind, the fixed string replaces any name read from hoh, while
					// the value read above is kept.
					name = LanvoDex.Actions.PdfNamedAction.b(string.Empty, key);
				}
				// Empty names are skipped, and for a repeated name the first value read is kept.
				if (!string.IsNullOrEmpty(name) && !entry.pfz.ContainsKey(name))
				{
					entry.pfz.Add(name, value);
				}
			}
		}
		// An entry that never got a pge is dropped, along with everything collected in pfz.
		if (!string.IsNullOrEmpty(entry.pge))
		{
			// Hashtable.Add throws ArgumentException if PageInfoByName already holds this pge, so
			// a second import with the same value fails here.
			PageInfoByName.Add(entry.pge, entry);
		}
	}

	/// <summary>
	/// Builds empty lookup tables and fixed lists, and uses a DefaultContext as the resource
	/// loader. The strings are read with key 8, while the loader overload uses key 4.
	/// </summary>
	public ActionTextLayout()
	{
		int key = 8;
		NodesByKey = new System.Collections.Hashtable();
		PageInfoByName = new System.Collections.Hashtable();
		AliasMap = new System.Collections.Hashtable();
		NodesByAlias = new System.Collections.Hashtable();
		colorTable = new System.Collections.Hashtable();
		formatter = new RenderOptions();
		attributeMap = new System.Collections.Hashtable();
		groupTables = new System.Collections.Generic.Dictionary<string, System.Collections.Hashtable>();
		resourceLoader = new DefaultContext();
		argumentCommands = new System.Collections.ArrayList(new object[9] { 10, 18, 6, 4, 1, 14, 12, 16, 8 });
		// Twenty command letters, each listed in both uppercase and lowercase.
		pathCommandChars = new System.Collections.ArrayList(new object[20]
		{
			'M', 'm', 'Z', 'z', 'L', 'l', 'H', 'h', 'V', 'v',
			'C', 'c', 'S', 's', 'Q', 'q', 'T', 't', 'A', 'a'
		});
		imageItems = new System.Collections.ArrayList(new object[8] { 9, 10, 11, 12, 13, 14, 15, 16 });
		flagValues = new System.Collections.ArrayList(new object[2] { 0, 1 });
		argumentValues = new System.Collections.Hashtable();
		defsTable = new System.Collections.Hashtable();
		keywordList = new string[1] { LanvoDex.Actions.PdfNamedAction.b(string.Empty, key) };
		// Multiline makes ^ and $ match at every line break, not only at the ends of the input.
		// IgnoreCase makes the match case-insensitive.
		patternRegex = new System.Text.RegularExpressions.Regex(LanvoDex.Actions.PdfNamedAction.b(string.Empty, key), System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Multiline);
		baseHeight = 10f;
		currentId = LanvoDex.Actions.PdfNamedAction.b(string.Empty, key);
		ignoredNames = new System.Collections.ArrayList(new object[5]
		{
			LanvoDex.Actions.PdfNamedAction.b(string.Empty, key),
			LanvoDex.Actions.PdfNamedAction.b(string.Empty, key),
			LanvoDex.Actions.PdfNamedAction.b(string.Empty, key),
			LanvoDex.Actions.PdfNamedAction.b(string.Empty, key),
			LanvoDex.Actions.PdfNamedAction.b(string.Empty, key)
		});
		annotationTable = new System.Collections.Hashtable();
		clipItems = new System.Collections.ArrayList(new object[2]
		{
			LanvoDex.Actions.PdfNamedAction.b(string.Empty, key),
			LanvoDex.Actions.PdfNamedAction.b(string.Empty, key)
		});
		heightPercentNames = new System.Collections.ArrayList(new object[2]
		{
			LanvoDex.Actions.PdfNamedAction.b(string.Empty, key),
			LanvoDex.Actions.PdfNamedAction.b(string.Empty, key)
		});
		diagonalPercentNames = new System.Collections.ArrayList(new object[1] { LanvoDex.Actions.PdfNamedAction.b(string.Empty, key) });
	}

	/// <summary>
	/// Sets up the same fields as the parameterless constructor, except that the strings are read
	/// with key 4.
	/// </summary>
	public ActionTextLayout(ResourceLoader loader)
	{
		int key = 4;
		NodesByKey = new System.Collections.Hashtable();
		PageInfoByName = new System.Collections.Hashtable();
		AliasMap = new System.Collections.Hashtable();
		NodesByAlias = new System.Collections.Hashtable();
		colorTable = new System.Collections.Hashtable();
		formatter = new RenderOptions();
		attributeMap = new System.Collections.Hashtable();
		groupTables = new System.Collections.Generic.Dictionary<string, System.Collections.Hashtable>();
		resourceLoader = new DefaultContext();
		argumentCommands = new System.Collections.ArrayList(new object[9] { 10, 18, 6, 4, 1, 14, 12, 16, 8 });
		pathCommandChars = new System.Collections.ArrayList(new object[20]
		{
			'M', 'm', 'Z', 'z', 'L', 'l', 'H', 'h', 'V', 'v',
			'C', 'c', 'S', 's', 'Q', 'q', 'T', 't', 'A', 'a'
		});
		imageItems = new System.Collections.ArrayList(new object[8] { 9, 10, 11, 12, 13, 14, 15, 16 });
		flagValues = new System.Collections.ArrayList(new object[2] { 0, 1 });
		argumentValues = new System.Collections.Hashtable();
		defsTable = new System.Collections.Hashtable();
		keywordList = new string[1] { LanvoDex.Actions.PdfNamedAction.b(string.Empty, key) };
		patternRegex = new System.Text.RegularExpressions.Regex(LanvoDex.Actions.PdfNamedAction.b(string.Empty, key), System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Multiline);
		baseHeight = 10f;
		currentId = LanvoDex.Actions.PdfNamedAction.b(string.Empty, key);
		ignoredNames = new System.Collections.ArrayList(new object[5]
		{
			LanvoDex.Actions.PdfNamedAction.b(string.Empty, key),
			LanvoDex.Actions.PdfNamedAction.b(string.Empty, key),
			LanvoDex.Actions.PdfNamedAction.b(string.Empty, key),
			LanvoDex.Actions.PdfNamedAction.b(string.Empty, key),
			LanvoDex.Actions.PdfNamedAction.b(string.Empty, key)
		});
		annotationTable = new System.Collections.Hashtable();
		clipItems = new System.Collections.ArrayList(new object[2]
		{
			LanvoDex.Actions.PdfNamedAction.b(string.Empty, key),
			LanvoDex.Actions.PdfNamedAction.b(string.Empty, key)
		});
		heightPercentNames = new System.Collections.ArrayList(new object[2]
		{
			LanvoDex.Actions.PdfNamedAction.b(string.Empty, key),
			LanvoDex.Actions.PdfNamedAction.b(string.Empty, key)
		});
		diagonalPercentNames = new System.Collections.ArrayList(new object[1] { LanvoDex.Actions.PdfNamedAction.b(string.Empty, key) });
		// This assignment replaces the DefaultContext set above, so the caller's loader is the one
		// kept, even when it is null.
		resourceLoader = loader;
	}

	/// <summary>
	/// Parses content, runs the action and layout passes over the parsed tree, and returns its size
	/// together with the filled render context.
	/// </summary>
	internal BoundsSize MeasureBounds(string content)
	{
		LayoutConstants parsed = ContentParser.adaz(content);
		this.ProcessActionTree(parsed.kjj, false);
		RenderContext3 context = new RenderContext3();
		System.Drawing.SizeF size = new System.Drawing.SizeF(0f, 0f);
		// The size passed here is still 0 by 0. LayoutElement below is the step that fills size by
		// reference.
		ApplyActionTransforms(parsed.kjj, size, false);
		BuildPageContent(parsed.kjj);
		this.LayoutElement(parsed.kjj, context, ref size);
		// If layout left either side at zero, that side is taken from the drawn bounds of the
		// context instead.
		if (size.Width == 0f || size.Height == 0f)
		{
			BoundsCalculator calculator = new BoundsCalculator();
			System.Drawing.RectangleF rectangleF = calculator.__nf5ca38f748a1d6eaf726b8a4(context);
			if (size.Width == 0f)
			{
				// Right is used, not Width, so the left offset is counted. A rectangle at x=5 with
				// width 20 gives 25.
				size.Width = rectangleF.Right;
			}
			if (size.Height == 0f)
			{
				size.Height = rectangleF.Bottom;
			}
		}
		// The result takes the size now, before the context transform is changed below.
		BoundsSize result = new BoundsSize(size.Width, size.Height);
		if (TransformMatrix.ahbv(context.__nd4735e3a265e16eee03f5971(), null))
		{
			// Installs a new TransformMatrix on the context when this check against null passes,
			// so the next line has a matrix to prepend to.
			context.aevg(new TransformMatrix());
		}
		// Read as m11, m12, m21, m22, dx, dy, this maps y to height minus y, which flips the
		// vertical axis. With height 100, y=10 becomes 90. Prepend applies this flip before the
		// existing transform.
		context.__nd4735e3a265e16eee03f5971().ahbt(new TransformMatrix(1f, 0f, 0f, -1f, 0f, size.Height), System.Drawing.Drawing2D.MatrixOrder.Prepend);
		// Hands the context, now flipped, to the result before it is returned.
		result.hww(context);
		return result;
	}
}
