/*
 * Reads and writes this record's body as four values in a fixed order, followed by a list of
 * entries, and makes copies of it. The second value on disk is one more than the number of
 * entries, so ReadContent subtracts one and WriteContent adds it back, which keeps a read and a
 * write in step.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace WelriTec.Core.Escher
{
    /// <summary>This MSO record contains file identifier cluster table, drawing group identifier and total drawing saved count. 
    /// It is not a container and can appear anywhere in the stream where container records are allowed.</summary>
    internal class DrawingGroupContainer : spr᪺
    {
        int maxShapeId;
        int idClusterCount;
        int savedShapeCount;
        List<spr᳚> blipEntries;

        internal DrawingGroupContainer(Document doc)
            : base(MSOFBT.msofbtDgg, 0, doc)		{
            blipEntries = new List<spr᳚>();
            // Stays 1 until ReadContent overwrites it from the stream.
            idClusterCount = 1;
        }

        protected override void ReadContent(Stream A_0)
        {
            maxShapeId = sprᴐ.ᜁ(A_0);
            // The stored value is one more than the entry count. A stored 3 reads two entries, and
            // a stored 1 or 0 makes the loop read none.
            int entryCount = sprᴐ.ᜁ(A_0) - 1;
            idClusterCount = sprᴐ.ᜁ(A_0);
            savedShapeCount = sprᴐ.ᜁ(A_0);
            for (int index = 0; index < entryCount; index++)
            {
                blipEntries.Add(new spr᳚(A_0));
            }
        }

        protected override void WriteContent(Stream A_0)
        {
            sprᴐ.ᜁ(A_0, maxShapeId);
            // Written as Count plus one so ReadContent gets Count back. Two entries are written as
            // 3.
            sprᴐ.ᜁ(A_0, blipEntries.Count + 1);
            sprᴐ.ᜁ(A_0, idClusterCount);
            sprᴐ.ᜁ(A_0, savedShapeCount);
            for (int index = 0; index < blipEntries.Count; index++)
            {
                spr᳚ entry = blipEntries[index];
                entry.ᜀ(A_0);
            }
        }

        internal override spr᪺ Clone()
        {
            DrawingGroupContainer clone = (DrawingGroupContainer)MemberwiseClone();
            // Gives the clone its own list, so adding or removing entries does not affect this
            // record. The entry objects are still shared.
            clone.blipEntries = new List<spr᳚>(blipEntries.Count);
            for (int index = 0; index < blipEntries.Count; index++)
            {
                clone.blipEntries.Add(blipEntries[index]);
            }
            clone.bda = bda;
            return clone;
        }

        internal int SavedShapeCount
        {
            get { return savedShapeCount; }
            set { savedShapeCount = value; }
        }

        /// <summary>
        /// There is no setter, but callers can change the returned list. WriteContent takes the
        /// stored count from its size.
        /// </summary>
        internal List<spr᳚> BlipEntries
        {
            get { return blipEntries; }
        }

        internal int IdClusterCount
        {
            get { return idClusterCount; }
            set { idClusterCount = value; }
        }

        internal int MaxShapeId
        {
            get { return maxShapeId; }
            set { maxShapeId = value; }
        }
    }
}
