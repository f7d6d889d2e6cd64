internal partial class PageRenderer : System.IDisposable, IRenderTarget
{
	/// <summary>
	/// Walks an array of form nodes, resolving each to a dictionary, reading its type, bounds and
	/// flags, then picking one drawing route per node. The secondPass argument selects which field
	/// types are drawn, so the caller renders some types in one call and others in a second.
	/// </summary>
	private void WalkFormNode(PdfArray nodes, bool secondPass)
	{
		// The same key value is passed to every name lookup below, and each lookup gives the entry
		// name the dictionary is queried with.
		int key = 9;
		// Declared outside the loop, so a node without a bounds entry reuses the rectangle of the
		// last earlier node that had one.
		System.Drawing.RectangleF bounds = default(System.Drawing.RectangleF);
		for (int index = 0; index < nodes.GetCount(); index++)
		{
			PdfDictionary node;
			// Array items may be indirect references, and Target resolves them to the referenced
			// object before the dictionary cast.
			if (nodes.GetItem(index) is PdfReference)
			{
				node = (nodes.GetItem(index) as PdfReference).Target() as PdfDictionary;
			}
			else
			{
				node = nodes.GetItem(index) as PdfDictionary;
			}

			// Both strings start empty, so comparisons against named types fail when the entry is
			// missing.
			string fieldType = string.Empty;
			string subtype = "";
			if (node.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", key)))
			{
				PdfName subtypeName = node.GetItem(LanvoDex.Actions.PdfNamedAction.b("", key)) as PdfName;
				if (subtypeName != null)
				{
					subtype = subtypeName.GetValue();
				}
			}
			if (node.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", key)))
			{
				PdfName typeName = node.GetItem(LanvoDex.Actions.PdfNamedAction.b("", key)) as PdfName;
				// The entry may be a direct name or a reference to one, and the reference is
				// followed when the direct cast gives null.
				if (typeName == null)
				{
					typeName = (node.GetItem(LanvoDex.Actions.PdfNamedAction.b("", key)) as PdfReference).Target() as PdfName;
				}
				fieldType = typeName.GetValue();
			}
			if (node.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", key)))
			{
				PdfDictionary characteristics = node.GetItem(LanvoDex.Actions.PdfNamedAction.b("", key)) as PdfDictionary;
				if (characteristics == null)
				{
					characteristics = (node.GetItem(LanvoDex.Actions.PdfNamedAction.b("", key)) as PdfReference).Target() as PdfDictionary;
				}
				if (characteristics.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", key)))
				{
					if (characteristics.GetItem(LanvoDex.Actions.PdfNamedAction.b("", key)) is PdfString)
					{
						(characteristics.GetItem(LanvoDex.Actions.PdfNamedAction.b("", key)) as PdfString).Decode();
					}
					else if (characteristics.GetItem(LanvoDex.Actions.PdfNamedAction.b("", key)) is PdfReference)
					{
						((characteristics.GetItem(LanvoDex.Actions.PdfNamedAction.b("", key)) as PdfReference).Target() as PdfString).Decode();
					}
				}
			}
			if (node.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", key)))
			{
				PdfArray rectangle;
				if (node.GetItem(LanvoDex.Actions.PdfNamedAction.b("", key)) is PdfReference)
				{
					rectangle = (node.GetItem(LanvoDex.Actions.PdfNamedAction.b("", key)) as PdfReference).Target() as PdfArray;
				}
				else if (node.GetItem(LanvoDex.Actions.PdfNamedAction.b("", key)) is PdfArray)
				{
					rectangle = node.GetItem(LanvoDex.Actions.PdfNamedAction.b("", key)) as PdfArray;
				}
				else
				{
					// A value that is neither a reference nor an array gives an empty array, and
					// its rectangle then replaces the previous bounds.
					rectangle = new PdfArray();
				}
				bounds = rectangle.ToRectangle();
			}
			if (node.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", key)))
			{
				PdfObject entry = node.GetItem(LanvoDex.Actions.PdfNamedAction.b("", key));
				if (entry is PdfReference)
				{
					entry = (entry as PdfReference).Target();
				}
				if (entry is PdfDictionary)
				{
					PdfDictionary entryDictionary = entry as PdfDictionary;
					if (entryDictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", key)))
					{
						(entryDictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", key)) as PdfNumber).GetFloatValue();
					}
				}
			}

			// Nodes are visible by default, and only the flag test below or the XFA step changes
			// that.
			bool visible = true;
			if (node.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", key)))
			{
				int flags = (node.GetItem(LanvoDex.Actions.PdfNamedAction.b("", key)) as PdfNumber).GetIntValue();
				// Bit value 2 of the flags integer hides the node: flags 6 hides it, while flags 4
				// leaves it visible.
				if ((flags & 2) > 0)
				{
					visible = false;
				}
			}

			// On the first pass only, an XFA form value looked up by the node's formatted entry
			// name is written onto the node and forces it visible, so data supplied through XFA is
			// drawn even for hidden nodes.
			if (!secondPass && fieldType == LanvoDex.Actions.PdfNamedAction.b("", key))
			{
				// When Page is null, no owning document is consulted and the XFA step is skipped.
				PdfDocumentEditor document = Page != null ? Page.GetOwner().Document as PdfDocumentEditor : null;
				if (document != null)
				{
					LanvoDex.Widget.PdfFormWidget form = document.Form as LanvoDex.Widget.PdfFormWidget;
					if (form != null && form.IsXFAForm && form.XFAForm != null)
					{
						string entryName = FormatEntry(node);
						string value = form.XFAForm[entryName];
						if (value != null)
						{
							if (!node.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", key)))
							{
								node.SetItem(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfString(value));
							}
							node.SetItem(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfString(value));
							visible = true;
						}
					}
				}
			}

			bool isPrimaryType = fieldType == LanvoDex.Actions.PdfNamedAction.b("", key)
				|| fieldType == LanvoDex.Actions.PdfNamedAction.b("", key)
				|| fieldType == LanvoDex.Actions.PdfNamedAction.b("", key)
				|| fieldType == LanvoDex.Actions.PdfNamedAction.b("", key)
				|| fieldType == LanvoDex.Actions.PdfNamedAction.b("", key)
				|| fieldType == LanvoDex.Actions.PdfNamedAction.b("", key);
			// The first pass draws six primary types and the second pass draws only two, so both
			// calls are needed for a full render.
			bool render = secondPass
				? fieldType == LanvoDex.Actions.PdfNamedAction.b("", key) || fieldType == LanvoDex.Actions.PdfNamedAction.b("", key)
				: isPrimaryType;
			if (!render || !visible)
			{
				continue;
			}

			// A node that carries this entry is drawn through DrawAppearance, and no later route
			// is tried for it.
			if (node.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", key)))
			{
				DrawAppearance(node, bounds, fieldType);
				continue;
			}

			// When the node lacks one entry but has another, drawing goes through a separate
			// widget dictionary. A direct, non-reference value, or a reference that does not
			// resolve to a dictionary, skips the node.
			if (!node.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", key)) && node.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", key)))
			{
				if (!(node.GetItem(LanvoDex.Actions.PdfNamedAction.b("", key)) is PdfReference))
				{
					continue;
				}
				PdfDictionary widget = (node.GetItem(LanvoDex.Actions.PdfNamedAction.b("", key)) as PdfReference).Target() as PdfDictionary;
				if (widget == null)
				{
					continue;
				}
				bool drawn = false;
				if (widget.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", key)))
				{
					DrawAppearance(widget, bounds, fieldType);
					drawn = true;
				}
				// The node's value is placed on the widget only while DrawTextField runs. If the
				// widget already held a value, that value is put back afterwards. SkipWidgetValues
				// can suppress this step.
				if (widget.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", key))
					&& widget.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", key))
					&& !SkipWidgetValues())
				{
					PdfObject savedValue = null;
					if (node.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", key)))
					{
						savedValue = widget.GetItem(LanvoDex.Actions.PdfNamedAction.b("", key));
						widget.SetItem(LanvoDex.Actions.PdfNamedAction.b("", key), node.GetItem(LanvoDex.Actions.PdfNamedAction.b("", key)));
					}
					DrawTextField(widget, bounds);
					if (savedValue != null)
					{
						widget.SetItem(LanvoDex.Actions.PdfNamedAction.b("", key), savedValue);
					}
					drawn = true;
				}
				// Once the widget has drawn anything, the node's own fallbacks are not tried.
				if (drawn)
				{
					continue;
				}
				// With nothing drawn from the widget, the node itself is drawn as a text field if
				// both entries are present, or if the other entry is absent and a kind number
				// equals 4; any other case draws nothing.
				if (node.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", key)) && node.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", key)))
				{
					DrawTextField(node, bounds);
					continue;
				}
				if (node.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", key)) && !node.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", key)))
				{
					PdfNumber kind = node.GetItem(LanvoDex.Actions.PdfNamedAction.b("", key)) as PdfNumber;
					if (kind != null && kind.GetIntValue() == 4)
					{
						DrawTextField(node, bounds);
					}
				}
				continue;
			}

			// One type and subtype pairing draws an XObject with null inputs between SaveState and
			// RestoreState, so graphics-state changes it makes do not carry over to later nodes.
			if (fieldType == LanvoDex.Actions.PdfNamedAction.b("", key) && subtype == LanvoDex.Actions.PdfNamedAction.b("", key))
			{
				SaveState();
				DrawXObject(null, null, bounds, 0, fieldType);
				RestoreState();
				continue;
			}
			// These last two routes repeat the fallbacks used after a widget lookup, for nodes
			// that took no widget route.
			if (node.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", key)) && node.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", key)))
			{
				DrawTextField(node, bounds);
				continue;
			}
			if (node.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", key)) && !node.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", key)))
			{
				PdfNumber kind = node.GetItem(LanvoDex.Actions.PdfNamedAction.b("", key)) as PdfNumber;
				if (kind != null && kind.GetIntValue() == 4)
				{
					DrawTextField(node, bounds);
				}
			}
		}
	}
}
