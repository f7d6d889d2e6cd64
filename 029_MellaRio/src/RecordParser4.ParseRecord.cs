/*
 * Reads the workbook-level records of a binary stream in a loop, switching on each 16-bit record
 * type to update workbook, document or raw-record state on the shared context, hand off to a
 * specialised reader, or skip the body. The loop shares the recordType, recordLength, recordData
 * and headerBuffer fields with the reader helpers, which fill them before each case inspects them.
 * Case 0x002F checks a password and installs one of three ciphers through PatchStreams. Record
 * 0x000A ends the loop after it applies a computed standard column width to every sheet's format
 * table.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class RecordParser4
{
	internal void ParseRecord(BinaryRecordReader reader)
	{
		// Key passed to RecordTableEnumerator.b for every encoded string in this method.
		int stringKey = 17;
		// The header is consumed once, before the loop, so the first ReadUInt16 lands on a record
		// type.
		ReadRecordHeader(reader);
		while (true)
		{
			// The cases that call ReadRecordPayload depend on it setting recordLength and
			// recordData for the current record before they index into recordData.
			recordType = reader.ReadUInt16(headerBuffer);
			switch (recordType)
			{
				case 0x000A:
				{
					reader.SkipBytes(2);
					// Rounds the padded character width up to the next multiple of 8 pixels; e.g.
					// CharacterWidth 7 and CellPadding 5 give (61/8+1)*8 = 64, so standardWidth =
					// (64-5)/7 ≈ 8.43.
					int pixelWidth = ((context.CharacterWidth() * 8 + context.CellPadding()) / 8 + 1) * 8;
					double standardWidth = (double)(pixelWidth - context.CellPadding()) / (double)context.CharacterWidth();
					for (int i = 0; i < context.Count; i++)
					{
						Allocator allocator = context.Sheet(i).GetAllocator();
						allocator.FormatTable().Scale = standardWidth;
					}
					// This return is the loop's only normal exit; the other cases break and go on
					// to the next record.
					return;
				}
				case 0x000E:
					ReadRecordPayload(reader);
					if (recordData[0] == 0)
					{
						context.Workbook().Document().IsRecalcPending(true);
					}
					break;
				case 0x0012:
					ReadRecordPayload(reader);
					// Structure is locked only when the payload is non-empty and its first byte is
					// 1.
					context.SetStructureLocked(recordLength != 0 && recordData[0] == 1);
					break;
				case 0x0013:
					ReadRecordPayload(reader);
					context.SetProtectionPassword(BitConverter.ToUInt16(recordData, 0));
					break;
				case 0x0017:
					ReadCellRecords(reader);
					break;
				case 0x0018:
					ReadNameRecords(reader);
					break;
				case 0x0019:
					ReadRecordPayload(reader);
					context.SetWindowsLocked(recordData[0] == 1);
					break;
				case 0x0022:
					ReadRecordPayload(reader);
					if (recordData != null && recordData[0] != 0)
					{
						context.Workbook().Document().SetDate1904(true);
					}
					break;
				case 0x002F:
				{
					recordLength = reader.ReadUInt16(headerBuffer);
					recordData = new byte[recordLength];
					reader.ReadBytes(recordData);
					// Two leading zero bytes select the XOR scheme, where the key sits at bytes
					// 2–3 and the hash at bytes 4–5.
					if (recordData[0] == 0 && recordData[1] == 0)
					{
						string password = DataInfo.Document().GetPassword();
						if (password == null || password == "")
						{
							// When the document has no password, a fixed string decoded with
							// stringKey is tried instead; the other two branches do the same.
							password = RecordTableEnumerator.b("蚥嶧쏩ꚫ絭嶯쐱즳ᖵ啷৹ᴻ漽寿䤁㠃㬅㼇搉嘋鐍汏䔑吓㌕ₗ∙⬛㈝㰟㌡Ⰳ콥", stringKey);
						}
						ushort key = BitConverter.ToUInt16(recordData, 2);
						ushort hash = BitConverter.ToUInt16(recordData, 4);
						if (!XorObfuscator.VerifyPasswordHashes(password, hash, key))
						{
							throw new CriteriaException(StatusCode.InvalidPassword, RecordTableEnumerator.b("蚥嶧쏩ꚫ絭嶯쐱즳ᖵ啷৹ᴻ漽寿䤁㠃㬅㼇搉嘋鐍汏䔑吓㌕ₗ∙⬛㈝㰟㌡Ⰳ콥奧縩틫〭ᄯよǱⱳ\u2df5㈷㸹㔻撽䀿ꌁꑃ꜅꼇딉쨋", stringKey));
						}
						PatchStreams(reader.stream, secondaryDocument, new XorObfuscator(password));
					}
					else if (recordData[4] != 1)
					{
						// The int at byte 10 gives the length of a header block that starts at
						// byte 14; the algorithm, hash, key-size and provider fields are read at
						// fixed offsets within it.
						int size = BitConverter.ToInt32(recordData, 10);
						int offset = 10;
						uint algorithmId = BitConverter.ToUInt32(recordData, offset + 12);
						uint hashAlgorithmId = BitConverter.ToUInt32(recordData, offset + 16);
						uint keySize = BitConverter.ToUInt32(recordData, offset + 20);
						uint providerType = BitConverter.ToUInt32(recordData, offset + 24);
						// The provider name is the UTF-16 text from byte 46 to the end of the
						// header block, hence size - 34 bytes.
						string providerName = Encoding.Unicode.GetString(recordData, offset + 36, size - 34);
						// Skips the 4-byte length field and the header, so offset points at the
						// salt length.
						offset = 14 + size;
						size = BitConverter.ToInt32(recordData, offset);
						offset += 4;
						// Salt and verifier each take size bytes, so twice size must fit in the
						// remaining bytes; with 40 bytes left, size may be at most 20.
						if (size < 0 || size > (recordData.Length - offset) / 2)
						{
							// Thrown outside the try below, so a malformed layout surfaces as
							// InvalidDataException rather than as an invalid password.
							throw new InvalidDataException();
						}
						byte[] salt = new byte[size];
						byte[] verifier = new byte[size];
						Array.Copy(recordData, offset, salt, 0, size);
						offset += size;
						Array.Copy(recordData, offset, verifier, 0, size);
						offset += size;
						size = BitConverter.ToInt32(recordData, offset);
						// The verifier hash must fit after its own 4-byte length field.
						if (size < 0 || size > recordData.Length - offset - 4)
						{
							throw new InvalidDataException();
						}
						byte[] verifierHash = new byte[size];
						offset += 4;
						Array.Copy(recordData, offset, verifierHash, 0, size);
						try
						{
							PasswordCipher cipher = null;
							string password = DataInfo.Document().GetPassword();
							if (password == null || password == "")
							{
								cipher = new PasswordCipher(RecordTableEnumerator.b("蚥嶧쏩ꚫ絭嶯쐱즳ᖵ啷৹ᴻ漽寿䤁㠃㬅㼇搉嘋鐍汏䔑吓㌕ₗ∙⬛㈝㰟㌡Ⰳ콥", stringKey), salt, providerName, providerType, 0u, hashAlgorithmId, algorithmId, keySize);
							}
							else
							{
								cipher = new PasswordCipher(password, salt, providerName, providerType, 0u, hashAlgorithmId, algorithmId, keySize);
							}
							if (!cipher.VerifyDigest(verifier, verifierHash))
							{
								throw new CriteriaException(StatusCode.InvalidPassword, RecordTableEnumerator.b("蚥嶧쏩ꚫ絭嶯쐱즳ᖵ啷৹ᴻ漽寿䤁㠃㬅㼇搉嘋鐍汏䔑吓㌕ₗ∙⬛㈝㰟㌡Ⰳ콥奧縩틫〭ᄯよǱⱳ\u2df5㈷㸹㔻撽䀿ꌁꑃ꜅꼇딉쨋", stringKey));
							}
							PatchStreams(reader.stream, secondaryDocument, cipher);
							context.Workbook().ExportFormat(PictureStretch.CryptoApi);
							// The key size from the header is stored as the workbook's BlockSize
							// once verification succeeds.
							context.Workbook().BlockSize = (int)keySize;
						}
						catch
						{
							// Any failure inside the try, a failed digest check or an exception
							// from the cipher, reaches the caller as the same InvalidPassword
							// exception.
							throw new CriteriaException(StatusCode.InvalidPassword, RecordTableEnumerator.b("蚥嶧쏩ꚫ絭嶯쐱즳ᖵ啷৹ᴻ漽寿䤁㠃㬅㼇搉嘋鐍汏䔑吓㌕ₗ∙⬛㈝㰟㌡Ⰳ콥奧縩틫〭ᄯよǱⱳ\u2df5㈷㸹㔻撽䀿ꌁꑃ꜅꼇딉쨋", stringKey));
						}
					}
					else
					{
						// Salt, verifier and verifier hash are fixed 16-byte fields at offsets 6,
						// 22 and 38.
						byte[] salt = new byte[16];
						byte[] verifier = new byte[16];
						byte[] verifierHash = new byte[16];
						Array.Copy(recordData, 6, salt, 0, 16);
						Array.Copy(recordData, 22, verifier, 0, 16);
						Array.Copy(recordData, 38, verifierHash, 0, 16);
						try
						{
							RecordCipher cipher = null;
							string password = DataInfo.Document().GetPassword();
							if (password == null || password == "")
							{
								cipher = new RecordCipher(RecordTableEnumerator.b("蚥嶧쏩ꚫ絭嶯쐱즳ᖵ啷৹ᴻ漽寿䤁㠃㬅㼇搉嘋鐍汏䔑吓㌕ₗ∙⬛㈝㰟㌡Ⰳ콥", stringKey), salt, verifier, verifierHash);
							}
							else
							{
								cipher = new RecordCipher(password, salt, verifier, verifierHash);
							}
							// Only this branch also hands its cipher to context.rfo, before the
							// streams are patched.
							context.rfo(cipher);
							PatchStreams(reader.stream, secondaryDocument, cipher);
						}
						catch
						{
							throw new CriteriaException(StatusCode.InvalidPassword, RecordTableEnumerator.b("蚥嶧쏩ꚫ絭嶯쐱즳ᖵ啷৹ᴻ漽寿䤁㠃㬅㼇搉嘋鐍汏䔑吓㌕ₗ∙⬛㈝㰟㌡Ⰳ콥奧縩틫〭ᄯよǱⱳ\u2df5㈷㸹㔻撽䀿ꌁꑃ꜅꼇딉쨋", stringKey));
						}
					}
					break;
				}
				case 0x0031:
					ReadFontRecords(reader);
					break;
				case 0x003D:
					ReadWindowSettings(reader);
					break;
				case 0x0042:
					ReadRecordPayload(reader);
					context.Workbook().Document().DefaultWidth = BitConverter.ToInt16(recordData, 0);
					break;
				case 0x005B:
					ReadRecordPayload(reader);
					context.Workbook().Document().SetReadOnlyRecommended(recordData[0] == 1);
					context.Workbook().Document().ParsedValue(BitConverter.ToUInt16(recordData, 2));
					break;
				case 0x005C:
				case 0x00C1:
				case 0x00C2:
				case 0x00C3:
				case 0x00E1:
				case 0x00E2:
					// These record types are not interpreted; the recordData left after
					// PrependRecordHeader is kept in the raw extra-records list.
					PrependRecordHeader(reader, recordType);
					// The list is created lazily, on the first such record.
					if (context.RawRecords().GetExtraRecords() == null)
					{
						context.RawRecords().SetExtraRecords(new ArrayList());
					}
					context.RawRecords().GetExtraRecords().Add(recordData);
					break;
				case 0x0085:
					ApplyPendingFormats(reader);
					break;
				case 0x0086:
					ReadRecordPayload(reader);
					context.Workbook().Document().HasValue(true);
					break;
				case 0x008C:
					ReadIndexPair(reader);
					break;
				case 0x008D:
					ReadRecordPayload(reader);
					// Values other than 0, 1 and 2 leave the save mode unchanged.
					switch (recordData[0])
					{
						case 0:
							context.Workbook().Document().SaveMode(ObjectType.ShowAll);
							break;
						case 1:
							context.Workbook().Document().SaveMode(ObjectType.ShowPlaceholders);
							break;
						case 2:
							context.Workbook().Document().SaveMode(ObjectType.HideAll);
							break;
					}
					break;
				case 0x0092:
					ReadPalette(reader);
					break;
				case 0x009C:
					ReadRecordPayload(reader);
					context.RawRecords().SetFunctionGroupCount(BitConverter.ToUInt16(recordData, 0));
					break;
				case 0x00D3:
					// The body is skipped; only the presence of the record is noted.
					recordLength = reader.ReadUInt16(headerBuffer);
					if (recordLength != 0)
					{
						reader.SkipBytes(recordLength);
					}
					context.SetHasVbaProject(true);
					break;
				case 0x00D5:
					ReadSheetRecord(reader);
					break;
				case 0x00DA:
					ReadRecordPayload(reader);
					context.SetBookBool(BitConverter.ToUInt16(recordData, 0));
					break;
				case 0x00E0:
					ReadStringList(reader);
					break;
				case 0x00EB:
					ReadDrawingGroup(reader, context.DrawingGroup());
					break;
				case 0x00FC:
					ReadArrayBlocks(reader);
					break;
				case 0x013D:
					ReadRecordPayload(reader);
					context.RawRecords().SetTabIdRecord(recordData);
					break;
				case 0x0160:
					ReadRecordPayload(reader);
					if (recordData[0] != 0 || recordData[1] != 0)
					{
						context.SetUsesElfs(true);
					}
					break;
				case 0x01A9:
					ReadRecordPayload(reader);
					context.UserViews().Add(recordData);
					break;
				case 0x01AE:
					ReadStringRecord2(reader);
					break;
				case 0x01AF:
					ReadRecordPayload(reader);
					context.RawRecords().SetProt4Rev(recordData);
					break;
				case 0x01BA:
					ReadRecordPayload(reader);
					// A non-zero byte 2 means the code name is decoded as UTF-16 from byte 3;
					// otherwise StringCodec decodes the same range.
					if (recordData[2] != 0)
					{
						context.SetCodeName(Encoding.Unicode.GetString(recordData, 3, recordData.Length - 3));
					}
					else
					{
						context.SetCodeName(StringCodec.ReadUnicodeString(recordData, 3, recordData.Length - 3));
					}
					break;
				case 0x01BC:
					ReadRecordPayload(reader);
					context.RawRecords().SetProt4RevPass(recordData);
					break;
				case 0x01BD:
					// As with 0x00D3, the body is discarded and only a flag is set.
					recordLength = reader.ReadUInt16(headerBuffer);
					if (recordLength != 0)
					{
						reader.SkipBytes(recordLength);
					}
					context.SetHasExtensionRecord(true);
					break;
				case 0x0293:
					ReadStyleRecords(reader);
					break;
				case 0x041E:
					ReadFormatRecords(reader);
					break;
				case 0x0863:
					ReadRecordPayload(reader);
					context.RawRecords().SetBookExt(recordData);
					break;
				case 0x0864:
					ReadRecordPayload(reader);
					context.RawRecords().ExtensionRecords().Add(recordData);
					break;
				case 0x0866:
					ReadDrawingGroup(reader, context.HeaderFooterDrawingGroup());
					break;
				case 0x087D:
					ReadObjectEntry(reader);
					break;
				case 0x088C:
					ReadRecordPayload(reader);
					// The document counts as prepared when byte 12 of the payload is zero.
					context.Workbook().Document().IsPrepared(recordData[12] == 0);
					break;
				case 0x088D:
					ReadSheetRecords(reader);
					break;
				case 0x088E:
					ReadTableStyles(reader);
					break;
				case 0x0894:
					ReadNameComment(reader);
					break;
				case 0x0896:
					ReadEmbeddedWorkbook(reader);
					break;
				default:
					// Unrecognised records are skipped by their declared length so that the next
					// ReadUInt16 reads a record type.
					recordLength = reader.ReadUInt16(headerBuffer);
					reader.SkipBytes(recordLength);
					break;
			}
		}
	}
}
