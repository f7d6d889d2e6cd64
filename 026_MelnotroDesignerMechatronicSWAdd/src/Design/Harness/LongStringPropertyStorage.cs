/*
 * Stores a string too long for one custom property by splitting it across properties named
 * propertyName_0, propertyName_1 and so on in a SolidWorks document. Save first blanks the chunks
 * recorded by the previous save, then splits the text and writes the chunk count, a space and the
 * first piece into the _0 property. Load reads that count back from _0 and concatenates that many
 * chunk properties, dropping the count prefix. With a null part, reads return empty and writes do
 * nothing.
 */
using System;
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Contracts.Utilities;
using SolidWorks.Interop.sldworks;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Melnotro.Designer.Mechatronic.SWAddIn.Design.Harness
{
    /// <summary>
    /// Class that allows to store large harness strings in saved components properties chunked.
    /// </summary>
    public class LongStringPropertyStorage
    {
        /// <summary>
        /// 2^18 = 262144 characters per chunk property, including the count prefix on the first
        /// chunk.
        /// </summary>
        private int ChunkSize { get; } = Convert.ToInt32(Math.Pow(2, 18));

        private ModelDoc2 part;

        private string propertyName;

        /// <summary>
        /// The count is the text before the first space in chunk 0; the count itself never contains
        /// a space, so spaces in the data do no harm.
        /// </summary>
        private readonly char chunksAmountSeparator = ' ';

        private IErrorHandlingService errorHandlingService;

        public LongStringPropertyStorage(ModelDoc2 part, string propertyName, IErrorHandlingService errorHandlingService)
        {
            // A null part is only logged and still stored, so every later read yields an empty
            // string and every write is skipped.
            if (part == null)
            {
                errorHandlingService.Logger.Error("LongStringPropertyStorage initialized with null ModelDoc2");
            }
            this.part = part;
            this.propertyName = propertyName;
            this.errorHandlingService = errorHandlingService;
        }

        /// <summary>
        /// Loads saved string from component properties.
        /// </summary>
        /// <returns>Loaded string.</returns>
        public string Load()
        {
            using (new ScopesLogger(errorHandlingService, logInfo: false))
            {
                int chunksAmount = GetSavedChunksCount();
                var loadedHarnessBuilder = new StringBuilder();
                for (int i = 0; i < chunksAmount; i++)
                {
                    // An empty chunk is skipped instead of ending the loop.
                    var chunk = GetProperty(part, string.Format("{0}_{1}", propertyName, i));
                    if (!string.IsNullOrEmpty(chunk))
                    {
                        if (i == 0)
                        {
                            int numberStartIndex = chunk.IndexOf(chunksAmountSeparator);
                            chunk = chunk.Substring(numberStartIndex + 1);
                        }
                        loadedHarnessBuilder.Append(chunk);
                    }
                }
                return loadedHarnessBuilder.ToString();
            }
        }

        public void Save(string serializedHarness)
        {
            using (var logger = new ScopesLogger(errorHandlingService, logInfo: false))
            {
                // Must run before the new chunks are written, because it reads the old count from
                // the current _0 property.
                RemoveSavedChunks();

                var chunks = SplitToChunks(serializedHarness, ChunkSize).ToList();
                // An empty string yields no chunks, so after the old chunks are blanked nothing is
                // written and Load returns an empty string.
                if (!chunks.Any())
                    return;
                //Attach chunks amount in the first chunk.
                chunks[0] = $"{chunks.Count}{chunksAmountSeparator}{chunks[0]}";
                for (int i = 0; i < chunks.Count; i++)
                {
                    var chunkPropertyName = $"{propertyName}_{i}";
                    SetProperty(part, chunkPropertyName, chunks[i]);
                }
                logger.Debug($"Saved harness in {chunks.Count} attribute chunks.");
            }
        }

        /// <summary>
        /// Takes a string and splits it into chunks with a maximum desired length.
        /// </summary>
        /// <param name="inputString">A string of any length.</param>
        /// <param name="chunkMaximumLength">The maximum length you want for each chunk.</param>
        /// <returns>Chunks from a string.</returns>
        private static IEnumerable<string> SplitToChunks(string inputString, int chunkMaximumLength)
        {
            // The first chunk is 10 characters short of the maximum to leave room for the count
            // and separator, and later chunks use the full size. For 300000 characters this gives
            // chunks of 262134 and 37866, stored as 2 chunks with "2 " in front of the first.
            int chunkLength = chunkMaximumLength - 10; //Reserved space for ordinal prefix.
            bool reserved = false;
            for (int i = 0; i < inputString.Length; i += chunkLength)
            {
                if (i > 0 && !reserved)
                {
                    chunkLength += 10;
                    reserved = true;
                }
                // The last chunk is clamped to the remaining characters, which also makes i reach
                // the length and end the loop.
                if (chunkLength + i > inputString.Length)
                    chunkLength = inputString.Length - i;

                yield return inputString.Substring(i, chunkLength);
            }
        }


        private static string GetProperty(ModelDoc2 part, string name)
        {
            if (part == null)
            {
                return string.Empty;
            }
            else
            {
                return SwDocumentService.GetDocumentCustomProperty(part, name);
            }
        }

        private static void SetProperty(ModelDoc2 part, string name, string value)
        {
            if (part == null)
            {
                return;
            }
            SwDocumentService.SetDocumentCustomProperty(part, name, value);
        }

        /// <summary>
        /// Gets amount of stored chunks.
        /// </summary>
        private int GetSavedChunksCount()
        {
            // Returns 0 when chunk 0 is missing or empty, starts with the separator or lacks it,
            // or has a non-numeric prefix; "3 abc" gives 3.
            string chunkAmountString = GetProperty(part, propertyName + "_0");
            if (string.IsNullOrEmpty(chunkAmountString))
                return 0;
            int separatorIndex = chunkAmountString.IndexOf(chunksAmountSeparator);
            if (separatorIndex <= 0)
                return 0;
            int chunkCount;
            if (int.TryParse(chunkAmountString.Substring(0, separatorIndex), out chunkCount))
            {
                return chunkCount;
            }
            else
                return 0;
        }

        /// <summary>
        /// Remove saved chunks.
        /// </summary>
        private void RemoveSavedChunks()
        {
            int chunkAmount = GetSavedChunksCount();
            if (chunkAmount <= 0)
                return;
            for (int i = 0; i < chunkAmount; i++)
            {
                var chunkPropertyName = $"{propertyName}_{i}";
                // Chunks are blanked rather than deleted, so old data beyond a shorter new save
                // does not linger.
                SetProperty(part, chunkPropertyName, string.Empty);
            }
        }
    }
}
