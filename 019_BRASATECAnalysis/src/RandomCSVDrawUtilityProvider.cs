/*
 * Converts a CSV of per-respondent draws into a temporary binary file of doubles, memory-maps it,
 * and serves any draw of any respondent by id and draw number. Open reads rows of respondent id,
 * draw number, fit and utilities; for each row it records where that row's record starts, in a
 * per-respondent dictionary keyed by the zero-based draw, and then writes the fit and utilities as
 * doubles. Once the temp file is complete it is mapped read-only, and GetDraw looks up the stored
 * offset and reads one record through a short-lived view. Because lookups go through stored
 * offsets, draws can be read in any order. Dispose releases the mapping and deletes the temp file,
 * and runs on cancellation, on failure and from the finalizer.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Linq;

using BRASATEC.Application;
using BRASATEC.Data.IO;

namespace BRASATEC.Analysis
{
    // The file at this time must be sorted by respondent number then draw number
    public class RandomCSVDrawUtilityProvider : IUtilityFileDataProvider, IUtilityDraws, IUtilityAttributeModelProvider, IDisposable
    {
        // This collection holds the offset, respondent id, and draw number
        // Key: respondent id, Value: draw number and offset in mmf
        private Dictionary<string, Dictionary<int, long>> dicOffsets = new Dictionary<string, Dictionary<int, long>>();
        /// <summary>
        /// Path of the temp file that backs the mapping; set by Open and deleted by Dispose.
        /// </summary>
        private string strMMFFile = String.Empty;

        private MemoryMappedFile mmf;
        /// <summary>
        /// Bytes per stored row: 8 × (UtilityCount + 1).
        /// </summary>
        private int iRecordLength;
        /// <summary>
        /// Counts every data row written, including repeated respondent and draw pairs.
        /// </summary>
        private int iDrawCount;

        public static RandomCSVDrawUtilityProvider Open(string strFile, CultureInfo locale, IProgressMeter progress)
        {
            // Declared outside the try so the catch blocks can dispose a partly built provider and
            // remove its temp file.
            RandomCSVDrawUtilityProvider provider = null;
            try
            {
                TraceTimer timer = new TraceTimer(String.Format("Open {0}", strFile));
                if (progress != null)
                {
                    progress.EnableVisualProgress(false);
                    progress.EnableCancel(true);
                    progress.Begin();
                }

                provider = new RandomCSVDrawUtilityProvider();
                provider.DataFile = strFile;
                // GetTempFileName creates an empty file on disk at once, so every exit after this
                // line relies on Dispose to delete it.
                provider.strMMFFile = Path.GetTempFileName();
                Trace.WriteLine("RandomCSVDrawUtilityProvider created temp file {0}", provider.strMMFFile);
                using (Data.IO.CSVFileReader reader = Data.IO.CSVFileReader.Open(strFile, locale))
                {
                    if (reader == null)
                        throw new FileNotFoundException("The file was not found.", strFile);
                    string[] columnLabels = reader.ColumnLabels; // { Respondent, Draw, Fit, Utility1, ... } skipping over this value, only need column count
                    int iColumnCount = reader.ColumnCount;
                    provider.UtilityCount = iColumnCount - 3;
                    // With e.g. 8 columns, 5 utilities remain and each record takes 8 × (5 + 1) =
                    // 48 bytes.
                    provider.iRecordLength = 8 * (provider.UtilityCount + 1); // one double per utility, and one more to hold the model fit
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
                                // The stream position before writing is where this row's record
                                // begins; e.g. with 48-byte records the third row starts at 96.
                                long lOffset = writer.BaseStream.Position;

                                string id = line[0];
                                // A draw written as 1 in the file is stored under key 0.
                                int iDraw = Convert.ToInt32(line[1], locale) - 1; // the program counts draws starting with zero

                                if (!provider.dicOffsets.ContainsKey(id))
                                {
                                    provider.dicOffsets[id] = new Dictionary<int, long>();
                                }

                                // Indexer assignment replaces an existing entry, so a repeated
                                // respondent and draw pair keeps the later row's offset, and no
                                // stored offset points to the earlier record.
                                provider.dicOffsets[id][iDraw] = lOffset;

                                // The fit is written first, so it sits at byte 0 of the record and
                                // the utilities start at byte 8.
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
                                // Returns null after closing the writer, deleting the temp file
                                // and ending the progress.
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
        ~RandomCSVDrawUtilityProvider()
        {
            Dispose();
        }

        #region IUtilSetProvider (IDataProvider) Members

        public string Name
        {
            get { return "CSV Draws"; }
        }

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
        #endregion

        #region IUtilSetFileProvider Members

        public string FileFilter
        {
            get { return CSVFile.FileFilter; }
        }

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

        public BRASATEC.Data.Conjoint.IAttributeModel GetAttributeModel()
        {
            return null;
        }
        #endregion

        #region IStaggeredRespondentUtilities

        public int RespondentCount
        {
            // Number of distinct respondent ids seen by Open.
            get { return dicOffsets.Keys.Count; }
        }

        public int DrawCount
        {
            // Integer division assumes every respondent has the same number of draws; e.g. 3
            // respondents and 1500 rows give 500, while uneven totals are rounded down.
            get { return (iDrawCount / RespondentCount); }
        }


        public IEnumerable<string> RespondentIDs
        {
            // Returns the dictionary's key enumeration order, which GetDraw(int, int) also uses to
            // resolve an index.
            get { return dicOffsets.Keys; }
        }

        public bool IsRespondentAvailable(string strID)
        {
            return dicOffsets.ContainsKey(strID);
        }

        /// <summary>
        /// draw is zero-based; an unknown id, or a draw number absent for that id, makes the
        /// dictionary lookup throw KeyNotFoundException.
        /// </summary>
        public UtilityRecord GetDraw(string strID, int draw)
        {
            UtilityRecord rec = new UtilityRecord() { ID = strID, Weight = 1 }; // Still implementing weights, weight always one
            rec.Utilities = new double[UtilityCount];

            using (MemoryMappedViewAccessor viewAccessor = mmf.CreateViewAccessor(
            dicOffsets[strID][draw],
            iRecordLength,
            MemoryMappedFileAccess.Read))
            {
                // Reads the fit from the record start and the utilities from byte 8 directly into
                // the record's array.
                rec.UtilityFit = viewAccessor.ReadDouble(0);
                viewAccessor.ReadArray<double>(8, rec.Utilities, 0, UtilityCount);
            }

            return rec;
        }

        public UtilityRecord GetDraw(int idx, int draw)
        {
            // The keys are copied into a new array on every call, so each lookup by index costs
            // time proportional to RespondentCount.
            string[] ids = dicOffsets.Keys.ToArray();

            return GetDraw(ids[idx], draw);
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
