/*
 * Reads and writes a DocumentStream header followed by a list of wrapped records. Load reads the
 * header first, because the header's font count limits how many records are read. Reading stops at
 * end of stream, at that limit, or at the first failure. Save writes the header and then every
 * stored record in list order.
 */
using System;
using System.Collections;
using System.IO;

namespace LanvoDex.General.Paper.Word.Doc.Structures.SortedTable
{
    internal class RecordList2 : RecordBase
    {
        private DocumentStream info;

        private ArrayList records;

        public DocumentStream Info()
        {
            return info;
        }

        public ArrayList Records()
        {
            return records;
        }

	
        public RecordList2()
        {
            this.info = new DocumentStream();
            this.records = new ArrayList();
        }

        protected override void Load(System.IO.BinaryReader reader)
        {
			
            this.Info().ReadFrom(reader);
            while(reader.BaseStream.Position < reader.BaseStream.Length)
            {
                try
                {
                    // This caps the list at the font count plus one. For example, with 3 fonts at
                    // most 4 records are kept. Records already in the list count toward the cap,
                    // because Load does not clear the list.
                    if (this.records.Count >= this.info.Fonts().Count()+1)
                        break;


                    RecordWrapper record = new RecordWrapper();
                    record.ReadFrom(reader);
                    this.records.Add(record);
                }
                catch (Exception)
                {
                    return;
                }
            } 
            
        }

        protected override void Save(System.IO.BinaryWriter writer)
        {
            this.Info().WriteTo(writer);
            // Every item in the list must be a RecordWrapper. Any other object makes the foreach
            // throw InvalidCastException.
            foreach(RecordWrapper record in this.records)
            {
                record.WriteTo(writer);
            }
        }
    }
}
