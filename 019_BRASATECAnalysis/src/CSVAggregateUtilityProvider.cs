/*
 * Loads aggregate utilities from a delimited text file with a header row, using the locale's list
 * separator as the delimiter and the locale's number format for parsing. Open reads the header to
 * fix the column count, then parses every field of each data row into the Utilities array, turning
 * blank fields into NaN. A progress meter, if given, is started before reading, polled for
 * cancellation after each row, and ended on success, cancellation and failure. The file carries no
 * attribute model, labels or none parameter, so those members report false or null.
 */
using System;
using System.Globalization;
using System.IO;

using LumenWorks.Framework.IO.Csv;

using BRASATEC.Application;
using BRASATEC.Data.Conjoint;
using BRASATEC.Data.IO;

namespace BRASATEC.Analysis
{
    public class CSVAggregateUtilityProvider : IUtilityFileDataProvider, IAggregateUtilities, IUtilityAttributeModelProvider, IDisposable
    {
        /// <summary>
        /// Returns null when the user cancels through the progress meter, so callers must handle
        /// that case apart from exceptions.
        /// </summary>
        public static CSVAggregateUtilityProvider Open(string strFile, CultureInfo locale, IProgressMeter progress)
        {
            try
            {
                TraceTimer timer = new TraceTimer(String.Format("Open {0}", strFile));
                if (progress != null)
                {
                    progress.EnableVisualProgress(false);
                    progress.EnableCancel(true);
                    progress.Begin();
                }

                CSVAggregateUtilityProvider provider = new CSVAggregateUtilityProvider();
                provider.DataFile = strFile;

                // find the header row
                using (CsvReader csvReader = new CsvReader(new StreamReader(strFile), true, locale.TextInfo.ListSeparator[0]))
                {
                    // The header is read so that FieldCount gives the number of utility columns;
                    // the header names are not kept. Only the first character of the locale's list
                    // separator is used as the delimiter, e.g. ',' under en-US.
                    csvReader.GetFieldHeaders();

                    int iColumnCount = csvReader.FieldCount;
                    // The array length equals the header's column count, which is what
                    // UtilityCount reports.
                    provider.Utilities = new double[iColumnCount];

                    // Counts data rows from 1 and advances only after a row parses, so error
                    // messages name the 1-based data row, not counting the header.
                    int iLine = 1;

                    // Every row writes into the same Utilities array, so after the loop it holds
                    // the values of the last data row read.
                    while (csvReader.ReadNextRecord())
                    {
                        try
                        {
                            for (int i = 0; i < iColumnCount; i++)
                            {
                                // Blank or whitespace-only fields become NaN instead of failing
                                // the parse.
                                if (String.IsNullOrWhiteSpace(csvReader[i]))
                                {
                                    provider.Utilities[i] = double.NaN;
                                }
                                else
                                {
                                    // Parsing follows the locale, so e.g. "1,5" reads as 1.5 under
                                    // a comma-decimal culture.
                                    provider.Utilities[i] = Double.Parse(csvReader[i], locale);
                                }
                            }

                            iLine++;
                        }
                        catch (ArgumentException)
                        {
                            // Any ArgumentException raised while reading the row is reported with
                            // this fixed message and the row number, and the outer catch then
                            // wraps it in the general read error.
                            throw new ArgumentException(String.Format("On or near line {0}: There is a duplicate respondent number in the utility data.", iLine));
                        }
                        catch (FormatException)
                        {
                            throw new Exception(String.Format("On or near line {0}: One or more fields cannot be converted to numbers.", iLine));
                        }
                        catch (Exception e)
                        {
                            // Any other row failure keeps its message and gains the row number
                            // before the outer catch wraps it again.
                            throw new Exception(String.Format("On or near line {0}: {1}", iLine, e.Message));
                        }

                        if (progress != null && progress.CheckForCancel())
                        {
                            progress.End();
                            // The partly filled provider is dropped and null is returned instead.
                            return null;
                        }
                    }
                }

                if (progress != null)
                {
                    progress.End();
                }

                timer.Finish(false);
                return provider;
            }
            catch (IOException e)
            {
                // Failures inside the per-row try are rethrown as other types, so only failures
                // outside it, such as opening the file, reading the header or advancing to the
                // next record, reach this branch with the original kept as inner exception.
                if (progress != null) progress.End();
                throw new IOException(String.Format("The file '{0}' could not be opened.  It may be open in another application.", strFile), e);
            }
            catch (Exception e)
            {
                if (progress != null) progress.End();
                throw new Exception(String.Format("An error occurred reading the utility file.  The file may be corrupted or have non-numeric values (excluding the header row).\n\nMore information: {0}", e.Message));
            }
        }

        #region IUtilSetProvider (IDataProvider) Members

        public string Name
        {
            get { return "CSV Aggregate"; }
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

        public int UtilityCount
        {
            // Depends on Utilities, which only Open assigns.
            get { return Utilities.Length; }
        }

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

        public IAttributeModel GetAttributeModel()
        {
            return null;
        }
        #endregion

        #region IAggregateUtilities Members

        public double[] Utilities { get; private set; }
        #endregion

        /// <summary>
        /// There is nothing to release, since Open closes the reader before returning.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
