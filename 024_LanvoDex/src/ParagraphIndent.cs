/*
 * Gathers a paragraph's indentation from property modifiers and reports it as named values.
 * ApplySprm is called for each modifier and fills up to eight fields, and AppendProperties and
 * GetPropertyEntries then read them. Character-unit values are held in the MergeSpan fields and
 * the other values in the ProviderBase fields; for left and right, the character-unit value wins
 * where both are set.
 */
using System;
using System.Collections;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.Doc.Structures;
internal class ParagraphIndent : ElementBase
    {
        /// <summary>
        /// Each field stays null until ApplySprm sees its modifier, so null means the property was
        /// never set.
        /// </summary>
        private ProviderBase leftIndent = null;

        private MergeSpan leftIndentChars = null;

        private ProviderBase rightIndent = null;

        private MergeSpan rightIndentChars = null;

        private ProviderBase hangingIndent = null;

        private MergeSpan hangingIndentChars = null;

        private ProviderBase firstLineIndent = null;

        private MergeSpan firstLineIndentChars = null;

        public ProviderBase LeftIndent()
        {
            return leftIndent;
        }

        public void LeftIndent(ProviderBase value)
        {
            leftIndent = value;
        }

        /// <summary>
        /// Returns false and changes no field for any opcode not listed. Each handled case reads a
        /// signed 16-bit value from the start of the operand and replaces any earlier value, so the
        /// last matching modifier wins.
        /// </summary>
        internal bool ApplySprm(Sprm sprm)
        {
            bool result = true;
            SprmEnum sprmEnum = (SprmEnum)sprm.GetOpcode().GetCode();
            switch (sprmEnum)
            {
                case SprmEnum.sprmPDxcLeft:
                    leftIndentChars = new MergeSpan(BitConverter.ToInt16(sprm.GetOperand(), 0));
                    break;
                case SprmEnum.sprmPDxcRight:
                    rightIndentChars = new MergeSpan(BitConverter.ToInt16(sprm.GetOperand(), 0));
                    break;
                case SprmEnum.sprmPDxcLeft1:
                    firstLineIndentChars = new MergeSpan(BitConverter.ToInt16(sprm.GetOperand(), 0));
                    break;
                // Four opcodes all set the left indent, so whichever of them comes last decides
                // it.
                case SprmEnum.sprmPNest:
                case SprmEnum.sprmPNest80:
                case SprmEnum.sprmPDxaLeft:
                case SprmEnum.sprmPDxaLeft80:
                    LeftIndent(new ProviderBase(BitConverter.ToInt16(sprm.GetOperand(), 0)));
                    break;
                case SprmEnum.sprmPDxaRight:
                case SprmEnum.sprmPDxaRight80:
                    rightIndent = new ProviderBase(BitConverter.ToInt16(sprm.GetOperand(), 0));
                    break;
                case SprmEnum.sprmPDxaLeft1:
                case SprmEnum.sprmPDxaLeft180:
                    {
                        short value = BitConverter.ToInt16(sprm.GetOperand(), 0);
                        // The sign picks the field: -360 stores 360 as the hanging indent, while 0
                        // or 360 stores a first-line indent. The other field is not cleared, so
                        // two modifiers of opposite sign leave both set.
                        if (value < 0)
                        {
                            hangingIndent = new ProviderBase(-value);
                        }
                        else
                        {
                            firstLineIndent = new ProviderBase(value);
                        }
                        break;
                    }
                default:
                    result = false;
                    break;
            }
            return result;
        }

        internal void AppendProperties(ContentNode node, StyleContext styles, string filter)
        {
            string left = string.Empty;
            string right = string.Empty;
            // Character-unit values are multiplied by this factor for output, so a stored 200 is
            // written as 24.
            float charScale = 0.12f;
            // With no filter, or with a filter equal to this name, the left item is added even
            // when neither left field is set, and then its value is empty.
            if (filter == null || filter == PdfNamedAction.DecodeString(";", 15))
            {
                left = "";
                if (leftIndent != null)
                {
                    left = FormatUtil.FormatNumber(leftIndent.GetPoints());
                }
                // Checked after the plain left indent so that, when both are set, the
                // character-unit value overwrites it.
                if (leftIndentChars != null)
                {
                    left = FormatUtil.FormatNumber(leftIndentChars.GetValue() * charScale);
                }
                node.AddItem(new NamedValue(PdfNamedAction.DecodeString(";", 15), left));
            }
            if (filter == null || filter == PdfNamedAction.DecodeString(";", 15))
            {
                right = "";
                if (rightIndent != null)
                {
                    right = FormatUtil.FormatNumber(rightIndent.GetPoints());
                }
                if (rightIndentChars != null)
                {
                    right = FormatUtil.FormatNumber(rightIndentChars.GetValue() * charScale);
                }
                node.AddItem(new NamedValue(PdfNamedAction.DecodeString(";", 15), right));
            }
            // First-line and hanging items are added only when set, and they ignore the filter,
            // unlike the left and right items above.
            if (firstLineIndent != null)
            {
                node.AddItem(new NamedValue(PdfNamedAction.DecodeString(";", 15), FormatUtil.FormatNumber(firstLineIndent.GetPoints())));
            }
            if (firstLineIndentChars != null)
            {
                node.AddItem(new NamedValue(PdfNamedAction.DecodeString(";", 15), FormatUtil.FormatNumber(firstLineIndentChars.GetValue() * charScale)));
            }
            if (hangingIndent != null)
            {
                node.AddItem(new NamedValue(PdfNamedAction.DecodeString(";", 15), FormatUtil.FormatNumber(hangingIndent.GetPoints())));
            }
            if (hangingIndentChars != null)
            {
                node.AddItem(new NamedValue(PdfNamedAction.DecodeString(";", 15), FormatUtil.FormatNumber(hangingIndentChars.GetValue() * charScale)));
            }
        }

        /// <summary>
        /// Builds one entry per field in a fixed order: left, right, hanging and first-line, each
        /// followed by its character-unit value. Null fields are included as they are, so the array
        /// always has eight entries.
        /// </summary>
        public PropertyEntry[] GetPropertyEntries()
        {
            ArrayList arrayList = new ArrayList();
            string name = PdfNamedAction.DecodeString(";", 5);
            arrayList.Add(new PropertyEntry(name, leftIndent));
            string name2 = PdfNamedAction.DecodeString(";", 5);
            arrayList.Add(new PropertyEntry(name2, leftIndentChars));
            string name3 = PdfNamedAction.DecodeString(";", 5);
            arrayList.Add(new PropertyEntry(name3, rightIndent));
            string name4 = PdfNamedAction.DecodeString(";", 5);
            arrayList.Add(new PropertyEntry(name4, rightIndentChars));
            string name5 = PdfNamedAction.DecodeString(";", 5);
            arrayList.Add(new PropertyEntry(name5, hangingIndent));
            string name6 = PdfNamedAction.DecodeString(";", 5);
            arrayList.Add(new PropertyEntry(name6, hangingIndentChars));
            string name7 = PdfNamedAction.DecodeString(";", 5);
            arrayList.Add(new PropertyEntry(name7, firstLineIndent));
            string name8 = PdfNamedAction.DecodeString(";", 5);
            arrayList.Add(new PropertyEntry(name8, firstLineIndentChars));
            return (PropertyEntry[])arrayList.ToArray(typeof(PropertyEntry));
        }

        public SprmData[] EmptySprms()
        {
            return new SprmData[0];
        }

        /// <summary>
        /// Satisfies ElementBase with an empty array, so this element supplies no sprms of its own
        /// through that member.
        /// </summary>
        SprmData[] ElementBase.GetSprms()
        {
            return EmptySprms();
        }
    }
