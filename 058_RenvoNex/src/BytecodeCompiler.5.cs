internal partial class BytecodeCompiler : CodeEmitter, System.IDisposable {
    private void Compile(EscapeDecoder decoder) {
        if (Operands.Length != 0 && Operands.Address >= Operands.Length) {
            return;
        }
        EscapeDecoder.PositionEnumerator positions = decoder.Positions().GetEnumerator();
        while (positions.MoveNext()) {
            Cursor cursor = positions.Source();
            if (!Busy) {
                RunScript(ref cursor);
                continue;
            }
            // While Busy, keyword 1 only records Dirty2 and leaves Busy set. Any number of these
            // can come before the keyword that gets classified. Once Dirty2 is set, an unlisted
            // keyword ends the walk in the default branch instead of being run.
            if (cursor.KeywordId() == 1) {
                Dirty2 = true;
                continue;
            }
            Busy = false;
            switch (cursor.KeywordId()) {
            case 8:
            case 15:
            case 24:
            case 39:
            case 91:
            case 200:
            case 211:
            case 226:
            case 232:
            case 256:
            case 282:
            case 300:
            case 314:
            case 318:
                // Each keyword in this list ends compilation at once. The depth is saved and the
                // copy of Source state at the end of the method is skipped.
                Operands.SaveDepth();
                return;
            case 9:
                if (Operands.Primary() != (TokenKind)7) {
                    RunScript(ref cursor);
                    continue;
                }
                // Flags serves as the next free index into the nine-slot Entries array allocated
                // in case 53, so a value of 9 means the section is full and the keyword is
                // ignored.
                if (Sections[Marker].Flags == 9) {
                    continue;
                }
                Operands.SetPrimary((TokenKind)8);
                // Flags is post-incremented and its old value becomes Mode. For example, Flags 0
                // gives Mode 0, stores Flags 1 and marks Entries[0] with Offset 1 before running
                // the script.
                byte flags = Sections[Marker].Flags;
                Sections[Marker].Flags = (byte)(flags + 1);
                Mode = flags;
                Sections[Marker].Entries[Mode].Offset = 1;
                RunScript(ref cursor);
                continue;
            case 29:
                // Both this case and case 192 accept state 15 only while IsOpen is false.
                if (Operands.Primary() == (TokenKind)0
                    || (Operands.Primary() == (TokenKind)15 && !IsOpen)) {
                    Operands.SetPrimary((TokenKind)14);
                }
                return;
            case 49:
                // Count and Index are reset together with the switch to state 27. Case 122 checks
                // for that state, so its reset is skipped afterwards.
                if (Operands.Primary() == (TokenKind)0 || Operands.Primary() == (TokenKind)15) {
                    Operands.SetPrimary((TokenKind)27);
                    Count = 0;
                    Index = 0;
                    continue;
                }
                Operands.SaveDepth();
                return;
            case 53:
                // A section is appended only in state 6, which case 245 sets only when
                // SectionCount is exactly 2. The SectionCount < Sections.Length check keeps the
                // array index in range. Marker then points at the new section for case 9.
                if (Operands.Primary() == (TokenKind)6 && SectionCount < Sections.Length) {
                    Sections[SectionCount].Entries = new BlockSlot[9];
                    Marker = SectionCount;
                    SectionCount++;
                    Operands.SetPrimary((TokenKind)7);
                }
                continue;
            case 64:
                Operands.SetPrimary((TokenKind)19);
                continue;
            case 122:
                if (Operands.Primary() != (TokenKind)27) {
                    Operands.SetOffset((short)0);
                    Operands.SetSecondFlag((byte)0);
                    Operands.SetPrimary((TokenKind)17);
                }
                RunScript(ref cursor);
                continue;
            case 174:
                if (Operands.Primary() == (TokenKind)0) {
                    Operands.SetIndex((short)(-1));
                    Operands.SetPrimary((TokenKind)1);
                }
                continue;
            case 192:
                if (Operands.Primary() == (TokenKind)0
                    || (Operands.Primary() == (TokenKind)15 && !IsOpen)) {
                    Operands.SetPrimary((TokenKind)32);
                    continue;
                }
                Operands.SaveDepth();
                return;
            case 202:
                if (Operands.Primary() == (TokenKind)9) {
                    // ActiveIndex stops growing at Sections.Length, but the state still moves to
                    // 10. Case 315 only leaves state 0 while ActiveIndex is exactly 1.
                    if (ActiveIndex < Sections.Length) {
                        SlotMap[ActiveIndex] = 0;
                        ActiveIndex++;
                    }
                    Operands.SetPrimary((TokenKind)10);
                }
                continue;
            case 209:
                // States 2 and 3 are reached from state 1 only when CurrentLevel is non-negative.
                // Case 174 enters state 1 with an index of -1.
                if (Operands.Primary() == (TokenKind)1 && Operands.CurrentLevel() >= 0) {
                    Operands.SetPrimary((TokenKind)2);
                }
                continue;
            case 245:
                if (Operands.Primary() == (TokenKind)0 && SectionCount == 2) {
                    Operands.SetPrimary((TokenKind)6);
                }
                continue;
            case 251:
                if (Operands.Primary() == (TokenKind)0) {
                    Operands.SetPrimary((TokenKind)4);
                }
                continue;
            case 267:
                if (Operands.Primary() == (TokenKind)1 && Operands.CurrentLevel() >= 0) {
                    Operands.SetPrimary((TokenKind)3);
                }
                continue;
            case 268:
                // Keywords 268 and 305 are valid only right after case 29 has set state 14. In any
                // other state they end compilation.
                if (Operands.Primary() == (TokenKind)14) {
                    Operands.SetPrimary((TokenKind)15);
                    continue;
                }
                Operands.SaveDepth();
                return;
            case 305:
                if (Operands.Primary() == (TokenKind)14) {
                    Operands.SetPrimary((TokenKind)16);
                    continue;
                }
                Operands.SaveDepth();
                return;
            case 315:
                if (Operands.Primary() == (TokenKind)0 && ActiveIndex == 1) {
                    Operands.SetPrimary((TokenKind)9);
                }
                continue;
            default:
                if (Dirty2) {
                    Operands.SaveDepth();
                    return;
                }
                RunScript(ref cursor);
                continue;
            }
        }
        // This code runs only when the enumeration ends without an early return. The index is
        // copied only when it is below FontCount, so an out-of-range value leaves the earlier
        // index in place. The remaining fields are always overwritten from Source.
        if (Source.CurrentIndex() < FontCount) {
            Operands.SetIndex(Source.CurrentIndex());
        }
        Operands.SetStep(Source.CurrentStep());
        Operands.SetPrimaryCode(Source.CurrentPrimary());
        Operands.SetThirdFlag(Source.HasThirdFlag());
        Operands.SetSixthFlag(Source.HasSixthFlag());
        // The first flag is copied into its own flag, leaving the state set during the walk.
        Operands.SetFirstFlag(Source.HasFirstFlag());
        Operands.SetSecondFlag(Source.HasSecondFlag());
    }
}
