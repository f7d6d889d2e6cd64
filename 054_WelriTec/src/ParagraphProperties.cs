/*
 * Holds one paragraph's formatting as plain fields and two packed bit words, with getter and
 * setter pairs for each value. The border, shading and spacing sub-objects are created on first
 * request, so their getters never return null. The numbering level and most yes/no settings are
 * bits in flags, read by masking and shifting. spacingFlags packs two auto-space bits under a
 * wider value. Deserialize and Serialize in the other part of this class fill and write these same
 * fields, but the flag word Serialize writes is rebuilt from the separate level, proof and bool
 * fields, not taken from flags.
 */
using welritec = WelriTec;

internal partial class ParagraphProperties
    {
        private ushort styleIndex;
        private BorderProperties borders;
        private ShadingProperties shading;
        /// <summary>
        /// Bit layout: 1 to 4 hold the numbering level, 5 and 6 the proof state, 7 keep lines, 9
        /// keep with next, 10 widow control, 11 page break before, 12 suppress line numbers and 13
        /// contextual spacing. Bit 8 has no accessor here. The starting value stays in effect until
        /// a setter or Deserialize replaces it.
        /// </summary>
        private ushort flags = 0x3472;
        private ParagraphSpacing paragraphSpacing;
        private uint indentLeft;
        private uint indentRight;
        private uint indentFirstLine;
        /// <summary>
        /// Bits 0 and 1 are the two auto-space flags, and bits 2 and up hold the value used by
        /// GetSpacingFlags and SetSpacingFlags.
        /// </summary>
        private uint spacingFlags;
        private uint lineSpacing;
        private ushort lineRule;
        private ushort alignment;
        private uint beforeSpacing;
        private uint afterSpacing;
        private ushort listId;
        private ushort overrideLevel = 0x0002;
        private ushort contextIndent;
        private ushort anchorLevel;
        private ContextSource context;
        /// <summary>
        /// Deserialize copies the level and the bits below into these fields, and Serialize writes
        /// them back. The flag accessors in this file read and write flags instead, so after a
        /// setter call the two can differ.
        /// </summary>
        private int numberingLevel;
        private welritec.ProofState proofState = welritec.ProofState.None;
        private bool keepLines = false;
        private bool reservedFlag = false;
        private bool keepWithNext = false;
        private bool pageBreakBefore = false;
        private bool suppressLineNumbers = false;
        private bool contextualSpacing = false;

        internal ushort GetStyleIndex()
        {
            return styleIndex;
        }

        internal void SetStyleIndex(ushort value)
        {
            styleIndex = value;
        }

        /// <summary>
        /// Creates the border object on the first call and keeps it, so callers and Deserialize get
        /// the same non-null instance every time.
        /// </summary>
        internal BorderProperties GetBorders()
        {
            if (borders == null)
                borders = new BorderProperties();
            return borders;
        }

        /// <summary>
        /// Created on first use in the same way as the borders.
        /// </summary>
        internal ShadingProperties GetShading()
        {
            if (shading == null)
                shading = new ShadingProperties();
            return shading;
        }

        internal byte GetNumberingLevel()
        {
            // Mask 0x1E keeps bits 1 to 4, and the shift drops bit 0. For example, flags 0x0006
            // gives level 3, and the result is always 0 to 15.
            return (byte)((flags & 0x1E) >> 1);
        }

        internal void SetNumberingLevel(byte value)
        {
            // 0xFFE1 clears bits 1 to 4, then the shifted value is ORed in, leaving the other bits
            // as they were. For example, value 3 sets 0x0006. The value is not masked, so it must
            // be 0 to 15 to stay inside the field.
            flags = (ushort)((flags & 0xFFE1) | (value << 1));
        }

        internal bool HasProofState()
        {
            // Bit 5 set means a proof state is recorded, and Deserialize combines it with bit 6 to
            // choose a ProofState.
            return ((flags & 0x20) >> 5) != 0;
        }

        internal void SetHasProofState(bool value)
        {
            // The 32-bit mask clears bit 5, and the cast back to ushort drops the upper half.
            // Every bit setter below uses the same clear-then-OR pattern.
            flags = (ushort)((flags & 0xFFFFFFDF) | ((value == true) ? 1 << 5 : 0));
        }

        internal bool IsProofClean()
        {
            // Bit 6 matters only when bit 5 is set: Deserialize reads both bits set as Clean and
            // bit 5 alone as AfterClean.
            return ((flags & 0x40) >> 6) != 0;
        }

        internal void SetProofClean(bool value)
        {
            flags = (ushort)((flags & 0xFFFFFFBF) | ((value == true) ? 1 << 6 : 0));
        }

        internal welritec.ProofState GetProofState()
        {
            // Returns the value Deserialize derives from bits 5 and 6. SetHasProofState and
            // SetProofClean do not update it, and SetProofState does not update flags.
            return proofState;
        }

        internal void SetProofState(welritec.ProofState value)
        {
            proofState = value;
        }

        internal bool IsKeepLines()
        {
            return ((flags & 0x80) >> 7) != 0;
        }

        internal void SetKeepLines(bool value)
        {
            flags = (ushort)((flags & 0xFFFFFF7F) | ((value == true) ? 1 << 7 : 0));
        }

        internal bool IsKeepWithNext()
        {
            return ((flags & 0x200) >> 9) != 0;
        }

        internal void SetKeepWithNext(bool value)
        {
            flags = (ushort)((flags & 0xFFFFFDFF) | ((value == true) ? 1 << 9 : 0));
        }

        internal bool IsWidowControl()
        {
            // Bit 10 has no separate field, and Serialize writes it as set whatever this getter
            // returns.
            return ((flags & 0x400) >> 10) != 0;
        }

        internal void SetWidowControl(bool value)
        {
            flags = (ushort)((flags & 0xFFFFFBFF) | ((value == true) ? 1 << 10 : 0));
        }

        internal bool IsPageBreakBefore()
        {
            return ((flags & 0x800) >> 11) != 0;
        }

        internal void SetPageBreakBefore(bool value)
        {
            flags = (ushort)((flags & 0xFFFFF7FF) | ((value == true) ? 1 << 11 : 0));
        }

        internal bool IsSuppressLineNumbers()
        {
            return ((flags & 0x1000) >> 12) != 0;
        }

        internal void SetSuppressLineNumbers(bool value)
        {
            flags = (ushort)((flags & 0xFFFFEFFF) | ((value == true) ? 1 << 12 : 0));
        }

        internal bool IsContextualSpacing()
        {
            return ((flags & 0x2000) >> 13) != 0;
        }

        internal void SetContextualSpacing(bool value)
        {
            flags = (ushort)((flags & 0xFFFFDFFF) | ((value == true) ? 1 << 13 : 0));
        }

        /// <summary>
        /// Created on first use, like the borders and shading.
        /// </summary>
        internal ParagraphSpacing GetParagraphSpacing()
        {
            if (paragraphSpacing == null)
                paragraphSpacing = new ParagraphSpacing();
            return paragraphSpacing;
        }

        internal uint GetIndentLeft()
        {
            return indentLeft;
        }

        internal void SetIndentLeft(uint value)
        {
            indentLeft = value;
        }

        internal uint GetIndentRight()
        {
            return indentRight;
        }

        internal void SetIndentRight(uint value)
        {
            indentRight = value;
        }

        internal uint GetIndentFirstLine()
        {
            return indentFirstLine;
        }

        internal void SetIndentFirstLine(uint value)
        {
            indentFirstLine = value;
        }

        internal bool IsAutoSpaceDe()
        {
            // Bit 0 of spacingFlags, which is independent of the value stored from bit 2 upward.
            return (spacingFlags & 0x01) != 0;
        }

        internal void SetAutoSpaceDe(bool value)
        {
            spacingFlags = (uint)((spacingFlags & 0xFFFFFFFE) | ((value == true) ? 1 : 0));
        }

        internal bool IsAutoSpaceDn()
        {
            return ((spacingFlags & 0x02) >> 1) != 0;
        }

        internal void SetAutoSpaceDn(bool value)
        {
            spacingFlags = (uint)((spacingFlags & 0xFFFFFFFD) | ((value == true) ? 1 << 1 : 0));
        }

        internal uint GetSpacingFlags()
        {
            // Masks off the two auto-space bits and shifts down by two, so a stored word of 0x17
            // gives 5.
            return (spacingFlags & 0xFFFFFFFC) >> 2;
        }

        internal void SetSpacingFlags(uint value)
        {
            // Keeps bits 0 and 1 and places value above them. For example, value 5 with both
            // auto-space bits set stores 0x17. The top two bits of value are shifted out and lost.
            spacingFlags = (uint)((spacingFlags & 0x03) | value << 2);
        }

        internal uint GetLineSpacing()
        {
            return lineSpacing;
        }

        internal void SetLineSpacing(uint value)
        {
            lineSpacing = value;
        }

        internal ushort GetLineRule()
        {
            return lineRule;
        }

        internal void SetLineRule(ushort value)
        {
            lineRule = value;
        }

        internal ushort GetAlignment()
        {
            return alignment;
        }

        internal void SetAlignment(ushort value)
        {
            alignment = value;
        }

        internal uint GetBeforeSpacing()
        {
            return beforeSpacing;
        }

        internal void SetBeforeSpacing(uint value)
        {
            beforeSpacing = value;
        }

        internal uint GetAfterSpacing()
        {
            return afterSpacing;
        }

        internal void SetAfterSpacing(uint value)
        {
            afterSpacing = value;
        }

        internal ushort GetListId()
        {
            return listId;
        }

        internal void SetListId(ushort value)
        {
            listId = value;
        }

        internal ushort GetOverrideLevel()
        {
            // Returns 2 when no stream has been read and no setter has been called.
            return overrideLevel;
        }

        internal void SetOverrideLevel(ushort value)
        {
            overrideLevel = value;
        }

        internal ushort GetContextIndent()
        {
            return contextIndent;
        }

        internal void SetContextIndent(ushort value)
        {
            contextIndent = value;
        }

        internal ushort GetAnchorLevel()
        {
            return anchorLevel;
        }

        internal void SetAnchorLevel(ushort value)
        {
            anchorLevel = value;
        }
    }
