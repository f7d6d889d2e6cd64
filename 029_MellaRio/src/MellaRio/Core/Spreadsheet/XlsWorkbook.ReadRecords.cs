/*
 * Reads the global records of a BIFF workbook stream into this workbook's state, and sets up
 * decryption when the stream is password protected. ReadRecords walks the records one at a time
 * and sends each to a case that stores fonts, formats, names, palette colours, sheet entries or
 * flags. When EOF or a compressed ExtSST record appears, it hands the rest of the stream to
 * ParseWorkbook. A FilePass record makes CreateDecryptor build the decryptor used for every later
 * record read. Records whose type is listed in bamn are kept aside; after the loop,
 * CollectPivotCacheStreams groups them into sequences that BindPivotCaches attaches to the
 * matching pivot caches.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Security;
using System.Drawing;
using MellaRio.Core.Spreadsheet.PivotTables;

namespace MellaRio.Core.Spreadsheet
{
    public partial class XlsWorkbook : XlsObject, IWorkbook
    {
        /// <summary>
        /// Returns the decryptor created from a FilePass record, or null when none was met.
        /// fLoading stays true until the record loop has finished.
        /// </summary>
        private IDecryptor ReadRecords(BiffRecordReader2 stream, ExcelParseOptions options, string openPassword)
        {
            // Start position of the current record, kept so the SupBook case can rewind to it.
            long previousPosition = 0;
            this.fLoading = true;
            // Cleared when EOF or a compressed ExtSST hands control to ParseWorkbook, which ends
            // the loop.
            bool firstPass = true;
            List<StyleRecord2> styles = new List<StyleRecord2>();
            IDecryptor result = null;
            // Collects every record read during the loop and is set back to null once the loop
            // ends.
            this.dbgRecords = new List<BiffRecordRaw>(128);
            this.mRecords.Clear();
            this.mExtBooks.Clear();
            this.mSecondaryShapeData.Clear();
            this.mShapeData.Clear();
            this.mFonts.Clear();
            this.mExtFormats.Clear();
            stream.ReadNextRecord();
            bool convertStyles = false;
            bool sstParsed = false;
            // With convertStyles false, this dictionary is null and the Font case below loads each
            // font.
            Dictionary<int, int> dictionary = convertStyles ? new Dictionary<int, int>() : null;
            List<BiffRecordRaw> cacheRecords = new List<BiffRecordRaw>();
            while (!stream.IsAtEnd && firstPass)
            {
                previousPosition = stream.BaseStream.Position;
                // result is null until a FilePass record has been handled, so records before it
                // are read without a decryptor.
                BiffRecordRaw record = stream.ReadDecryptedRecord(result);
                this.dbgRecords.Add(record);
                // Records whose type appears in bamn are kept for pivot cache binding after the
                // loop.
                if (Array.IndexOf<TBIFFRecord>(bamn, record.TypeCode) != -1)
                {
                    cacheRecords.Add(record);
                }
                TBIFFRecord typeCode = record.TypeCode;
                switch (typeCode)
                {
                    case TBIFFRecord.EOF:
                    case TBIFFRecord.ExtSST:
                        // An ExtSST that is not compressed is ignored; only a compressed one ends
                        // the first pass, the same way EOF does.
                        if (typeCode == TBIFFRecord.ExtSST && !((ExtSstRecord)record).IsCompressed())
                        {
                            break;
                        }
                        // Styles are set up only once: the SST case already does it, so this runs
                        // only when no SST came first.
                        if (!sstParsed)
                        {
                            this.InitializeStyles(convertStyles, styles, dictionary);
                        }
                        // ParseWorkbook continues with the rest of the stream, using the same
                        // decryptor and style dictionary.
                        this.ParseWorkbook(stream, options, -1, -1, dictionary, result);
                        firstPass = false;
                        break;
                    case TBIFFRecord.Precision:
                        UShortRecord precisionRecord = (UShortRecord)record;
                        // A stored value of 0 sets IsDisplayPrecision to true; any other value
                        // sets it to false.
                        this.IsDisplayPrecision = precisionRecord.Value == 0;
                        break;
                    case TBIFFRecord.Protect:
                        this.fIsCellProtection = ((IAxisRecordWriter)record).IsProtected;
                        break;
                    case TBIFFRecord.Password:
                        this.fPassword = (PasswordRecord)record;
                        break;
                    case TBIFFRecord.ExternSheet:
                        {
                            ExternSheetRecord externSheet = (ExternSheetRecord)record;
                            // The first non-empty EXTERNSHEET is kept as is. Entries of later ones
                            // go in front of the existing list, so for records A then B the order
                            // becomes B's entries followed by A's.
                            if (this.externSheet == null || this.externSheet.EntryCount() == 0)
                            {
                                this.externSheet = externSheet;
                            }
                            else
                            {
                                this.externSheet.PrependEntries(externSheet.EntryList());
                            }
                            break;
                        }
                    case TBIFFRecord.Name:
                        this.mNameRecords.Add((global::NameRecord)record);
                        break;
                    case TBIFFRecord.WindowProtect:
                        this.fIsWindowProtection = ((WindowProtectRecord)record).IsProtected();
                        break;
                    case TBIFFRecord.DateWindow1904:
                        this.fDate1904 = ((DateWindow1904Record)record).Date1904;
                        break;
                    case TBIFFRecord.FilePass:
                        FilePassRecord filePass = (FilePassRecord)record;
                        // Replaces result, so every record after this one is read through the new
                        // decryptor.
                        result = this.CreateDecryptor(openPassword, filePass);
                        break;
                    case TBIFFRecord.Font:
                        if (!convertStyles)
                        {
                            // The FONT record's body read by the font format, then kept as a workbook font.
                            FontFormat fontRecord = new FontFormat(null, null);
                            fontRecord.LoadFromBytes(record.Data);
                            this.mFonts.ForceAdd(new XlsFont(AppImplementation, this.mFonts, fontRecord));
                        }
                        break;
                    case TBIFFRecord.WindowOne:
                        this.fWindowOne = (WindowOneRecord)record;
                        break;
                    case TBIFFRecord.FileSharing:
                        this.fSharingInfo = (FileSharingRecord)record;
                        break;
                    case TBIFFRecord.BoundSheet:
                        this.mRecords.Add((BoundSheet2)record);
                        break;
                    case TBIFFRecord.WriteProtection:
                        this.bape = true;
                        break;
                    case TBIFFRecord.Country:
                        {
                            PairRecord countryRecord = (PairRecord)record;
                            // The record's second value becomes activeSheetIndex and is also
                            // passed to the format collection's default names.
                            this.activeSheetIndex = countryRecord.SecondValue();
                            this.mFormats.EnsureDefaultNames(this.activeSheetIndex);
                            break;
                        }
                    case TBIFFRecord.Palette:
                        {
                            PaletteRecord.PaletteColor[] colors = ((PaletteRecord)record).GetColors();
                            int count = colors != null ? colors.Length : 0;
                            if (count > 0)
                            {
                                // Custom palette entries start at colour index 8, so three colours
                                // set indices 8, 9 and 10 in order.
                                int colorIndex = 8;
                                for (int i = 0; i < count; i++)
                                {
                                    PaletteRecord.PaletteColor color = colors[i];
                                    this.SetPaletteColor(colorIndex, Color.FromArgb(color.Alpha, color.Red, color.Green, color.Blue));
                                    colorIndex++;
                                }
                            }
                            break;
                        }
                    case TBIFFRecord.HasBasic:
                        this.mHasMacros = true;
                        break;
                    case TBIFFRecord.ExtendedFormat:
                        ExtendedFormatRecord xf = (ExtendedFormatRecord)record;
                        this.mExtendedFormats.Add(xf);
                        break;
                    case TBIFFRecord.MSODrawingGroup:
                        this.mShapeData.Parse(record);
                        break;
                    case TBIFFRecord.SST:
                        // Styles must exist before the shared strings are set. sstParsed then
                        // stops the EOF case from setting them up again.
                        this.InitializeStyles(convertStyles, styles, dictionary);
                        sstParsed = true;
                        this.SetSharedStringTable((SstRecord)record, options);
                        break;
                    case TBIFFRecord.UseSelFS:
                        UseSelectionFsRecord useSelFsRecord = (UseSelectionFsRecord)record;
                        this.banq = useSelFsRecord.UseSelFs();
                        break;
                    case TBIFFRecord.SupBook:
                        // Rewinds to the start of this SupBook record so that mExtBooks.Parse
                        // reads it from the stream itself, decrypting with result.
                        stream.BaseStream.Position = previousPosition;
                        this.mExtBooks.Parse(stream, result);
                        break;
                    case TBIFFRecord.CodeName:
                        this.fCodeName = ((CodeNameRecord)record).Text;
                        break;
                    case TBIFFRecord.UnkMacrosDisable:
                        this.fDisableMacrosStart = true;
                        break;
                    case TBIFFRecord.Style:
                        styles.Add((StyleRecord2)record);
                        break;
                    case TBIFFRecord.Format:
                        this.mFormats.AddRecord((FormatRecord2)record);
                        break;
                    case TBIFFRecord.BOF:
                        // Only a workbook-type BOF is accepted; any other type throws
                        // SpreadsheetException.
                        if (((BofRecord)record).ahhy() != BofRecord.TType.TYPE_WORKBOOK)
                        {
                            throw new SpreadsheetException();
                        }
                        break;
                    case TBIFFRecord.BookExt:
                        this.bapw = record;
                        break;
                    case TBIFFRecord.HeaderFooterImage:
                        HeaderFooterImageRecord img = (HeaderFooterImageRecord)record;
                        this.mSecondaryShapeData.Parse(record);
                        break;
                    case TBIFFRecord.Compatibility:
                        this.compatibility = (CompatibilityRecord)record;
                        break;
                }
            }

            // After the loop, the debug list and the sheet records are dropped and the workbook is
            // made active, before external links, autofilters and pivot caches are processed.
            this.dbgRecords = null;
            this.mRecords.Clear();
            ((AppHost)this.ReservedHandle).SetActiveWorkbook(this);
            this.fLoading = false;
            this.ClearExternalLinks();
            this.ParseAllAutoFilters();
            // Uses the records cached by the bamn check during the loop.
            this.BindPivotCaches(cacheRecords);
            return result;
        }

        private void BindPivotCaches(List<BiffRecordRaw> biffRecordRaws)
        {
            // Each sequence's RecordIndex is the key of the pivot cache it describes, and the
            // sequence becomes that cache's Info.
            List<RecordSequence> list = this.CollectPivotCacheStreams(biffRecordRaws);
            for (int num = 0; num < list.Count; num++)
            {
                RecordSequence value = list[num];
                int key = value.RecordIndex();
                XlsPivotCache xlsPivotCache = this.pivotCaches[key];
                xlsPivotCache.Info = value;
            }
        }

        private List<RecordSequence> CollectPivotCacheStreams(List<BiffRecordRaw> biffRecordRaws)
        {
            // Scans the list for StreamId records, each of which starts a new sequence; records
            // before the first StreamId are skipped.
            int num = 0;
            int count = biffRecordRaws.Count;
            List<RecordSequence> value = new List<RecordSequence>();
            while (num < count)
            {
                if (biffRecordRaws[num].TypeCode != TBIFFRecord.StreamId)
                {
                    num++;
                    continue;
                }

                RecordSequence sequence = new RecordSequence();
                // CollectRecords fills the sequence starting at num and returns the index where
                // scanning resumes.
                num = sequence.CollectRecords(biffRecordRaws, num);
                value.Add(sequence);
            }

            return value;
        }

        private void NormalizeExtendedFormat(ExtendedFormatRecord record)
        {
            // Only style XFs are checked; cell XFs are left unchanged.
            if (record.XfType != ExtendedFormatRecord.TXFType.XF_STYLE)
            {
                return;
            }

            // Nothing is done when the border flag is already set, or when ParentIndex equals
            // MaxXFCount, in which case no parent is looked up in mExtendedFormats.
            if (record.BorderUsed || record.ParentIndex == this.MaxXFCount)
            {
                return;
            }

            ExtendedFormatRecord parent = this.mExtendedFormats[record.ParentIndex];
            // Any side whose border style differs from the parent's sets BorderUsed. For example,
            // equal left, right and top but a different bottom still sets it.
            if (record.LeftBorderStyle != parent.LeftBorderStyle
                || record.RightBorderStyle != parent.RightBorderStyle
                || record.TopBorderStyle != parent.TopBorderStyle
                || record.BottomBorderStyle != parent.BottomBorderStyle)
            {
                record.BorderUsed = true;
            }
        }

        internal IDecryptor CreateDecryptor(string openPassword, FilePassRecord filePassRecord)
        {
            // A missing FilePass record, weak encryption and a record without a standard
            // encryption block are all rejected before any password is tried.
            if (filePassRecord == null)
            {
                throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
            }

            if (filePassRecord.IsWeakEncryption)
            {
                throw new NotSupportedException(RecordTableEnumerator.b("", 9));
            }

            EncryptionInfo encryptionInfo = filePassRecord.StandardBlock;
            if (encryptionInfo == null)
            {
                throw new NotSupportedException(RecordTableEnumerator.b("", 9));
            }

            IDecryptor result = null;
            // PromptForPassword may change openPassword and may supply a decryptor itself; when it
            // does, the verification loop below is skipped.
            this.PromptForPassword(ref openPassword, ref result, encryptionInfo);
            if (result == null)
            {
                result = new StandardEncryptor();
                byte[] keyData = encryptionInfo.hid();
                // The key data is also kept in mEncryptPassword.
                this.mEncryptPassword = keyData;
                byte[] verifier = encryptionInfo.hie();
                byte[] verifierHash = encryptionInfo.hif();
                // SetDecryptionInfo returns false for a wrong password. Each retry asks the
                // wrong-password handler for a new password and starts with a fresh
                // StandardEncryptor.
                while (!result.SetDecryptionInfo(keyData, verifier, verifierHash, openPassword))
                {
                    PasswordRequiredEventArgs args = new PasswordRequiredEventArgs();
                    // Parsing stops with ArgumentOutOfRangeException when the handler returns
                    // false or sets StopParsing.
                    if (!((AppHost)AppImplementation).RaiseWrongPassword(this, args) || args.StopParsing)
                    {
                        throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9));
                    }

                    openPassword = args.NewPassword;
                    result = new StandardEncryptor();
                }
            }

            // An empty password with mPasswordKind 0 leaves the workbook without a stored
            // password. Otherwise the password that worked is stored and the kind becomes
            // Standard.
            if (openPassword == "" && this.mPasswordKind == 0)
            {
                this.password = null;
            }
            else
            {
                this.password = openPassword;
                this.mPasswordKind = EncryptionType.Standard;
            }

            return result;
        }
    }
}
