/*
 * A DataSourceSession that writes a sheet as three parts in fixed order: the PrimaryReader output,
 * then every BiffRecord in Records, then the SecondaryReader output. Parse does nothing. Records
 * is created with the owning WorkbookWriter.
 */
using Spire.DataExport.ResourceMgr;
using System;

namespace Spire.DataExport.Common.Serialization
{
    internal class SheetWriter : DataSourceSession
    {
        private RecordCollection2 records;

        public RecordCollection2 Records
        {
            get
            {
                return this.records;
            }
        }

        public override void Parse(TransferStream stream, BofRecord bof)
        {
        }

        /// <summary>
        /// Both readers must be set; otherwise the method throws a resource-lookup message before
        /// writing anything to the stream.
        /// </summary>
        public override void Write(TransferStream stream)
        {
            if (PrimaryReader == null || SecondaryReader == null)
            {
                throw new Exception(ResManager.GetResourceManager().GetString((FormatsExport.b("-N\f\0074--BP8A*\u001f>M*A N3\0163\0103&D!\0074$\"", 4))));
            }
            PrimaryReader.Write(stream);
            foreach (BiffRecord current in this.records)
            {
                current.Write(stream);
            }
            SecondaryReader.Write(stream);
        }

        public SheetWriter(WorkbookWriter writer) : base(writer)
        {
            this.records = new RecordCollection2(writer);
        }
    }
}
