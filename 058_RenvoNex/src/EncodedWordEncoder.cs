/*
 * Turns a byte stream into RFC 2047 encoded-words of the form "=?charset?Q?...?=" or
 * "=?charset?B?...?=", each at most 75 bytes, with later words set off by a leading space.
 * EncodeInto can be called again and again: it builds one word in outputBuffer, copies it out
 * across as many calls as the caller's space needs, then starts the next word, and keeps its
 * position in fields between calls. A word starts in Q form and is rebuilt in B form from the raw
 * bytes in pendingBytes once more than 15 of them need escaping. ResetState, or a finished flush,
 * sets atStart so the next call rebuilds the charset prefix.
 */
using System;

internal partial class EncodedWordEncoder : EncoderBase {
    /// <summary>
    /// The charset name is capped at 46 characters, so the prefix and the encoded data fit the
    /// fixed 75-byte and 78-byte buffers.
    /// </summary>
    internal EncodedWordEncoder(string charsetName) {
		pendingBytes = new byte[75];
		atStart = true;
		tripletBuffer = new byte[3];
		if (charsetName.Length > 46) {
			throw new ArgumentException();
		}
		this.headerText = charsetName;
		this.outputBuffer = new byte[78];
		CharsetResolver resolver;
		CharsetResolver.wni(charsetName, out resolver);
		this.codePage = resolver.wnn();
		// For these code pages every word is written in B form (see EncodeInto). The
		// IsDbcsCodePage setter can override this before encoding starts.
		this.isDbcsCodePage = 932 == this.codePage || 936 == this.codePage || 950 == this.codePage || 949 == this.codePage || 874 == this.codePage || 10001 == this.codePage;
	}

    /// <summary>
    /// Emits 4 output bytes for each group of up to 3 input bytes, taking 6 bits at a time as
    /// indices into the fqv table. A short last group is padded with byte 61. For example, count 4
    /// gives one full group plus one lone byte, which becomes 2 table bytes and two 61s, so 8 bytes
    /// are returned.
    /// </summary>
    internal static int EncodeBase64Block(byte[] input, int offset, int count, byte[] output, int outputOffset) {
        int written = 0;
        while (count > 0) {
            output[outputOffset++] = EncoderBase.ap.fqv[input[offset] >> 2 & 63];
            output[outputOffset++] = count < 2 ? EncoderBase.ap.fqv[input[offset] << 4 & 63] : EncoderBase.ap.fqv[(input[offset] << 4 | input[offset + 1] >> 4) & 63];
            output[outputOffset++] = count < 2 ? (byte) 61 : EncoderBase.ap.fqv[(input[offset + 1] << 2 | (count < 3 ? 0 : input[offset + 2] >> 6)) & 63];
            output[outputOffset++] = count < 3 ? (byte) 61 : EncoderBase.ap.fqv[input[offset + 2] & 63];
            count -= 3;
            offset += 3;
            written += 4;
        }

        return written;
	}

	/// <summary>
	/// A null output only measures: outputCount becomes int.MaxValue and nothing is copied, but the
	/// offsets still advance.
	/// </summary>
	internal sealed override void EncodeInto(byte[] input, int offset, int count, byte[] output, int outputOffset, int outputCount, bool flush, WindowSettings state) {
        if (count != 0) {
            if (offset < 0) {
                throw new System.IndexOutOfRangeException();
            }
            if (count < 0) {
                throw new System.IndexOutOfRangeException();
            }
            if (input.Length - offset < count) {
                throw new System.ArgumentOutOfRangeException("sizeIn");
            }
        }
        if (output == null) {
			outputOffset = 0;
			outputCount = int.MaxValue;
		} else {
            if (outputOffset < 0) {
                throw new System.IndexOutOfRangeException();
            }
            if (outputCount < 0) {
                throw new System.IndexOutOfRangeException();
            }
            if (output.Length - outputOffset < outputCount) {
                throw new System.ArgumentOutOfRangeException("sizeOut");
            }
        }
        // Width and Height hold the starting offsets here. At the end they are replaced by the
        // number of bytes consumed and produced.
        state.SetWidth(offset);
		state.SetHeight(outputOffset);
        if (this.atStart) {
			this.isFlushing = false;
			this.outputLength = 0;
			this.headerPending = true;
			this.isLastBlock = false;
			this.hasPendingChar = false;
			this.atStart = false;
			// encodedWordBuffer holds CRLF, space, "=?" and the charset name. For example, "utf-8"
			// gives 3+2+5 = 10 bytes.
			byte[] charsetBytes = AsciiWriter.cdc(this.headerText);
			this.encodedWordBuffer = new byte[foldingBytes.Length + startMarkerBytes.Length + charsetBytes.Length];
			System.Buffer.BlockCopy(foldingBytes, 0, this.encodedWordBuffer, 0, foldingBytes.Length);
			System.Buffer.BlockCopy(startMarkerBytes, 0, this.encodedWordBuffer, foldingBytes.Length, startMarkerBytes.Length);
			System.Buffer.BlockCopy(charsetBytes, 0, this.encodedWordBuffer, foldingBytes.Length + startMarkerBytes.Length, charsetBytes.Length);
		}

        // Each pass either drains the finished word or adds one input byte to it. The value 256
        // means "no byte; close the word".
        while (true) {
            if (this.isFlushing) {
                // flushedCount marks how much of the word earlier calls already copied out. If the
                // output fills up, the loop breaks and the rest is sent on the next call.
                int copied = System.Math.Min(this.outputLength, outputCount);
                if (output != null) {
                    System.Buffer.BlockCopy(this.outputBuffer, this.flushedCount, output, outputOffset, copied);
					outputCount -= copied;
				}

				outputOffset += copied;
				this.outputLength -= copied;
                if (this.outputLength != 0) {
					this.flushedCount += copied;
                    break;
				}

				this.flushedCount = 0;
				this.isFlushing = false;
				this.headerPending = false;
			}

            if (this.outputLength == 0) {
                // Stops when there is no input left, unless a flush still has a held lead byte to
                // write.
                if (count == 0 && (!flush || !this.hasPendingChar)) {
                    break;
                }

				this.lineLimit = 75;
				int skip;
                // The first word skips the CRLF and space, so "utf-8" gives 7 bytes. Later words
                // keep the space and get one more byte of limit to pay for it.
                if (this.headerPending) {
					skip = 3;
				} else {
					skip = 2;
					this.lineLimit++;
				}

                System.Buffer.BlockCopy(this.encodedWordBuffer, skip, this.outputBuffer, this.outputLength, this.encodedWordBuffer.Length - skip);
				this.outputLength += this.encodedWordBuffer.Length - skip;
				// Taking 2 off reserves room for the 2-byte "?=" end marker. With the 75 above, a
				// first word closes at exactly 75 bytes.
				this.lineLimit -= startMarkerBytes.Length;
				// The point just after the charset name, so a Q word can be rewound here and
				// rewritten as B.
				this.restartPosition = this.outputLength;
                if (this.isDbcsCodePage || this.isLastBlock) {
                    System.Buffer.BlockCopy(encodingMarkerBytes, 0, this.outputBuffer, this.outputLength, encodingMarkerBytes.Length);
					this.outputLength += encodingMarkerBytes.Length;
					this.tripletCount = 0;
					this.isInEncodedWord = true;
				} else {
                    System.Buffer.BlockCopy(quoteBytes, 0, this.outputBuffer, this.outputLength, quoteBytes.Length);
                    this.outputLength += quoteBytes.Length;
                    this.isInEncodedWord = false;
                    this.pendingCount = 0;
                    this.charsOnLine = 0;
				}
			}

			int value;
            if (count == 0) {
                if (!flush) {
                    break;
                }

				value = 256;
                if (this.hasPendingChar) {
					this.hasPendingChar = false;
					value = this.pendingChar;
				}
            } else if (this.hasPendingChar) {
				value = this.pendingChar;
				this.hasPendingChar = false;
			} else {
				value = input[offset++];
				count--;
                // A byte that tkg reports for this code page is held in pendingChar. It is kept
                // back only while the pair still fits in the word, so both bytes land in the same
                // word.
                if (this.codePage != 0 && CharsetTable.tkg(this.codePage, (byte) value)) {
					this.hasPendingChar = true;
					this.pendingChar = (byte) value;
                    if (this.isInEncodedWord) {
                        // In B form, fewer than two buffered bytes lets the pair finish within the
                        // current group. Otherwise two more 4-byte groups must fit, while Q form
                        // needs room for two 3-byte escapes.
                        if (this.tripletCount < 2 || this.outputLength + 4 + 4 <= this.lineLimit) {
                            continue;
                        }
                    } else if (this.outputLength + 3 + 3 <= this.lineLimit) {
                        continue;
                    }

					// There is no room left, so the current word is closed and the held byte opens
					// the next one.
					value = 256;
				}
			}

            if (this.isInEncodedWord) {
                if (value <= 255) {
                    this.tripletBuffer[this.tripletCount++] = (byte) value;
                }

                // A full triplet is written out, and so is a partial one when the word is closing.
                // The partial case pads with 61 just as EncodeBase64Block does.
                if (this.tripletCount == 3 || (this.tripletCount > 0 && value > 255)) {
                    this.outputBuffer[this.outputLength++] = EncoderBase.ap.fqv[this.tripletBuffer[0] >> 2 & 63];
                    this.outputBuffer[this.outputLength++] = this.tripletCount < 2 ? EncoderBase.ap.fqv[this.tripletBuffer[0] << 4 & 63] : EncoderBase.ap.fqv[(this.tripletBuffer[0] << 4 | this.tripletBuffer[1] >> 4) & 63];
                    this.outputBuffer[this.outputLength++] = this.tripletCount < 2 ? (byte) 61 : EncoderBase.ap.fqv[(this.tripletBuffer[1] << 2 | (this.tripletCount < 3 ? 0 : this.tripletBuffer[2] >> 6)) & 63];
                    this.outputBuffer[this.outputLength++] = this.tripletCount < 3 ? (byte) 61 : EncoderBase.ap.fqv[this.tripletBuffer[2] & 63];
                    this.tripletCount = 0;
                }

				// Closes the word when another 4-byte group would pass lineLimit, or when the 256
				// value asks for closing.
				if (this.outputLength + 4 > this.lineLimit || value > 255) {
                    System.Buffer.BlockCopy(endMarkerBytes, 0, this.outputBuffer, this.outputLength, endMarkerBytes.Length);
					this.outputLength += endMarkerBytes.Length;
					this.isFlushing = true;
				}

                continue;
            }

            if (value <= 255) {
                // Every Q byte is also kept raw in pendingBytes so the word can be rebuilt in B
                // form.
                this.pendingBytes[this.pendingCount++] = (byte) value;
                if (NeedsEncoding((byte) value)) {
                    this.charsOnLine++;
                    // On the 16th byte that needs escaping, Q is dropped for this word. The first
                    // word also sets isLastBlock, which sends all later words straight to B form.
                    if (15 < this.charsOnLine) {
                        if (this.headerPending) {
							this.isLastBlock = true;
						}

						this.outputLength = this.restartPosition;
                        System.Buffer.BlockCopy(encodingMarkerBytes, 0, this.outputBuffer, this.outputLength, encodingMarkerBytes.Length);
						this.outputLength += encodingMarkerBytes.Length;
						this.isInEncodedWord = true;
						this.tripletCount = 0;
                        // Re-encodes the kept bytes from the start of the word. A remainder of 1
                        // or 2 bytes stays in tripletBuffer and carries on in B form.
                        for (int i = 0; i < this.pendingCount; i++) {
							this.tripletBuffer[this.tripletCount++] = this.pendingBytes[i];
                            if (3 == this.tripletCount) {
                                this.outputBuffer[this.outputLength++] = EncoderBase.ap.fqv[this.tripletBuffer[0] >> 2 & 63];
                                this.outputBuffer[this.outputLength++] = EncoderBase.ap.fqv[(this.tripletBuffer[0] << 4 | this.tripletBuffer[1] >> 4) & 63];
                                this.outputBuffer[this.outputLength++] = EncoderBase.ap.fqv[(this.tripletBuffer[1] << 2 | this.tripletBuffer[2] >> 6) & 63];
                                this.outputBuffer[this.outputLength++] = EncoderBase.ap.fqv[this.tripletBuffer[2] & 63];
								this.tripletCount = 0;
							}
						}

                        continue;
					}

                    // An escape is "=" followed by two digits taken from fqs by high and low
                    // nibble. For example, 0xC3 gives "=", fqs[12], fqs[3].
                    if (this.outputLength + 3 <= this.lineLimit) {
                        this.outputBuffer[this.outputLength++] = (byte) 61;
                        this.outputBuffer[this.outputLength++] = EncoderBase.fqs[value >> 4];
                        this.outputBuffer[this.outputLength++] = EncoderBase.fqs[value & 15];
                    } else {
                        // The escape does not fit, so the byte is put back in the input and the
                        // word is closed. It is read again for the next word.
                        count++;
                        offset--;
						value = 256;
                    }
                } else {
                    // In Q form a space is written as 95 ("_").
                    if (32 == value) {
						value = 95;
					}

                    this.outputBuffer[this.outputLength++] = (byte) value;
				}
            }

            // The word is closed when it reaches the limit exactly or when 256 asks for closing.
            // isFlushing makes the next pass copy it out.
            if (this.outputLength == this.lineLimit || value > 255) {
                System.Buffer.BlockCopy(endMarkerBytes, 0, this.outputBuffer, this.outputLength, endMarkerBytes.Length);
				this.outputLength += endMarkerBytes.Length;
				this.flushedCount = 0;
				this.isFlushing = true;
			}
		}

        state.SetWidth(offset - state.Width());
        state.SetHeight(outputOffset - state.Height());
        // Visible reports that all input was taken and that, when flushing, the last word was
        // fully copied out. In that case the next call begins fresh.
        state.SetVisible(count == 0 && (!flush || 0 == this.outputLength));
        if (flush && state.Visible()) {
            this.atStart = true;
        }
	}

    protected override void HandleEndOfInput(bool flush) {
        base.fqt(flush);
	}

	/// <summary>
	/// Bytes of 128 and above always need escaping. Below that, bit 16 of the fqy entry decides.
	/// </summary>
	private static bool NeedsEncoding(byte value) {
        if (value >= 128) {
            return true;
        }

        return 0 != ((int) EncoderBase.ap.fqy[value] & 16);
	}

	/// <summary>
	/// Sets atStart so the next EncodeInto call rebuilds the prefix and resets the per-word state.
	/// </summary>
	internal sealed override void ResetState() {
		this.atStart = true;
		this.flushedCount = 0;
	}

	internal bool IsDbcsCodePage {
		set {
			// The value can change only before encoding begins, or after a reset or a finished
			// flush.
			if (!atStart) {
				throw new InvalidStateException();
			}

			this.isDbcsCodePage = value;
		}
	}

	static EncodedWordEncoder() {
		encodingMarkerBytes = AsciiWriter.cdc("?B?");
		endMarkerBytes = AsciiWriter.cdc("?=");
		startMarkerBytes = AsciiWriter.cdc("=?");
		startMarkerAlt = AsciiWriter.cdc("=?");
		quoteBytes = AsciiWriter.cdc("?Q?");
		foldingBytes = AsciiWriter.cdc("\r\n ");
	}
}
