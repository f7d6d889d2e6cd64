/*
 * Converts a CSV of per-respondent draws into a temporary binary file, memory-maps it and replays
 * the draws strictly in file order. Open gives each new respondent id the next index in order of
 * first appearance and writes, for each row, the respondent index, the zero-based draw number, the
 * fit and the utilities. GetDraw keeps no per-row lookup: it reads the record at a single cursor,
 * checks that the stored respondent index and draw match the request, and then moves the cursor on
 * by one record. Callers must therefore request draws in exactly the order of the CSV rows,
 * starting with the first row. Dispose releases the mapping and deletes the temp file, and runs on
 * cancellation, on failure and from the finalizer.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.MemoryMappedFiles;

using BRASATEC.Application;
using BRASATEC.Data.Conjoint;
using BRASATEC.Data.IO;

namespace BRASATEC.Analysis
{
    public class SequentialCSVDrawUtilityProvider : IUtilityFileDataProvider, IUtilityDraws, IUtilityAttributeModelProvider, IDisposable
    {
        /// <summary>
        /// Ids in order of first appearance; a respondent's position in this list is the index
        /// written into each of its records.
        /// </summary>
        private List<string> lstRespIDs = new List<string>();
        /// <summary>
        /// Path of the temp file that backs the mapping; set by Open and deleted by Dispose.
        /// </summary>
        private string strMMFFile = String.Empty;

        private MemoryMappedFile mmf;
        private int iRecordLength;
        /// <summary>
        /// Total data rows written, divided by the respondent count in DrawCount.
        /// </summary>
        private int iDrawCount;

        /// <summary>
        /// Read cursor for GetDraw: it starts at 0, the first record, grows by iRecordLength after
        /// each successful read, and nothing in the class moves it back.
        /// </summary>
        private long lOffset;

        public static SequentialCSVDrawUtilityProvider Open(string strFile, CultureInfo locale, IProgressMeter progress)
        {
            // Declared outside the try so the catch blocks can dispose a partly built provider and
            // remove its temp file.
            SequentialCSVDrawUtilityProvider provider = null;
            try
            {
                TraceTimer timer = new TraceTimer(String.Format("Open {0}", strFile));
                if (progress != null)
                {
                    progress.EnableVisualProgress(false);
                    progress.EnableCancel(true);
                    progress.Begin();
                }

                provider = new SequentialCSVDrawUtilityProvider();
                provider.DataFile = strFile;
                // GetTempFileName creates an empty file on disk at once, so every exit after this
                // line relies on Dispose to delete it.
                provider.strMMFFile = Path.GetTempFileName();
                Trace.WriteLine(String.Format("SequentialCSVDrawUtilityProvider created temp file {0}", provider.strMMFFile));
                using (Data.IO.CSVFileReader reader = Data.IO.CSVFileReader.Open(strFile, locale))
                {
                    if (reader == null)
                        throw new FileNotFoundException("The file was not found.", strFile);
                    string[] columnLabels = reader.ColumnLabels; // { Respondent, Draw, Fit, Utility1, ... } skipping over this value, only need column count
                    int iColumnCount = reader.ColumnCount;
                    // With e.g. 8 columns, 5 utilities remain and each record is 8 + 8 × (5 + 1) =
                    // 56 bytes.
                    provider.UtilityCount = iColumnCount - 3;
                    provider.iRecordLength = 8 + (8 * (provider.UtilityCount + 1)); // First 2 4-byte ints hold the respondent index and draw index, then one double per utility, and one more to hold the model fit
                    reader.ReadLine();
                    using (BinaryWriter writer = new BinaryWriter(new FileStream(provider.strMMFFile, FileMode.Create, FileAccess.Write)))
                    {
                        // Counts from 1 and advances only after a row is written, so error
                        // messages name the 1-based data row, not counting the header.
                        int iLine = 1;
                        string[] line = null;
                        while ((line = reader.ReadLine()) != null)
                        {
                            try
                            {
                                // write the index of the respondent into the file instead of their id
                                // completely removing ambiguous respondent ids, and saving space in the file
                                int respondent = provider.lstRespIDs.IndexOf(line[0]);
                                // IndexOf is a linear search over the ids seen so far, so
                                // conversion time grows with respondents times rows.
                                if (respondent >= 0)
                                {
                                    writer.Write(respondent);
                                }
                                else
                                {
                                    // The new id's index is the list's Count before Add, e.g. the
                                    // third distinct id gets 2.
                                    writer.Write(provider.lstRespIDs.Count);
                                    provider.lstRespIDs.Add(line[0]);
                                }

                                // write the draw number "remapped" to start at 0 like the rest of the code is expecting
                                writer.Write(Convert.ToInt32(line[1], locale) - 1);

                                // write the rest of the draw
                                writer.Write(Convert.ToDouble(line[2], locale));

                                for (int i = 3; i < iColumnCount; i++)
                                {
                                    // Blank or whitespace-only fields are stored as NaN instead of
                                    // failing the parse.
                                    if (String.IsNullOrWhiteSpace(line[i]))
                                    {
                                        writer.Write(double.NaN);
                                    }
                                    else
                                    {
                                        writer.Write(Double.Parse(line[i], locale));
                                    }
                                }

                                provider.iDrawCount++;

                                iLine++;
                            }
                            catch (ArgumentException)
                            {
                                // Any ArgumentException from the row is reported with this fixed
                                // message and the row number.
                                throw new ArgumentException(String.Format("On or near line {0}: There is a duplicate respondent number in the utility data.", iLine));
                            }
                            catch (FormatException)
                            {
                                throw new Exception(String.Format("On or near line {0}: One or more fields cannot be converted to numbers.", iLine));
                            }
                            catch (Exception e)
                            {
                                // Other row failures, including IOExceptions from the writer,
                                // become plain exceptions here, so they reach the second outer
                                // catch rather than the IOException one.
                                throw new Exception(String.Format("On or near line {0}: {1}", iLine, e.Message));
                            }

                            if (progress != null && progress.CheckForCancel())
                            {
                                // Returns null. The temp file of the abandoned provider is deleted here.
                                writer.Close();
                                provider.Dispose();
                                progress.End();
                                return null;
                            }
                        }

                        // The writer is closed before the mapping is created so that all buffered
                        // records are on disk.
                        writer.Close();
                    }
                }

                // Capacity is the temp file's length; a CSV with no data rows leaves an empty
                // file, and mapping an empty file with zero capacity throws, which sends Open to
                // the outer catch.
                provider.mmf = MemoryMappedFile.CreateFromFile(provider.strMMFFile, FileMode.Open, UniqueIdentifier.Generate(), new FileInfo(provider.strMMFFile).Length, MemoryMappedFileAccess.Read);

                if (progress != null)
                {
                    progress.End();
                }

                timer.Finish(false);

                return provider;
            }
            catch (IOException e)
            {
                // Dispose deletes the temp file before the error is rethrown.
                if (provider != null) provider.Dispose();
                if (progress != null) progress.End();
                throw new IOException(String.Format("The file '{0}' could not be opened.  It may be open in another application.", strFile), e);
            }
            catch (Exception e)
            {
                if (provider != null) provider.Dispose();
                if (progress != null) progress.End();
                throw new Exception(String.Format("An error occurred reading the utility file.  The file may be corrupted or have non-numeric values (excluding the header row).\n\nMore information: {0}", e.Message));
            }
        }

        /// <summary>
        /// Runs Dispose when the caller never does, so an undisposed provider still removes its
        /// temp file when it is finalized.
        /// </summary>
        ~SequentialCSVDrawUtilityProvider()
        {
            Dispose();
        }

        #region IUtilSetProvider (IDataProvider) Members

        // UtilSetProvider members

        public string Name { get { return "CSV Draws"; } }

        public UtilityProviderType ProviderType
        {
            get { return UtilityProviderType.File; }
        }

        public UtilityType UtilityType
        {
            get { return UtilityType.Draws; }
        }

        public bool SupportsFitStatistic
        {
            get { return true; }
        }

        public int UtilityCount { get; private set; }

        // File Provider members

        public string FileFilter { get { return CSVFile.FileFilter; } }

        #endregion

        #region IUtilSetFileProvider Members

        public string DataFile { get; private set; }
        #endregion
        #region IUtilitiesAttributeModelProvider Members

        public bool SupportsAttributeLabels
        {
            get { return false; }
        }

        public bool SupportsLevelLabels
        {
            get { return false; }
        }

        public bool SupportsLevelValues
        {
            get { return false; }
        }

        public bool ContainsModelInfo
        {
            get { return false; }
        }

        public bool ContainsNoneParameter
        {
            get { return false; }
        }

        public IAttributeModel GetAttributeModel()
        {
            return null;
        }
        #endregion

        #region IStaggeredRespondentUtilities

        public int RespondentCount
        {
            get { return lstRespIDs.Count; }
        }

        public int DrawCount
        {
            // Integer division assumes equal draws per respondent; e.g. 4 respondents and 1000
            // rows give 250.
            get { return (iDrawCount / lstRespIDs.Count); }
        }


        public IEnumerable<string> RespondentIDs
        {
            get { return lstRespIDs; }
        }

        public bool IsRespondentAvailable(string strID)
        {
            // Linear search over the id list.
            return lstRespIDs.Contains(strID);
        }

        public UtilityRecord GetDraw(string strID, int draw)
        {
            // An unknown id gives -1, which never matches a stored index, so the check below
            // throws.
            int respondent = lstRespIDs.IndexOf(strID);
            UtilityRecord rec = new UtilityRecord() { ID = strID, Weight = 1 }; // Still implementing weights, weight always one
            rec.Utilities = new double[UtilityCount];

            // The view always starts at the cursor, never at a position derived from strID or
            // draw; with rows (A,1), (A,2), (B,1) and 56-byte records the calls must be ("A",0) at
            // 0, ("A",1) at 56, then ("B",0) at 112.
            using (MemoryMappedViewAccessor viewAccessor = mmf.CreateViewAccessor(
            lOffset,
            iRecordLength,
            MemoryMappedFileAccess.Read))
            {
                int resp = viewAccessor.ReadInt32(0);
                int d = viewAccessor.ReadInt32(4);

                // On a mismatch the exception is thrown before the cursor advances, so the next
                // call reads the same record again.
                if (resp != respondent || d != draw)
                {
                    throw new Exception("The read draw is not the one expected.");
                }

                // The fit sits at byte 8, after the two index ints, and the utilities start at
                // byte 16.
                rec.UtilityFit = viewAccessor.ReadDouble(8);
                viewAccessor.ReadArray<double>(16, rec.Utilities, 0, UtilityCount);
            }

            // Once the cursor passes the last record, the next view cannot be created and GetDraw
            // throws.
            lOffset += iRecordLength;

            return rec;
        }

        public UtilityRecord GetDraw(int idx, int draw)
        {
            // idx selects from first-appearance order, and the same cursor order still applies.
            return GetDraw(lstRespIDs[idx], draw);
        }

        /// <summary>
        /// The mapping is released before the file is deleted because the mapping keeps the file
        /// open; any deletion failure is swallowed and leaves the file behind.
        /// </summary>
        public void Dispose()
        {
            if (mmf != null) mmf.Dispose();

            try
            {
                if (File.Exists(strMMFFile))
                {
                    File.Delete(strMMFFile);
                }
            }
            catch
            {
            }
        }
        #endregion
    }
}
