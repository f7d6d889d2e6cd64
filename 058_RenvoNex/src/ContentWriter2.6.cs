/*
 * Decode turns one decoded chunk into output, choosing what to do from the status in Tokens.Timer.
 * Some statuses only copy a fixed amount of decoder data into the encoder, status 4 scans for ';'
 * separators, and statuses 0 and 15 lead to full processing. Full processing opens a session,
 * writes any pending style properties through cursors, then routes each session command to a
 * writer. ResolveFont builds and caches the operand for a font that Decode needs. The two
 * WriteRegister overloads route a value to Tokens, to Current or to one of Current's nodes,
 * depending on the range of encodingFlags.
 */
#pragma warning disable 1591
internal partial class BytecodeCompiler : BaseCodec, System.IDisposable {
    private void Decode(ChunkDecoder decoder) {
        // A Tokens.Length of zero skips this depth limit entirely.
        if (Tokens.Length != 0 && Tokens.Depth >= Tokens.Length) {
            return;
        }

        ItemStatus status = Tokens.Timer;
        switch (status) {
            case (ItemStatus) 0:
                break;
            case (ItemStatus) 1:
                NeedsFlush = false;
                encoder.AppendFrom(decoder, 256);
                return;
            case (ItemStatus) 2:
            case (ItemStatus) 3:
                NeedsFlush = false;
                return;
            case (ItemStatus) 4:
                NeedsFlush = false;
                encoder.Clear();
                // Refills continue while AppendFrom reports success, and the encoder is cleared
                // after each pass, so positions always index the newly appended data.
                while (encoder.AppendFrom(decoder, encoder.Capacity())) {
                    for (int position = 0; position < encoder.Length(); position++) {
                        if (encoder.ojq(position) != ';') {
                            continue;
                        }
                        // Once charBuffer is full, scanning stops and the rest of the data is left
                        // unread.
                        if (charCount == charBuffer.Length) {
                            return;
                        }
                        // Each ';' stores the current bufferPosition as the next entry, then
                        // resets it to zero.
                        charBuffer[charCount] = bufferPosition;
                        charCount++;
                        bufferPosition = 0;
                    }
                    encoder.Clear();
                }
                return;
            // Status 15 goes on to full processing only while atEnd is false.
            case (ItemStatus) 15:
                if (atEnd) {
                    return;
                }
                break;
            case (ItemStatus) 16:
            case (ItemStatus) 32:
                NeedsFlush = false;
                encoder.AppendFrom(decoder, 4096);
                return;
            default:
                NeedsFlush = false;
                return;
        }

        // A locked state returns before a session is opened, so nothing is consumed.
        if (Tokens.Locked) {
            return;
        }

        ChunkDecoder.DecodeSession session = decoder.Session();
        // If the first step fails, Decode returns with Pending untouched, so the style properties
        // are written on a later call.
        if (!session.Step()) {
            return;
        }

        if (Finished) {
            ReadStyleRun();
        }

        if (Tokens.Pending) {
            lhs();
            Cursor cursor;
            // Each property below is written only when it differs from its saved value or its flag
            // is set, and each write gets a fresh cursor from lhu.
            if (Tokens.Pitch != StyleId) {
                cursor = lhu();
                cursor.WriteStream((ScanMode) 0, (ushort) 21, new Operand((ImportanceScore) 1, (int) Tokens.Pitch));
            }
            if (Tokens.Reversed) {
                cursor = lhu();
                cursor.WriteStream((ScanMode) 0, (ushort) 2, new Operand(Tokens.Reversed));
            }
            if (Tokens.Silenced) {
                cursor = lhu();
                cursor.WriteStream((ScanMode) 0, (ushort) 3, new Operand(Tokens.Silenced));
            }
            if (Tokens.Inverted) {
                cursor = lhu();
                cursor.WriteStream((ScanMode) 0, (ushort) 4, new Operand(Tokens.Inverted));
            }
            if (Tokens.Paused) {
                cursor = lhu();
                cursor.WriteStream((ScanMode) 0, (ushort) 5, new Operand(Tokens.Paused));
                cursor = lhu();
                // Property 21 is written again at two thirds of the pitch, using integer division:
                // a pitch of 10 gives 20 / 3 = 6. If Sustained is also set, this write happens a
                // second time.
                cursor.WriteStream((ScanMode) 0, (ushort) 21, new Operand((ImportanceScore) 1, Tokens.Pitch * 2 / 3));
            }
            if (Tokens.Sustained) {
                cursor = lhu();
                cursor.WriteStream((ScanMode) 0, (ushort) 6, new Operand(Tokens.Sustained));
                cursor = lhu();
                cursor.WriteStream((ScanMode) 0, (ushort) 21, new Operand((ImportanceScore) 1, Tokens.Pitch * 2 / 3));
            }
            if (Tokens.Detached) {
                cursor = lhu();
                cursor.WriteStream((ScanMode) 0, (ushort) 7, new Operand(Tokens.Detached));
            }
            if (Tokens.Armed) {
                cursor = lhu();
                cursor.WriteStream((ScanMode) 0, (ushort) 8, new Operand(Tokens.Armed));
            }
            if (Tokens.Ready) {
                cursor = lhu();
                cursor.WriteStream((ScanMode) 0, (ushort) 9, new Operand(Tokens.Ready));
            }
            // A Volume of -1 skips the font. The cached operand is rebuilt through ResolveFont
            // when ncn() reports true.
            if (Tokens.Volume != SavedIndex && Tokens.Volume != -1) {
                if (Fonts[Tokens.Volume].yhq.ncn()) {
                    ResolveFont(Tokens.Volume);
                }
                cursor = lhu();
                cursor.WriteStream((ScanMode) 0, (ushort) 22, Fonts[Tokens.Volume].yhq);
            }
            if (Tokens.Elapsed != PendingCount) {
                cursor = lhu();
                cursor.WriteStream((ScanMode) 0, (ushort) 20, new Operand(new Color((uint) Tokens.Elapsed)));
            }
            if (Tokens.Phase != ColorValue) {
                cursor = lhu();
                cursor.WriteStream((ScanMode) 0, (ushort) 18, new Operand(new Color((uint) Tokens.Phase)));
            }
            // Clearing Pending means these properties are written once, and again only after
            // Pending is set anew.
            Tokens.Pending = false;
        }

        Command command;
        if (NeedsFlush) {
            command = session.Tokens();
            // Unless the first command is kind 0x08000000 with value 1, NeedsFlush is cleared if a
            // second command exists. The restart and step then return to the first command, so the
            // loop below still starts there.
            if (command.hbm() != (FlagMask) 0x08000000u || command.hbo() != 1) {
                if (session.Step()) {
                    NeedsFlush = false;
                }
                session.Restart();
                session.Step();
            }
        }

        // The do-while handles the current command before stepping, so the command reached by the
        // earlier Step is not skipped. Kinds not listed are ignored.
        do {
            command = session.Tokens();
            switch (command.hbm()) {
                case (FlagMask) 0x08000000u:
                case (FlagMask) 0x20000000u:
                    WriteValue(command.hbo());
                    break;
                case (FlagMask) 0x28000000u:
                    // The same value goes to WriteValue inside an array and to WriteCharCode
                    // outside one.
                    if (inArray) {
                        WriteValue(command.hbo());
                    } else {
                        WriteCharCode(command.hbo());
                    }
                    break;
                case (FlagMask) 0x30000000u:
                    WriteChars(command.hbr(), command.hbs(), command.hbt(), decoder.Fallback());
                    break;
            }
        } while (session.Step());
    }

    private void ResolveFont(short fontIndex) {
        // The family is chosen by the font's entry mode, cast to byte, used as an index into
        // FontFamilies.
        string family = FontFamilies[(byte) Source.GetEntryMode(fontIndex)];
        Operand operand;

        // When both a name and a family exist, they are added as two operands to a new row token,
        // and the row's key becomes the font operand.
        if (Fonts[fontIndex].yhp != null && family != null) {
            Operand first = lhe(false, Fonts[fontIndex].yhp);
            Operand second = lhe(false, family);
            Token token;
            TableRowRef row = lhe(false, out token);
            token.kci(first);
            token.kci(second);
            token.kcj();
            operand = row.ToKey();
        } else if (Fonts[fontIndex].yhp != null) {
            operand = lhe(false, Fonts[fontIndex].yhp);
        } else if (family != null) {
            operand = lhe(false, family);
        } else {
            // With neither a name nor a family, the fallback is "serif".
            operand = lhe(false, "serif");
        }

        // Caching the operand here means Decode resolves this font again only when ncn() says so.
        Fonts[fontIndex].yhq = operand;
    }

    /// <summary>
    /// encodingFlags 0–3 go to Tokens, 4–9 go to Current's integer counters, and 10–13 go to the
    /// node at Current.Used. Any other value is ignored.
    /// </summary>
    private void WriteRegister(int value) {
        switch (encodingFlags) {
            case 0:
            case 1:
            case 2:
            case 3:
                Tokens.SetValue(encodingFlags, value);
                return;
            case 4:
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
                if (Current != null) {
                    Current.SetIntCounter(encodingFlags, value);
                }
                return;
            case 10:
            case 11:
            case 12:
            case 13:
                // The node is written only after TryExpand succeeds, so Nodes[Used] is never
                // indexed when Current cannot grow.
                if (Current != null && Current.TryExpand()) {
                    Current.Nodes[Current.Used].WriteTimer(encodingFlags, value);
                }
                return;
        }
    }

    /// <summary>
    /// This byte overload uses the same ranges as the int version, but calls the bit, byte-counter
    /// and sweep setters.
    /// </summary>
    private void WriteRegister(byte value) {
        switch (encodingFlags) {
            case 0:
            case 1:
            case 2:
            case 3:
                Tokens.SetBits(encodingFlags, value);
                return;
            case 4:
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
                if (Current != null) {
                    Current.SetByteCounter(encodingFlags, value);
                }
                return;
            case 10:
            case 11:
            case 12:
            case 13:
                if (Current != null && Current.TryExpand()) {
                    Current.Nodes[Current.Used].WriteSweep(encodingFlags, value);
                }
                return;
        }
    }
}
#pragma warning restore 1591
