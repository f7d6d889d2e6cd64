/*
 * Stores per-respondent utilities in a binary file and serves them back one respondent at a time
 * through a memory-mapped view. Create writes two int32 header fields (respondent count, then
 * utility count), one fixed-size float record per respondent (fit first, then the utilities), a
 * length-prefixed UTF-8 id per respondent, the none flag, and the attribute model as
 * length-prefixed UTF-8 XML. Open reads the header, seeks past the records, reads the id table,
 * flag and model with a BinaryReader, and then maps the whole file read-only. GetRespondent
 * computes each record's position from its index, so the id list order must match the record
 * order. The mapping stays open until Dispose or finalization releases it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Linq;

using BRASATEC.Application;
using BRASATEC.Data;
using BRASATEC.Data.Conjoint;

namespace BRASATEC.Analysis
{
    public class BinaryIndividualUtilityProvider : IUtilityFileDataProvider, IIndividualUtilities, IUtilityAttributeModelProvider, IDisposable
    {
        /// <summary>
        /// Respondent ids in file order; a respondent's position in this list is its record index
        /// in the mapped file, and its Count serves as the respondent count.
        /// </summary>
        private List<string> lstRespIDs = new List<string>();

        private MemoryMappedFile mmf;
        private readonly int iDataOffset = 8; // utility count and record count at start of file

        /// <summary>
        /// Bytes per respondent record: one float for the fit plus one per utility, (UtilityCount +
        /// 1) × 4.
        /// </summary>
        private int iRecordLength;

        private AttributeModel model;

        public static void Create(string strFile, IIndividualUtilities utilities)
        {
            try
            {
                TraceTimer timer = new TraceTimer(String.Format("Create {0}", strFile));

                using (BinaryWriter writer = new BinaryWriter(File.Create(strFile)))
                {
                    writer.Write((int)utilities.RespondentCount);
                    writer.Write((int)utilities.UtilityCount);

                    // save the data
                    for (int i = 0; i < utilities.RespondentCount; i++)
                    {
                        // GetRespondent(i) and RespondentIDs must list respondents in the same
                        // order, because Open pairs the n-th id with the n-th record.
                        UtilityRecord resp = utilities.GetRespondent(i);

                        writer.Write(Convert.ToSingle(resp.UtilityFit));
                        for (int x = 0; x < utilities.UtilityCount; x++)
                            writer.Write(Convert.ToSingle(resp.Utilities[x]));
                    }

                    // save the id table - (store count, then string length and string data)
                    foreach (string strID in utilities.RespondentIDs.ToList())
                    {
                        // One id is written for each entry of RespondentIDs, while Open reads
                        // exactly RespondentCount ids, so the two counts must be equal for the
                        // none flag and model to line up.
                        byte[] bIDBytes = System.Text.Encoding.UTF8.GetBytes(strID);
                        writer.Write((int)bIDBytes.Length);
                        writer.Write(bIDBytes);
                    }

                    // if none parameter is available, save whether it is
                    writer.Write(utilities.ContainsNoneParameter);

                    string xml = XmlSerializer<AttributeModel>.WriteToString(AttributeModel.Create(utilities.GetAttributeModel()), "");

                    byte[] bytes = System.Text.Encoding.UTF8.GetBytes(xml);
                    writer.Write((int)bytes.Length);
                    writer.Write(bytes);
                }

                timer.Finish(false);
            }
            catch (Exception e)
            {
                throw new Exception(String.Format("An error occurred writing the utility file.\n\nMore information: {0}", e.Message));
            }
        }

        public static BinaryIndividualUtilityProvider Open(string strFile)
        {
            try
            {
                TraceTimer timer = new TraceTimer(String.Format("Open {0}", strFile));

                int respCount = 0;
                int utilCount = 0;
                int recLength = 0;
                List<string> ids = new List<string>();
                bool boContainsNone = false;
                AttributeModel model = null;

                //read the data from the file
                using (BinaryReader reader = new BinaryReader(File.Open(strFile, FileMode.Open, FileAccess.Read, FileShare.Read)))
                {
                    respCount = reader.ReadInt32();
                    utilCount = reader.ReadInt32();

                    // The record size drives both the seek past the data and the later view reads;
                    // e.g. 9 utilities give (9 + 1) × 4 = 40 bytes, so 100 respondents span 4000
                    // bytes after the 8-byte header.
                    recLength = ((utilCount + 1) * 4);

                    // skip the data
                    reader.BaseStream.Seek(recLength * respCount, SeekOrigin.Current);

                    // read the id table - read the count, then loop and read the lengths and id strings
                    for (int i = 0; i < respCount; i++)
                    {
                        // Each id is an int32 byte count followed by that many UTF-8 bytes.
                        int iSize = reader.ReadInt32();
                        byte[] bytes = reader.ReadBytes(iSize);
                        ids.Add(System.Text.Encoding.UTF8.GetString(bytes));
                    }

                    // read whether the file has a none parameter or not
                    boContainsNone = reader.ReadBoolean();

                    int iLength = reader.ReadInt32();
                    byte[] bXmlUtf8 = reader.ReadBytes(iLength);
                    string xml = System.Text.Encoding.UTF8.GetString(bXmlUtf8);

                    model = XmlSerializer<AttributeModel>.ReadFromString(xml, "");
                }

                // The provider is built only after the using block has closed the reader, and the
                // file is then opened again for mapping.
                BinaryIndividualUtilityProvider provider = new BinaryIndividualUtilityProvider();
                provider.DataFile = strFile;
                // Capacity is the whole file length, so the mapping covers the header, all records
                // and the trailing tables, while GetRespondent reads only inside the record area.
                provider.mmf = MemoryMappedFile.CreateFromFile(provider.DataFile, FileMode.Open, UniqueIdentifier.Generate(), new FileInfo(provider.DataFile).Length, MemoryMappedFileAccess.Read);
                provider.UtilityCount = utilCount;
                provider.iRecordLength = recLength;
                provider.lstRespIDs = ids;
                provider.ContainsNoneParameter = boContainsNone;
                provider.model = model;

                timer.Finish(false);

                return provider;
            }
            catch (IOException e)
            {
                // Truncation surfaces as EndOfStreamException, an IOException, so a short file
                // also takes this branch.
                throw new IOException(String.Format("The file '{0}' could not be opened.  It may be open in another application.", strFile), e);
            }
            catch (Exception e)
            {
                throw new Exception(String.Format("An error occurred reading the utility file.  The file may be corrupted.\n\nMore information: {0}", e.Message));
            }
        }

        /// <summary>
        /// The finalizer releases the mapping when the caller never calls Dispose, so Dispose can
        /// run twice.
        /// </summary>
        ~BinaryIndividualUtilityProvider()
        {
            Dispose();
        }

        #region IUtilSetProvider (IDataProvider) Members

        public string Name
        {
            get { return "Binary Individual Utilities"; }
        }

        public UtilityProviderType ProviderType
        {
            get { return UtilityProviderType.File; }
        }

        public UtilityType UtilityType
        {
            get { return UtilityType.Individual; }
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
            get { return "Binary utility files (*.*)|*.*"; }
        }

        public string DataFile { get; private set; }

        #endregion

        #region IUtilitiesAttributeModelProvider Members

        public bool SupportsAttributeLabels
        {
            get { return true; }
        }

        public bool SupportsLevelLabels
        {
            get { return true; }
        }

        public bool SupportsLevelValues
        {
            get { return true; }
        }

        public bool ContainsModelInfo
        {
            get { return true; }
        }

        public bool ContainsNoneParameter { get; private set; }

        public IAttributeModel GetAttributeModel()
        {
            return model;
        }
        #endregion

        public int RespondentCount
        {
            // Counts the ids loaded by Open rather than the header value; the two agree for a file
            // written by Create.
            get { return lstRespIDs.Count; }
        }

        public IEnumerable<string> RespondentIDs
        {
            get { return lstRespIDs; }
        }

        public bool IsRespondentAvailable(string strID)
        {
            return lstRespIDs.Contains(strID);
        }

        public UtilityRecord GetRespondent(string strID)
        {
            // IndexOf is a linear search, and an unknown id yields -1, which makes the list
            // indexer in GetRespondent(int) throw ArgumentOutOfRangeException.
            int idx = lstRespIDs.IndexOf(strID);
            return GetRespondent(idx);
        }

        public UtilityRecord GetRespondent(int idx)
        {
            // idx must lie in 0..RespondentCount - 1 because the id is taken from the list.
            string strID = lstRespIDs[idx];
            UtilityRecord rec = new UtilityRecord() { ID = strID, Weight = 1 }; // Still implementing weights, weight always one
            rec.Utilities = new double[UtilityCount];

            // E.g. with 9 utilities (40-byte records), respondent 3 starts at 8 + 3 × 40 = 128
            // bytes.
            long lOffset = iDataOffset + idx * iRecordLength;

            // A fresh read-only view covering just this one record is created and disposed on
            // every call.
            using (MemoryMappedViewAccessor viewAccessor = mmf.CreateViewAccessor(
            lOffset,
            iRecordLength,
            MemoryMappedFileAccess.Read))
            {
                // Byte 0 of the record is the fit statistic; the utilities follow from byte 4 as
                // consecutive floats.
                float fitStatistic = viewAccessor.ReadSingle(0);

                float[] floatUtilities = new float[UtilityCount];

                viewAccessor.ReadArray<float>(4, floatUtilities, 0, UtilityCount);

                rec.UtilityFit = fitStatistic;
                // The floats are widened to doubles, replacing the array allocated above.
                rec.Utilities = floatUtilities.Select(f => (double)f).ToArray();
            }

            return rec;
        }


        /// <summary>
        /// Only the mapping is released; the id list and model stay readable, but GetRespondent
        /// throws after this because the view can no longer be created.
        /// </summary>
        public void Dispose()
        {
            if (mmf != null)
                mmf.Dispose();
        }
    }
}
