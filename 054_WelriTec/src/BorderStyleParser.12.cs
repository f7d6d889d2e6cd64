/*
 * Helpers for a converter that turns XML markup into document formatting. EnterContext manages a
 * stack of element contexts, and GetAttributeValue reads attributes without regard to case.
 * Several parsers map text values to font sizes in points, alignments and sub/superscript
 * settings. ApplyListFormat, StartListLevel and CreateListStyle share listLevel, currentParagraph
 * and the list style stack to attach list numbering to the current paragraph. Small tree checks
 * look at sibling and ancestor node names.
 */
using System;
using System.Xml;
using System.Xml.Xsl;
using System.Xml.Schema;
using System.Drawing;
using System.Globalization;

using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class BorderStyleParser : ConverterBase, IDisposable
	{
		#region methods

		/// <summary>
		/// Pushes a new context and returns it; the caller owns the matching pop. An existing
		/// context is cloned so that changes to the inner element don't leak into the outer one.
		/// With no context it reuses the container stack's top as is, without Clone, and otherwise
		/// starts from a fresh default.
		/// </summary>
		private BorderStyleParser.ElementContext EnterContext()
		{
			BorderStyleParser.ElementContext entry;
			if (this.ContextStack.Count > 0 && this.ContextStack.Peek() != null)
			{
				entry = this.ContextStack.Peek().Clone();
			}
			else
			{
				if (this.ContainerStack.Count > 0 && this.ContainerStack.Peek() != null)
				{
					entry = this.ContainerStack.Peek();
				}
				else
				{
					entry = new BorderStyleParser.ElementContext();
				}
			}
			this.ContextStack.Push(entry);
			return entry;
		}

		/// <summary>
		/// Matches on LocalName, so any namespace prefix is ignored, and the first match wins. A
		/// missing attribute yields string.Empty rather than null, which is why callers test with
		/// IsNullOrEmpty.
		/// </summary>
		private string GetAttributeValue(XmlNode node, string attributeName)
		{
			attributeName = attributeName.ToLower();
			XmlAttribute attribute = null;
			for (int i = 0; i < node.Attributes.Count; i++)
			{
				attribute = node.Attributes[i];
				if (attribute.LocalName.ToLower() == attributeName)
				{
					return attribute.Value;
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// Returns points. A negative parentSize is replaced by 3 before any relative unit is
		/// applied. Named keywords map to fixed sizes first; after that the suffix checks run in
		/// order, so the first suffix that matches wins.
		/// </summary>
		private double ParseFontSize(string value, float parentSize)
		{
			if (parentSize < 0f)
			{
				parentSize = 3f;
			}
			if (value != null)
			{
				if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 17))
				{
					return 7.5;
				}
				if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 17))
				{
					return 10;
				}
				if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 17))
				{
					return 12;
				}
				if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 17))
				{
					return 13.5;
				}
				if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 17))
				{
					return 18;
				}
				if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 17))
				{
					return 24;
				}
				if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 17))
				{
					return 36;
				}
				if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 17))
				{
					return 10;
				}
				if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 17))
				{
					return 12;
				}
				if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 17))
				{
					return 13.5;
				}
			}
			if (value.EndsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 17)))
			{
				// The number is a share of the parent size out of 100; for example, parent 12 and
				// number 150 give 12 * 150 / 100 = 18.
				return parentSize * this.ParseNumberBefore(value, Spire.CompoundFile.Doc.ClipboardData.b("", 17)) / 100f;
			}
			if (value.EndsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 17)))
			{
				return parentSize * this.ParseNumberBefore(value, Spire.CompoundFile.Doc.ClipboardData.b("", 17));
			}
			if (value.EndsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 17)))
			{
				// Half the parent size is taken per unit; for example, parent 12 and number 2 give
				// 6 * 2 = 12.
				return parentSize / 2f * this.ParseNumberBefore(value, Spire.CompoundFile.Doc.ClipboardData.b("", 17));
			}
			if (value.EndsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 17)))
			{
				return this.ParseNumberBefore(value, Spire.CompoundFile.Doc.ClipboardData.b("", 17));
			}
			if (value.EndsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 17)))
			{
				// The Font is built only so that System.Drawing converts the unit to points
				// through SizeInPoints.
				Font font = new Font("", this.ParseNumberBefore(value, Spire.CompoundFile.Doc.ClipboardData.b("", 17)), GraphicsUnit.Inch);
				return font.SizeInPoints;
			}
			if (value.EndsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 17)))
			{
				// The parsed number is divided by 10 before it is treated as millimetres.
				Font font = new Font("", (this.ParseNumberBefore(value, Spire.CompoundFile.Doc.ClipboardData.b("", 17)) / 10f), GraphicsUnit.Millimeter);
				return font.SizeInPoints;
			}
			if (value.EndsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 17)))
			{
				Font font = new Font("", this.ParseNumberBefore(value, Spire.CompoundFile.Doc.ClipboardData.b("", 17)), GraphicsUnit.Millimeter);
				return font.SizeInPoints;
			}
			if (value.EndsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 17)))
			{
				// The parsed number is multiplied by 12 and read as points.
				Font font = new Font("", (this.ParseNumberBefore(value, Spire.CompoundFile.Doc.ClipboardData.b("", 17)) * 12f), GraphicsUnit.Point);
				return font.SizeInPoints;
			}
			if (value.EndsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 17)))
			{
				Font font = new Font("", this.ParseNumberBefore(value, Spire.CompoundFile.Doc.ClipboardData.b("", 17)), GraphicsUnit.Pixel);
				return font.SizeInPoints;
			}
			// A value with no matching suffix is parsed as a bare invariant-culture number and
			// read as pixels.
			float size = float.Parse(value, (IFormatProvider)CultureInfo.InvariantCulture);
			Font pixelFont = new Font("", size, GraphicsUnit.Pixel);
			return pixelFont.SizeInPoints;
		}

		/// <summary>
		/// Rounds to one decimal place with Math.Round's default midpoint-to-even rule; for
		/// example, 13.333 becomes 13.3.
		/// </summary>
		private float ParseRoundedFontSize(string value, float parentSize)
		{
			return (float)Math.Round(this.ParseFontSize(value, parentSize), 1);
		}

		private HorizontalAlignment ParseHorizontalAlignment(string value, HorizontalAlignment defaultAlignment)
		{
			// Trimming and lowercasing make the keyword match ignore case and surrounding spaces;
			// any unknown keyword returns defaultAlignment.
			string text1 = value.Trim().ToLower();
			if (text1 == null)
			{
				return defaultAlignment;
			}
			if (text1 == Spire.CompoundFile.Doc.ClipboardData.b("", 9))
			{
				return HorizontalAlignment.Center;
			}
			if (text1 == Spire.CompoundFile.Doc.ClipboardData.b("", 9))
			{
				return HorizontalAlignment.Justify;
			}
			if (text1 == Spire.CompoundFile.Doc.ClipboardData.b("", 9))
			{
				return HorizontalAlignment.Left;
			}
			if (text1 == Spire.CompoundFile.Doc.ClipboardData.b("", 9))
			{
				return HorizontalAlignment.Right;
			}
			return defaultAlignment;
		}

		/// <summary>
		/// The comparison is exact and case-sensitive; null or unknown text gives
		/// SubSuperScript.None.
		/// </summary>
		private SubSuperScript ParseSubSuperScript(string value)
		{
			string text1 = value;
			if (text1 == null)
			{
				return SubSuperScript.None;
			}
			if (text1 == Spire.CompoundFile.Doc.ClipboardData.b("", 7))
			{
				return SubSuperScript.SuperScript;
			}
			if (text1 == Spire.CompoundFile.Doc.ClipboardData.b("", 7))
			{
				return SubSuperScript.SubScript;
			}
			return SubSuperScript.None;
		}

		/// <summary>
		/// Parses the text before the first occurrence of unit with the invariant culture, so '.'
		/// is the decimal separator; for example, "12.5" followed by the unit gives 12.5f.
		/// </summary>
		private float ParseNumberBefore(string value, string unit)
		{
			value = value.Substring(0, value.IndexOf(unit));
			return float.Parse(value, (IFormatProvider)CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Turns any reported schema validation event into a NotSupportedException that keeps the
		/// message and the inner exception, so validation stops at the first event.
		/// </summary>
		private void HandleValidationError(object sender, ValidationEventArgs e)
		{
			throw new NotSupportedException(e.Message, e.Exception);
		}

		/// <summary>
		/// Starts a new level when HasPreviousSiblingElement holds. Otherwise a node carrying the
		/// checked attribute replaces the top of the list style stack with a new style. The top
		/// style is reused only if it has a name the document already knows; if not, a new level is
		/// started.
		/// </summary>
		private void ApplyListFormat(ListPatternType patternType, XmlNode node)
		{
			if (this.HasPreviousSiblingElement(node))
			{
				this.StartListLevel(patternType, node);
				return;
			}
			if (!string.IsNullOrEmpty(this.GetAttributeValue(node, Spire.CompoundFile.Doc.ClipboardData.b("", 6))))
			{
				this.GetListStyleStack().Pop();
				ListStyle style1 = this.CreateListStyle(patternType, node);
				this.GetListStyleStack().Push(style1);
			}
			if (((this.GetTopListStyle() != null) && !string.IsNullOrEmpty(this.GetTopListStyle().Name)) && (this.currentParagraph.Document.ListStyles.FindByName(this.GetTopListStyle().Name) != null))
			{
				this.currentParagraph.ListFormat.ApplyStyle(this.GetTopListStyle().Name);
				this.currentParagraph.ListFormat.ListLevelNumber = this.listLevel;
			}
			else
			{
				this.StartListLevel(patternType, node);
			}
		}

		/// <summary>
		/// Increments listLevel, applies a style with restarted numbering and pushes it, so that
		/// later items can reuse it through GetTopListStyle.
		/// </summary>
		private void StartListLevel(ListPatternType patternType, XmlNode node)
		{
			this.listLevel += 1;
			ListStyle style1 = this.CreateListStyle(patternType, node);
			this.currentParagraph.ListFormat.ApplyStyle(style1.Name);
			this.currentParagraph.ListFormat.ListLevelNumber = this.listLevel;
			this.currentParagraph.ListFormat.IsRestartNumbering = true;
			GetListStyleStack().Push(style1);
		}

		/// <summary>
		/// The style comes from the first of three sources: CurrentListStyle; the paragraph style's
		/// list when its kind matches (bulleted with Bullet, numbered with any other pattern); or a
		/// newly added document style.
		/// </summary>
		private ListStyle CreateListStyle(ListPatternType patternType, XmlNode node)
		{
			ListStyle style;
			ListLevel level;
			string startValue;
			string parentStartValue;
			string styleName;

			if (this.CurrentListStyle != null)
			{
				return this.CurrentListStyle;
			}
			if (this.ParagraphStyle is WelriTec.Documents.ParagraphStyle)
			{
				WelriTec.Documents.ParagraphStyle paragraphStyle = (WelriTec.Documents.ParagraphStyle)this.ParagraphStyle;
				if (paragraphStyle.ListFormat != null && paragraphStyle.ListFormat.ListType != ListType.NoList)
				{
					if (paragraphStyle.ListFormat.ListType == ListType.Bulleted)
					{
						if (patternType == ListPatternType.Bullet)
						{
							return paragraphStyle.ListFormat.CurrentListStyle;
						}
					}
					else if (paragraphStyle.ListFormat.ListType == ListType.Numbered && patternType != ListPatternType.Bullet)
					{
						return paragraphStyle.ListFormat.CurrentListStyle;
					}
				}
			}

			if (patternType != ListPatternType.Bullet)
			{
				// The name ends with the current count of list styles, so with 3 existing styles
				// it ends in "3"; names stay distinct only while the count grows.
				styleName = Spire.CompoundFile.Doc.ClipboardData.b("", 17) + this.currentParagraph.Document.ListStyles.Count.ToString();
				style = this.currentParagraph.Document.AddListStyle(ListType.Numbered, styleName);
			}
			else
			{
				styleName = Spire.CompoundFile.Doc.ClipboardData.b("", 17) + this.currentParagraph.Document.ListStyles.Count.ToString();
				style = this.currentParagraph.Document.AddListStyle(ListType.Bulleted, styleName);
			}

			// Only the level at index listLevel is configured; the other levels keep the defaults
			// of the new style.
			level = style.Levels[this.listLevel];
			level.PatternType = patternType;
			level.TabSpaceAfter = 10;
			level.FollowCharacter = FollowCharacterType.Tab;

			// A start value on the node takes precedence over one on its parent.
			startValue = this.GetAttributeValue(node, Spire.CompoundFile.Doc.ClipboardData.b("", 17));
			parentStartValue = this.GetAttributeValue(node.ParentNode, Spire.CompoundFile.Doc.ClipboardData.b("", 17));
			if (!string.IsNullOrEmpty(startValue))
			{
				try
				{
					level.StartAt = Convert.ToInt32(startValue);
				}
				catch
				{
					// Convert.ToInt32 throws on non-numeric text such as a letter, so the catch
					// reads the value as a letter or roman numeral, using the parent's attribute
					// to choose which.
					level.StartAt = this.LetterToNumber(startValue, GetAttributeValue(node.ParentNode, Spire.CompoundFile.Doc.ClipboardData.b("", 17)));
				}
			}
			else
			{
				if (!string.IsNullOrEmpty(parentStartValue))
				{
					try
					{
						level.StartAt = Convert.ToInt32(parentStartValue);
					}
					catch
					{
						level.StartAt = this.LetterToNumber(parentStartValue, GetAttributeValue(node.ParentNode, Spire.CompoundFile.Doc.ClipboardData.b("", 17)));
					}
				}
			}
			return style;
		}

		/// <summary>
		/// One numbering type is handed to RomanToInt. Otherwise the first character's code gives
		/// the position in the alphabet, so 'C' (67) and 'c' (99) both give 3. Any other character
		/// gives 1.
		/// </summary>
		private int LetterToNumber(string value, string numberingType)
		{
			if (numberingType == Spire.CompoundFile.Doc.ClipboardData.b("", 5))
			{
				return this.RomanToInt(value);
			}
			byte num2 = (byte) value.ToCharArray()[0];
			if ((num2 >= 65) && (num2 <= 90))
			{
				return ((num2 - 0x40));
			}
			if ((((num2 >= 97) && (num2 <= 122))))
			{
				return ((num2 - 0x60));
			}
			return 1;
		}

		/// <summary>
		/// Returns false at the first following sibling whose Name differs from the given string,
		/// and true when every following sibling matches or there are none.
		/// </summary>
		private bool HasNextSiblingElement(XmlNode node)
		{
			while (node.NextSibling != null)
			{
				if (node.NextSibling.Name != Spire.CompoundFile.Doc.ClipboardData.b("", 0))
				{
					return false;
				}
				node = node.NextSibling;
			}
			return true;
		}

		/// <summary>
		/// Works like HasNextSiblingElement but walks the preceding siblings and compares with its
		/// own string.
		/// </summary>
		private bool HasPreviousSiblingElement(XmlNode node)
		{
			while (node.PreviousSibling != null)
			{
				if (node.PreviousSibling.Name != Spire.CompoundFile.Doc.ClipboardData.b("", 15))
				{
					return false;
				}
				node = node.PreviousSibling;
			}
			return true;
		}

		/// <summary>
		/// Names are uppercased before comparison. The result is false only when both the parent
		/// and the grandparent carry the compared name; a missing parent or grandparent gives true.
		/// </summary>
		private bool IsInsideList(XmlNode node)
		{
			if (node.ParentNode == null)
			{
				return true;
			}
			if (node.ParentNode.Name.ToUpper() != Spire.CompoundFile.Doc.ClipboardData.b("", 4))
			{
				return true;
			}
			if (node.ParentNode.ParentNode == null)
			{
				return true;
			}
			return node.ParentNode.ParentNode.Name.ToUpper() != Spire.CompoundFile.Doc.ClipboardData.b("", 4);
		}

		#endregion
	}
