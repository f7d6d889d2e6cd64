/*
 * Gathers table-row properties from binary sprm records and writes some of them out. ApplySprms
 * decodes each sprm from the table context into a field, and the setters can also fill RowHeight
 * and Header. GetActions pairs all ten fields with element names, and ApplyAction writes
 * justification, row height and the cant-split attribute. Fields stay null until a matching sprm
 * or setter fills them.
 */
using System;
using System.Collections;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.Doc.Structures;
using LanvoDex.General.Paper.Word.Docx;

internal class TableRowProperties : ContentSpec
	{
		private PointValue divId;

		private PointValue gridBefore;

		private PointValue gridAfter;

		private TableWidth widthBefore;

		private TableWidth widthAfter;

		private ToggleValue cantSplit;

		private RowHeightRule rowHeight;

		private ToggleValue tableHeader;

		private TableWidth cellSpacing;

		private JustificationSprm justification;

		public RowHeightRule RowHeight
		{
			get
			{
				return rowHeight;
			}
			set
			{
				rowHeight = value;
			}
		}

		public ToggleValue Header
		{
			get
			{
				return tableHeader;
			}
			set
			{
				tableHeader = value;
			}
		}

		internal void ApplySprms(ParagraphContext paragraph, TableContext table, SprmOperand[] operands)
		{
			// Sprms matching no case are ignored, and a later sprm of the same kind replaces the
			// earlier value.
			foreach (Sprm item in table.xys())
			{
				Sprm sprm = item;
				SprmEnum sprmEnum = (SprmEnum)sprm.Descriptor.ztu();
				switch (sprmEnum)
				{
				case SprmEnum.sprmTDyaRowHeight:
				{
					rowHeight = new RowHeightRule();
					short height = BitConverter.ToInt16(sprm.Payload, 0);
					// The sign picks the rule: -360 becomes Exact 360 twips, 240 becomes At_least
					// 240, and 0 becomes Exact 0.
					if (height <= 0)
					{
						rowHeight.ajth(WheightRuleType.Exact);
						rowHeight.ajth(new TwipValue((uint)Math.Abs((int)height)));
						break;
					}
					rowHeight.ajth(WheightRuleType.At_least);
					rowHeight.ajth(new TwipValue((uint)height));
					break;
				}
				case SprmEnum.sprmTIpgp:
					divId = new PointValue(BitConverter.ToInt32(sprm.Payload, 0));
					break;
				case SprmEnum.sprmTWidthBefore:
					// The width is read as a 16-bit value starting at payload byte 1, so byte 0 is
					// not part of it; the same holds for the after width.
					widthBefore = new TableWidth(TableWidth.OmltableWidthPropertyType.Dxa, BitConverter.ToInt16(sprm.Payload, 1));
					break;
				case SprmEnum.sprmTWidthAfter:
					widthAfter = new TableWidth(TableWidth.OmltableWidthPropertyType.Dxa, BitConverter.ToInt16(sprm.Payload, 1));
					break;
				case SprmEnum.sprmTTableHeader:
					// Only the first payload byte feeds the header toggle.
					tableHeader = new ToggleValue((int)sprm.Payload[0]);
					break;
				case SprmEnum.sprmTFCantSplit:
				case SprmEnum.sprmTFCantSplit90:
					// Both cant-split variants set the same field to true without reading the
					// payload.
					cantSplit = new ToggleValue(true);
					break;
				}
			}
		}

		public AttributeEntry[] GetAttributes()
		{
			// Rows contribute no attributes, so an empty array is returned.
			return new AttributeEntry[0];
		}

		public ChildElement[] GetActions()
		{
			int b = 5;
			return new ArrayList
			{
				new ChildElement(PdfNamedAction.b("", b), this.divId),
				new ChildElement(PdfNamedAction.b("", b), this.gridBefore),
				new ChildElement(PdfNamedAction.b("", b), this.gridAfter),
				new ChildElement(PdfNamedAction.b("", b), this.widthBefore),
				new ChildElement(PdfNamedAction.b("", b), this.widthAfter),
				new ChildElement(PdfNamedAction.b("", b), this.cantSplit),
				new ChildElement(PdfNamedAction.b("", b), this.rowHeight),
				new ChildElement(PdfNamedAction.b("", b), this.tableHeader),
				new ChildElement(PdfNamedAction.b("", b), this.cellSpacing),
				new ChildElement(PdfNamedAction.b("", b), this.justification)
			}.ToArray(typeof(ChildElement)) as ChildElement[];
		}

		internal void ApplyAction(WriteContext writer)
		{
			// Output order is justification, then row height, then cant-split, and each is skipped
			// while its field is null.
			if (justification != null)
			{
				justification.WriteJustification(writer);
			}
			if (rowHeight != null)
			{
				rowHeight.ajth(writer);
			}
			if (cantSplit != null)
			{
				if (cantSplit.anvt())
				{
					writer.ajsz(new XmlAttribute2(PdfNamedAction.b("", 7), PdfNamedAction.b("", 7)));
				}
				else
				{
					writer.ajsz(new XmlAttribute2(PdfNamedAction.b("", 7), PdfNamedAction.b("", 7)));
				}
			}
		}
	}
