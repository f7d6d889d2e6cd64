/*
 * Writes and reads one set of aggregate utilities as a compact binary file. Create writes an int32
 * count, that many single-precision floats, a bool none flag, and then the attribute model as an
 * int32 byte length followed by UTF-8 XML. Open reads the same fields back in the same order into
 * a new provider, whose properties then serve the data from memory. The file has no tags or
 * version marker, so the two methods must keep exactly the same field order.
 */
using System;
using System.IO;
using System.IO.MemoryMappedFiles;

using BRASATEC.Application;
using BRASATEC.Data;
using BRASATEC.Data.Conjoint;

namespace BRASATEC.Analysis
{
    /// <summary>
    /// The properties are filled by Open; a directly constructed instance has zero utilities, a
    /// null Utilities array and a null model.
    /// </summary>
    public class BinaryAggregateUtilityProvider : IUtilityFileDataProvider, IAggregateUtilities, IUtilityAttributeModelProvider
    {
        private AttributeModel model;

        /// <summary>
        /// File.Create overwrites any existing file at strFile.
        /// </summary>
        public static void Create(string strFile, IAggregateUtilities utilities)
        {
            try
            {
                TraceTimer timer = new TraceTimer(String.Format("Create {0}", strFile));

                using (BinaryWriter writer = new BinaryWriter(File.Create(strFile)))
                {
                    // The count goes first so Open can size its array before reading values; e.g.
                    // 12 utilities take 4 + 12 × 4 = 52 bytes ahead of the none flag.
                    writer.Write((int)utilities.UtilityCount);

                    // save the data
                    for (int i = 0; i < utilities.UtilityCount; i++)
                    {
                        // Each double is narrowed to a 4-byte float, so digits beyond single
                        // precision are lost and Open returns the widened float, not the original
                        // double.
                        writer.Write(Convert.ToSingle(utilities.Utilities[i]));
                    }

                    // if none parameter is available, save whether it is
                    writer.Write(utilities.ContainsNoneParameter);

                    // save the attribute model
                    string xml = XmlSerializer<AttributeModel>.WriteToString(AttributeModel.Create(utilities.GetAttributeModel()), "");

                    // The length prefix counts UTF-8 bytes, not characters, because Open reads
                    // exactly that many bytes before decoding.
                    byte[] bytes = System.Text.Encoding.UTF8.GetBytes(xml);
                    writer.Write((int)bytes.Length);
                    writer.Write(bytes);
                }

                timer.Finish(false);
            }
            catch (Exception e)
            {
                // Any failure, including one raised by the utilities source, is rethrown as a
                // plain Exception that keeps only the original message, and a partly written file
                // may remain on disk.
                throw new Exception(String.Format("An error occurred writing the utility file.\n\nMore information: {0}", e.Message));
            }
        }

        public static BinaryAggregateUtilityProvider Open(string strFile)
        {
            try
            {
                TraceTimer timer = new TraceTimer(String.Format("Open {0}", strFile));

                BinaryAggregateUtilityProvider provider = new BinaryAggregateUtilityProvider();
                provider.DataFile = strFile;

                //read the data from the file
                using (BinaryReader reader = new BinaryReader(File.Open(strFile, FileMode.Open, FileAccess.Read, FileShare.Read)))
                {
                    // Fields are read in exactly the order Create writes them; reading them in any
                    // other order would misinterpret the bytes.
                    provider.UtilityCount = reader.ReadInt32();

                    provider.Utilities = new double[provider.UtilityCount];

                    for (int i = 0; i < provider.UtilityCount; i++)
                    {
                        // ReadSingle returns a float, which is widened to double on assignment.
                        provider.Utilities[i] = reader.ReadSingle();
                    }

                    provider.ContainsNoneParameter = reader.ReadBoolean();

                    // read the attribute model
                    int iLength = reader.ReadInt32();
                    byte[] bXmlUtf8 = reader.ReadBytes(iLength);
                    string xml = System.Text.Encoding.UTF8.GetString(bXmlUtf8);

                    provider.model = XmlSerializer<AttributeModel>.ReadFromString(xml, "");
                }

                timer.Finish(false);
                return provider;
            }
            catch (IOException e)
            {
                // A file shorter than its length fields claim raises EndOfStreamException, which
                // derives from IOException, so it also ends here with the 'open in another
                // application' message.
                throw new IOException(String.Format("The file '{0}' could not be opened.  It may be open in another application.", strFile), e);
            }
            catch (Exception e)
            {
                throw new Exception(String.Format("An error occurred reading the utility file.  The file may be corrupted.\n\nMore information: {0}", e.Message));
            }
        }

        #region IUtilSetProvider (IDataProvider) Members

        public string Name
        {
            get { return "Binary Aggregate Utilities"; }
        }

        public UtilityProviderType ProviderType
        {
            get { return UtilityProviderType.File; }
        }

        public UtilityType UtilityType
        {
            get { return UtilityType.Aggregate; }
        }

        public bool SupportsFitStatistic
        {
            get { return false; }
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

        /// <summary>
        /// Returns the model deserialized by Open.
        /// </summary>
        public IAttributeModel GetAttributeModel()
        {
            return model;
        }
        #endregion

        #region IAggregateUtilities Members

        public double[] Utilities { get; private set; }
        #endregion
    }
}
