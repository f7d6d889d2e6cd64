internal partial class HtmlDocumentImporter : sprᾧ, System.IDisposable {
	/// <summary>
	/// Applies an element's inline style to a new element state and reports whether there was any
	/// style text at all. The text is split into declarations, each property name is looked up in a
	/// shared name-to-index table, and the switch on that index writes the value into the state,
	/// its BorderFormat or a few instance flags. The method returns false, with no state pushed,
	/// when the combined text is empty. pageBreakApplied is only ever set to true here, never
	/// reset.
	/// </summary>
	private bool ApplyNodeStyle(System.Xml.XmlNode node, ref bool pageBreakApplied)
	{
		int seed=4;
		// The node text and the attribute value are joined with no separator. If the first part
		// does not end in ';', its last declaration and the attribute's first declaration become
		// one entry.
		string styleText=string.Concat(NodeTextReader.ᜀ(node),this.GetAttributeValue(node,WelriTec.Collections.ColumnCollection.b("",seed)));
		// The lowercased node name is empty when Name is null. Cases 20, 25 and 50 use it for
		// element-specific rules.
		string nodeName=node.Name!=null?node.Name.ToLower():string.Empty;
		// This returns before PushListState, so nodes without style leave the state stack
		// untouched.
		if(styleText.Length==0)
		{
			return false;
		}
		// The pushed state gets a new BorderFormat and cleared spacing and padding before any
		// declaration runs, so the border and spacing cases below start from these reset values.
		ElementState state=PushListState();
		state.Borders=new BorderFormat(null);
		state.ClearSpacing();
		state.ClearPadding();
		// Empty entries are dropped, so "a:1;;b:2;" yields exactly two declarations.
		string[] declarations=styleText.Split(new char[]{';'},System.StringSplitOptions.RemoveEmptyEntries);
		// A single space is the separator for the shorthand cases and for trimming values.
		char[] separator=new char[]{' '};
		// The regex is built once per call. Its matches are removed case-insensitively from every
		// value before dispatch.
		System.Text.RegularExpressions.Regex regex=new System.Text.RegularExpressions.Regex(WelriTec.Collections.ColumnCollection.b("",seed),System.Text.RegularExpressions.RegexOptions.IgnoreCase);
		for(int i=0;i<declarations.Length;i++)
		{
			// The split on ':' only isolates the property name. The value is cut from the full
			// declaration, so colons inside it survive: "x: url(c:\a)" gives property "x" and
			// value "url(c:\a)" once the leading colon and spaces are trimmed.
			string[] parts=declarations[i].Split(new char[]{':'});
			string property=parts[0].ToLower().Trim();
			// Declarations with no name before the colon, such as ":x" or all-space entries, are
			// skipped.
			if(string.IsNullOrEmpty(property))
			{
				continue;
			}
			// The value is lowercased here, so every comparison and file path below sees lowercase
			// text.
			string value=declarations[i].Remove(0,parts[0].Length).ToLower().Trim(new char[]{' ',':'});
			// After the regex removal, spaces exposed at either end are trimmed again.
			value=regex.Replace(value,string.Empty).Trim(separator);
			// The table is built on first use and kept in the static LookupTables.ឱ, so later
			// calls and other instances reuse it. Its 58 entries map to indexes 0 through 57, the
			// same range the switch handles.
			if(LookupTables.ឱ==null)
			{
				System.Collections.Generic.Dictionary<string,int> table=new System.Collections.Generic.Dictionary<string,int>(58);
				table.Add(WelriTec.Collections.ColumnCollection.b("",seed),0);
				table.Add(WelriTec.Collections.ColumnCollection.b("",seed),1);
				table.Add(WelriTec.Collections.ColumnCollection.b("",seed),2);
				table.Add(WelriTec.Collections.ColumnCollection.b("",seed),3);
				table.Add(WelriTec.Collections.ColumnCollection.b("",seed),4);
				table.Add(WelriTec.Collections.ColumnCollection.b("",seed),5);
				table.Add(WelriTec.Collections.ColumnCollection.b("",seed),6);
				table.Add(WelriTec.Collections.ColumnCollection.b("",seed),7);
				table.Add(WelriTec.Collections.ColumnCollection.b("",seed),8);
				table.Add(WelriTec.Collections.ColumnCollection.b("",seed),9);
				table.Add(WelriTec.Collections.ColumnCollection.b("",seed),10);
				table.Add(WelriTec.Collections.ColumnCollection.b("",seed),11);
				table.Add(WelriTec.Collections.ColumnCollection.b("",seed),12);
				table.Add(WelriTec.Collections.ColumnCollection.b("",seed),13);
				table.Add(WelriTec.Collections.ColumnCollection.b("",seed),14);
				table.Add(WelriTec.Collections.ColumnCollection.b("",seed),15);
				table.Add(WelriTec.Collections.ColumnCollection.b("",seed),16);
				table.Add(WelriTec.Collections.ColumnCollection.b("",seed),17);
				table.Add(WelriTec.Collections.ColumnCollection.b("",seed),18);
				table.Add(WelriTec.Collections.ColumnCollection.b("",seed),19);
				table.Add(WelriTec.Collections.ColumnCollection.b("",seed),20);
				table.Add(WelriTec.Collections.ColumnCollection.b("",seed),21);
				table.Add(WelriTec.Collections.ColumnCollection.b("",seed),22);
				table.Add(WelriTec.Collections.ColumnCollection.b("",seed),23);
				table.Add(WelriTec.Collections.ColumnCollection.b("",seed),24);
				table.Add(WelriTec.Collections.ColumnCollection.b("",seed),25);
				table.Add(WelriTec.Collections.ColumnCollection.b("",seed),26);
				table.Add(WelriTec.Collections.ColumnCollection.b("",seed),27);
				table.Add(WelriTec.Collections.ColumnCollection.b("",seed),28);
				table.Add(WelriTec.Collections.ColumnCollection.b("",seed),29);
				table.Add(WelriTec.Collections.ColumnCollection.b("",seed),30);
				table.Add(WelriTec.Collections.ColumnCollection.b("",seed),31);
				table.Add(WelriTec.Collections.ColumnCollection.b("",seed),32);
				table.Add(WelriTec.Collections.ColumnCollection.b("",seed),33);
				table.Add(WelriTec.Collections.ColumnCollection.b("",seed),34);
				table.Add(WelriTec.Collections.ColumnCollection.b("",seed),35);
				table.Add(WelriTec.Collections.ColumnCollection.b("",seed),36);
				table.Add(WelriTec.Collections.ColumnCollection.b("",seed),37);
				table.Add(WelriTec.Collections.ColumnCollection.b("",seed),38);
				table.Add(WelriTec.Collections.ColumnCollection.b("",seed),39);
				table.Add(WelriTec.Collections.ColumnCollection.b("",seed),40);
				table.Add(WelriTec.Collections.ColumnCollection.b("",seed),41);
				table.Add(WelriTec.Collections.ColumnCollection.b("",seed),42);
				table.Add(WelriTec.Collections.ColumnCollection.b("",seed),43);
				table.Add(WelriTec.Collections.ColumnCollection.b("",seed),44);
				table.Add(WelriTec.Collections.ColumnCollection.b("",seed),45);
				table.Add(WelriTec.Collections.ColumnCollection.b("",seed),46);
				table.Add(WelriTec.Collections.ColumnCollection.b("",seed),47);
				table.Add(WelriTec.Collections.ColumnCollection.b("",seed),48);
				table.Add(WelriTec.Collections.ColumnCollection.b("",seed),49);
				table.Add(WelriTec.Collections.ColumnCollection.b("",seed),50);
				table.Add(WelriTec.Collections.ColumnCollection.b("",seed),51);
				table.Add(WelriTec.Collections.ColumnCollection.b("",seed),52);
				table.Add(WelriTec.Collections.ColumnCollection.b("",seed),53);
				table.Add(WelriTec.Collections.ColumnCollection.b("",seed),54);
				table.Add(WelriTec.Collections.ColumnCollection.b("",seed),55);
				table.Add(WelriTec.Collections.ColumnCollection.b("",seed),56);
				table.Add(WelriTec.Collections.ColumnCollection.b("",seed),57);
				LookupTables.ឱ=table;
			}
			int index;
			// Unrecognised property names are skipped silently. The state keeps whatever earlier
			// declarations set.
			if(!LookupTables.ឱ.TryGetValue(property,out index))
			{
				continue;
			}
			// values and elementName are scratch variables shared by several cases below.
			string[] values;
			string elementName;
			switch(index)
			{
				case 0:
				{
					state.FontName(value);
					break;
				}
				case 1:
				{
					// The strike-through and hidden checks are independent. One value sets
					// strike-through, a different one sets hidden, and other values change
					// nothing.
					if(value==WelriTec.Collections.ColumnCollection.b("",seed)||value==WelriTec.Collections.ColumnCollection.b("",seed))
					{
						state.StrikeThrough(true);
					}
					if(value==WelriTec.Collections.ColumnCollection.b("",seed))
					{
						state.Hidden(true);
					}
					break;
				}
				case 2:
				{
					// Only one specific value clears bold. Any other value, including an empty or
					// unknown one, sets bold.
					if(value==WelriTec.Collections.ColumnCollection.b("",seed))
					{
						state.Bold(false);
					}
					else
					{
						state.Bold(true);
					}
					break;
				}
				case 3:
				{
					// The size depends on the script position already in the state. A declaration
					// handled by case 14 earlier in the same style changes the branch taken here,
					// but a later one does not.
					if(state.ScriptPosition()==WelriTec.Documents.SubSuperScript.None)
					{
						if(value==WelriTec.Collections.ColumnCollection.b("",seed))
						{
							// The keyword value gives 10 in both branches, with no doubling.
							state.FontSize(10f);
						}
						else
						{
							state.FontSize(this.RoundFontSize(value,state.FontSize()));
						}
					}
					else
					{
						if(value==WelriTec.Collections.ColumnCollection.b("",seed))
						{
							state.FontSize(10f);
						}
						else
						{
							// With a sub- or superscript active, the rounded size is doubled. A
							// rounded size of 6 is stored as 12.
							state.FontSize(this.RoundFontSize(value,state.FontSize())*2f);
						}
					}
					break;
				}
				case 4:
				{
					// Cases 4 to 7 convert the length to a float and cast it to short, which drops
					// the fraction: 2.9 becomes 2.
					state.OutlineLevel((short)System.Convert.ToSingle(ConvertLength(value)));
					break;
				}
				case 5:
				{
					state.Columns((short)System.Convert.ToSingle(ConvertLength(value)));
					break;
				}
				case 6:
				{
					state.Rank((short)System.Convert.ToSingle(ConvertLength(value)));
					break;
				}
				case 7:
				{
					state.ColumnSpacing((short)System.Convert.ToSingle(ConvertLength(value)));
					break;
				}
				case 8:
				{
					// Empty values are ignored. Three values map to the three grid pitch types,
					// and any other value leaves the pitch unchanged.
					if(!string.IsNullOrEmpty(value))
					{
						if(value==WelriTec.Collections.ColumnCollection.b("",seed))
						{
							state.GridPitch(WelriTec.Documents.GridPitchType.LinesOnly);
						}
						else if(value==WelriTec.Collections.ColumnCollection.b("",seed))
						{
							state.GridPitch(WelriTec.Documents.GridPitchType.CharsAndLine);
						}
						else if(value==WelriTec.Collections.ColumnCollection.b("",seed))
						{
							state.GridPitch(WelriTec.Documents.GridPitchType.SnapToChars);
						}
					}
					break;
				}
				case 9:
				{
					// float.Parse with the invariant culture throws a FormatException if
					// ConvertLength does not return a number.
					state.CharSpacing(float.Parse(ConvertLength(value),(System.IFormatProvider) System.Globalization.CultureInfo.InvariantCulture));
					break;
				}
				case 10:
				{
					if(value==WelriTec.Collections.ColumnCollection.b("",seed)||value==WelriTec.Collections.ColumnCollection.b("",seed))
					{
						// This sets the importer's isInitialized field, not the state. Nothing in
						// this method sets it back to false.
						isInitialized=true;
					}
					break;
				}
				case 11:
				{
					// The flag is set whenever this property appears, whatever its value.
					hasPendingBreak=true;
					break;
				}
				case 12:
				{
					if(value==WelriTec.Collections.ColumnCollection.b("",seed))
					{
						state.NoProofing(true);
					}
					else
					{
						// isAbsolute starts true. ConvertUnitValue receives it by ref and may
						// change it to report the unit kind.
						bool isAbsolute=true;
						state.Spacing(float.Parse(this.ConvertUnitValue(value,true,ref isAbsolute),(System.IFormatProvider) System.Globalization.CultureInfo.InvariantCulture));
						// For a non-absolute unit, the spacing just parsed is replaced by
						// Spacing2() times 12, and the rule becomes Multiple. A Spacing2 of 1.5
						// gives 18.
						if(!isAbsolute)
						{
							state.Spacing(state.Spacing2()*12f);
							state.LineSpacingMode(WelriTec.LineSpacingRule.Multiple);
						}
					}
					break;
				}
				case 13:
				{
					// The state's current alignment is passed alongside the value to
					// ParseHorizontalAlignment.
					state.Alignment(this.ParseHorizontalAlignment(value,state.Alignment()));
					break;
				}
				case 14:
				{
					// The script position set here affects font-size declarations that come after
					// it in the same style (case 3).
					state.ScriptPosition(ParseSubSuperScript(value));
					break;
				}
				case 15:
				{
					// One value sets italic and a different one sets hidden. Other values change
					// nothing.
					if(value==WelriTec.Collections.ColumnCollection.b("",seed))
					{
						state.Italic(true);
					}
					if(value==WelriTec.Collections.ColumnCollection.b("",seed))
					{
						state.Hidden(true);
					}
					break;
				}
				case 16:
				{
					state.ForeColor(ColorParser.ᜀ(value));
					break;
				}
				case 17:
				{
					// Cases 17 to 19 apply only when the node name differs from all three names
					// compared here. Case 17 hands the raw value to LoadImages.
					elementName=node.Name.ToLower();
					if(elementName!=WelriTec.Collections.ColumnCollection.b("",seed)&&elementName!=WelriTec.Collections.ColumnCollection.b("",seed)&&elementName!=WelriTec.Collections.ColumnCollection.b("",seed))
					{
						this.LoadImages(state,value);
					}
					break;
				}
				case 18:
				{
					elementName=node.Name.ToLower();
					if(elementName!=WelriTec.Collections.ColumnCollection.b("",seed)&&elementName!=WelriTec.Collections.ColumnCollection.b("",seed)&&elementName!=WelriTec.Collections.ColumnCollection.b("",seed))
					{
						// The image loads only when the extracted path exists, so missing files
						// are ignored. The path was lowercased above. An existing file that is not
						// a valid image makes Image.FromFile throw.
						string imagePath=ExtractQuoted(value);
						if(System.IO.File.Exists(imagePath))
						{
							state.Picture(System.Drawing.Image.FromFile(imagePath));
						}
					}
					break;
				}
				case 19:
				{
					elementName=node.Name.ToLower();
					if(elementName!=WelriTec.Collections.ColumnCollection.b("",seed)&&elementName!=WelriTec.Collections.ColumnCollection.b("",seed)&&elementName!=WelriTec.Collections.ColumnCollection.b("",seed))
					{
						state.BackColor(ColorParser.ᜀ(value));
					}
					break;
				}
				case 20:
				{
					state.LeftIndent(System.Convert.ToSingle(ConvertLength(value)));
					// For three node names, the left indent is also added to the current
					// SpaceBefore. A SpaceBefore of 6 with a left indent of 10 becomes 16.
					if(nodeName==WelriTec.Collections.ColumnCollection.b("",seed)||nodeName==WelriTec.Collections.ColumnCollection.b("",seed)||nodeName==WelriTec.Collections.ColumnCollection.b("",seed))
					{
						state.SpaceBefore(state.SpaceBefore()+state.LeftIndent());
					}
					break;
				}
				case 21:
				{
					// The first-line indent accumulates instead of being replaced. Declarations of
					// 5 and 3 add 8 to the existing value.
					state.FirstLineIndent(state.FirstLineIndent()+System.Convert.ToSingle(ConvertLength(value)));
					break;
				}
				case 22:
				{
					state.RightIndent(System.Convert.ToSingle(ConvertLength(value)));
					break;
				}
				case 23:
				{
					// One keyword stores -1 instead of a converted length.
					if(value.ToLower()==WelriTec.Collections.ColumnCollection.b("",seed))
					{
						state.Indent(-1f);
					}
					else
					{
						state.Indent(System.Convert.ToSingle(ConvertLength(value)));
					}
					break;
				}
				case 24:
				{
					// As in case 23, one keyword stores -1 in Spacing2 instead of a length.
					if(value.ToLower()==WelriTec.Collections.ColumnCollection.b("",seed))
					{
						state.Spacing2(-1f);
					}
					else
					{
						state.Spacing2(System.Convert.ToSingle(ConvertLength(value)));
					}
					break;
				}
				case 25:
				{
					// This shorthand takes 1 to 4 space-separated parts, and other counts set
					// nothing. Because empty entries are kept, a doubled space inside the value
					// adds an empty part to the count and to ConvertLength.
					values=value.Split(separator);
					switch(values.Length)
					{
						case 1:
						{
							state.Indent(System.Convert.ToSingle(ConvertLength(values[0])));
							state.RightIndent(System.Convert.ToSingle(ConvertLength(values[0])));
							state.Spacing2(System.Convert.ToSingle(ConvertLength(values[0])));
							state.LeftIndent(System.Convert.ToSingle(ConvertLength(values[0])));
							break;
						}
						case 2:
						{
							// With two parts, the first goes to Spacing2 and Indent and the second
							// to both side indents.
							float vertical=System.Convert.ToSingle(ConvertLength(values[0]));
							state.Spacing2(vertical);
							state.Indent(vertical);
							float horizontal=System.Convert.ToSingle(ConvertLength(values[1]));
							state.RightIndent(horizontal);
							state.LeftIndent(horizontal);
							break;
						}
						case 3:
						{
							// With three parts, the first goes to Indent, the second to both side
							// indents and the third to Spacing2.
							state.Indent(System.Convert.ToSingle(ConvertLength(values[0])));
							float horizontal=System.Convert.ToSingle(ConvertLength(values[1]));
							state.RightIndent(horizontal);
							state.LeftIndent(horizontal);
							state.Spacing2(System.Convert.ToSingle(ConvertLength(values[2])));
							break;
						}
						case 4:
						{
							// With four parts, the order is Indent, RightIndent, Spacing2,
							// LeftIndent.
							state.Indent(System.Convert.ToSingle(ConvertLength(values[0])));
							state.RightIndent(System.Convert.ToSingle(ConvertLength(values[1])));
							state.Spacing2(System.Convert.ToSingle(ConvertLength(values[2])));
							state.LeftIndent(System.Convert.ToSingle(ConvertLength(values[3])));
							break;
						}
					}
					// This is the same SpaceBefore adjustment as case 20, made after the shorthand
					// has set LeftIndent.
					if(nodeName==WelriTec.Collections.ColumnCollection.b("",seed)||nodeName==WelriTec.Collections.ColumnCollection.b("",seed)||nodeName==WelriTec.Collections.ColumnCollection.b("",seed))
					{
						state.SpaceBefore(state.SpaceBefore()+state.LeftIndent());
					}
					break;
				}
				case 26:
				{
					// Cases 26 to 29 pass one side's colour, width and style by ref, so
					// ParseBorder writes straight into the state's BorderFormat. This needs those
					// members to be fields, since C# cannot pass properties by ref.
					this.ParseBorder(value,ref state.Borders.BottomColor,ref state.Borders.BottomWidth,ref state.Borders.BottomStyle);
					break;
				}
				case 27:
				{
					this.ParseBorder(value,ref state.Borders.TopColor,ref state.Borders.TopWidth,ref state.Borders.TopStyle);
					break;
				}
				case 28:
				{
					this.ParseBorder(value,ref state.Borders.LeftColor,ref state.Borders.LeftWidth,ref state.Borders.LeftStyle);
					break;
				}
				case 29:
				{
					this.ParseBorder(value,ref state.Borders.RightColor,ref state.Borders.RightWidth,ref state.Borders.RightStyle);
					break;
				}
				case 30:
				{
					// Case 30 sets the colour of all sides, and cases 31 to 34 set one side each.
					state.Borders.AllColor=ColorParser.ᜀ(value);
					break;
				}
				case 31:
				{
					state.Borders.LeftColor=ColorParser.ᜀ(value);
					break;
				}
				case 32:
				{
					state.Borders.RightColor=ColorParser.ᜀ(value);
					break;
				}
				case 33:
				{
					state.Borders.TopColor=ColorParser.ᜀ(value);
					break;
				}
				case 34:
				{
					state.Borders.BottomColor=ColorParser.ᜀ(value);
					break;
				}
				case 35:
				{
					// Unlike cases 25 and 48, this split drops empty entries, so extra spaces do
					// not change the part count. One part sets all widths. Two set top/bottom,
					// then right/left. Three set top, right/left, bottom. Four set top, right,
					// bottom, left.
					values=value.Split(separator,System.StringSplitOptions.RemoveEmptyEntries);
					switch(values.Length)
					{
						case 1:
						{
							state.Borders.AllWidth=ParseSizeValue(values[0]);
							break;
						}
						case 2:
						{
							float vertical=ParseSizeValue(values[0]);
							state.Borders.BottomWidth=vertical;
							state.Borders.TopWidth=vertical;
							float horizontal=ParseSizeValue(values[1]);
							state.Borders.RightWidth=horizontal;
							state.Borders.LeftWidth=horizontal;
							break;
						}
						case 3:
						{
							state.Borders.TopWidth=ParseSizeValue(values[0]);
							float horizontal=ParseSizeValue(values[1]);
							state.Borders.RightWidth=horizontal;
							state.Borders.LeftWidth=horizontal;
							state.Borders.BottomWidth=ParseSizeValue(values[2]);
							break;
						}
						case 4:
						{
							state.Borders.TopWidth=ParseSizeValue(values[0]);
							state.Borders.RightWidth=ParseSizeValue(values[1]);
							state.Borders.BottomWidth=ParseSizeValue(values[2]);
							state.Borders.LeftWidth=ParseSizeValue(values[3]);
							break;
						}
					}
					break;
				}
				case 36:
				{
					// Cases 36 to 39 set a single side's width.
					state.Borders.LeftWidth=ParseSizeValue(value);
					break;
				}
				case 37:
				{
					state.Borders.RightWidth=ParseSizeValue(value);
					break;
				}
				case 38:
				{
					state.Borders.TopWidth=ParseSizeValue(value);
					break;
				}
				case 39:
				{
					state.Borders.BottomWidth=ParseSizeValue(value);
					break;
				}
				case 40:
				{
					// The style shorthand uses the same part-count mapping as the width shorthand,
					// with ParseBorderStyle for each part.
					values=value.Split(separator,System.StringSplitOptions.RemoveEmptyEntries);
					switch(values.Length)
					{
						case 1:
						{
							state.Borders.AllStyle=ParseBorderStyle(values[0]);
							break;
						}
						case 2:
						{
							WelriTec.Documents.BorderStyle vertical=ParseBorderStyle(values[0]);
							state.Borders.BottomStyle=vertical;
							state.Borders.TopStyle=vertical;
							WelriTec.Documents.BorderStyle horizontal=ParseBorderStyle(values[1]);
							state.Borders.RightStyle=horizontal;
							state.Borders.LeftStyle=horizontal;
							break;
						}
						case 3:
						{
							state.Borders.TopStyle=ParseBorderStyle(values[0]);
							WelriTec.Documents.BorderStyle horizontal=ParseBorderStyle(values[1]);
							state.Borders.RightStyle=horizontal;
							state.Borders.LeftStyle=horizontal;
							state.Borders.BottomStyle=ParseBorderStyle(values[2]);
							break;
						}
						case 4:
						{
							state.Borders.TopStyle=ParseBorderStyle(values[0]);
							state.Borders.RightStyle=ParseBorderStyle(values[1]);
							state.Borders.BottomStyle=ParseBorderStyle(values[2]);
							state.Borders.LeftStyle=ParseBorderStyle(values[3]);
							break;
						}
					}
					break;
				}
				case 41:
				{
					// Cases 41 to 44 set a single side's style.
					state.Borders.LeftStyle=ParseBorderStyle(value);
					break;
				}
				case 42:
				{
					state.Borders.RightStyle=ParseBorderStyle(value);
					break;
				}
				case 43:
				{
					state.Borders.TopStyle=ParseBorderStyle(value);
					break;
				}
				case 44:
				{
					state.Borders.BottomStyle=ParseBorderStyle(value);
					break;
				}
				case 45:
				{
					// The same value is parsed four times, once per side, so it sets colour, width
					// and style on every side.
					this.ParseBorder(value,ref state.Borders.RightColor,ref state.Borders.RightWidth,ref state.Borders.RightStyle);
					this.ParseBorder(value,ref state.Borders.LeftColor,ref state.Borders.LeftWidth,ref state.Borders.LeftStyle);
					this.ParseBorder(value,ref state.Borders.BottomColor,ref state.Borders.BottomWidth,ref state.Borders.BottomStyle);
					this.ParseBorder(value,ref state.Borders.TopColor,ref state.Borders.TopWidth,ref state.Borders.TopStyle);
					break;
				}
				case 46:
				{
					if(value==WelriTec.Collections.ColumnCollection.b("",seed))
					{
						// This sets an importer flag, not the state, and only for one value.
						hasPendingParagraph=true;
					}
					break;
				}
				case 47:
				{
					if(value==WelriTec.Collections.ColumnCollection.b("",seed))
					{
						// For one value, the page break is recorded in three places: the importer
						// flag, the state, and the caller's ref argument. Other values leave
						// pageBreakApplied as the caller passed it.
						hasNestedStyle=true;
						state.PageBreak(HtmlPageBreak.Always);
						pageBreakApplied=true;
					}
					break;
				}
				case 48:
				{
					// The first part always goes to SpaceAfter. One part sets all four. Two parts
					// put the second into SpaceBefore and LineSpacing. Three parts put the third
					// into Indent2. Four parts give SpaceAfter, LineSpacing, Indent2, SpaceBefore.
					// Empty entries are kept, as in case 25.
					values=value.Split(separator);
					switch(values.Length)
					{
						case 1:
						{
							state.SpaceBefore(System.Convert.ToSingle(ConvertLength(values[0])));
							state.LineSpacing(System.Convert.ToSingle(ConvertLength(values[0])));
							state.SpaceAfter(System.Convert.ToSingle(ConvertLength(values[0])));
							state.Indent2(System.Convert.ToSingle(ConvertLength(values[0])));
							break;
						}
						case 2:
						{
							state.SpaceAfter(System.Convert.ToSingle(ConvertLength(values[0])));
							state.Indent2(System.Convert.ToSingle(ConvertLength(values[0])));
							state.SpaceBefore(System.Convert.ToSingle(ConvertLength(values[1])));
							state.LineSpacing(System.Convert.ToSingle(ConvertLength(values[1])));
							break;
						}
						case 3:
						{
							state.SpaceAfter(System.Convert.ToSingle(ConvertLength(values[0])));
							state.SpaceBefore(System.Convert.ToSingle(ConvertLength(values[1])));
							state.LineSpacing(System.Convert.ToSingle(ConvertLength(values[1])));
							state.Indent2(System.Convert.ToSingle(ConvertLength(values[2])));
							break;
						}
						case 4:
						{
							state.SpaceAfter(System.Convert.ToSingle(ConvertLength(values[0])));
							state.LineSpacing(System.Convert.ToSingle(ConvertLength(values[1])));
							state.Indent2(System.Convert.ToSingle(ConvertLength(values[2])));
							state.SpaceBefore(System.Convert.ToSingle(ConvertLength(values[3])));
							break;
						}
					}
					break;
				}
				case 49:
				{
					// This replaces SpaceBefore, unlike cases 20 and 25, which add to it. If it
					// comes later in the same style, the indent they added is overwritten.
					state.SpaceBefore(System.Convert.ToSingle(ConvertLength(value)));
					break;
				}
				case 50:
				{
					// Line spacing from this property applies only for one node name.
					if(nodeName==WelriTec.Collections.ColumnCollection.b("",seed))
					{
						state.LineSpacing(System.Convert.ToSingle(ConvertLength(value)));
					}
					break;
				}
				case 51:
				{
					state.SpaceAfter(System.Convert.ToSingle(ConvertLength(value)));
					break;
				}
				case 52:
				{
					state.Indent2(System.Convert.ToSingle(ConvertLength(value)));
					break;
				}
				case 53:
				{
					// The result goes to ActiveContext.ᜁ, not to the pushed state.
					ActiveContext.ᜁ(ParseRubyAlign(value));
					break;
				}
				case 54:
				{
					// Only one value sets keep-together. Other values leave it as it was.
					if(value.ToLower()==WelriTec.Collections.ColumnCollection.b("",seed))
					{
						state.KeepTogether(true);
					}
					break;
				}
				case 55:
				{
					if(value==WelriTec.Collections.ColumnCollection.b("",seed))
					{
						state.HasChanged=true;
					}
					break;
				}
				case 56:
				{
					// Two values set keep-with-next on or off. Any other value leaves it
					// unchanged.
					if(value.ToLower()==WelriTec.Collections.ColumnCollection.b("",seed))
					{
						state.KeepWithNext(true);
					}
					else if(value.ToLower()==WelriTec.Collections.ColumnCollection.b("",seed))
					{
						state.KeepWithNext(false);
					}
					break;
				}
				case 57:
				{
					// Only one value sets Visible2. Other values leave it as it was.
					if(value.ToLower()==WelriTec.Collections.ColumnCollection.b("",seed))
					{
						state.Visible2(true);
					}
					break;
				}
			}
		}
		// True means style text was present, even if no declaration matched the table.
		return true;
	}
}
