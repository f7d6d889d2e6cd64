/*
 * Holds the globals part and the sheet collection of a workbook and moves them to and from a
 * stream. Read clears both and then walks the stream record by record, sending each substream
 * either to the globals or to a new sheet. Write first stores each sheet's offset in the globals,
 * then writes the globals followed by the sheets.
 */
namespace Spire.DataExport
{
    using Spire.DataExport.ResourceMgr;
    using Spire.DataExport.XLS;
    using System;
    using System.IO;

    internal class WorkbookData
    {
        private sprb7 owner;
        private sprd2 globals;
        private sprbv sheets;

        public WorkbookData(sprb7 owner)
        {
            this.owner = owner;
            this.globals = new sprd2(this);
            this.sheets = new sprbv(this);
        }

        /// <summary>
        /// Offsets start at Globals.b() and grow by each sheet's b(); for example, a start of 1000
        /// with sheets of 300 and 500 gives entries of 1000 and 1300. The entry and sheet counts
        /// must match, or it throws.
        /// </summary>
        private void UpdateSheetOffsets()
        {
            this.Globals.h().d();
            int offset = this.Globals.b();
            if (this.Globals.a().m() != this.Sheets.m())
            {
                throw new Exception(ResManager.GetResourceManager().GetString("sCorruptedWorkbook"));
            }
            for (int i = 0; i < this.Globals.a().m(); i++)
            {
                this.Globals.a().a(i).a(offset);
                offset += this.Sheets.a(i).b();
            }
        }

        public void Write(spref stream)
        {
            // Must run before the globals are written, because the globals carry the offsets just
            // computed.
            this.UpdateSheetOffsets();
            this.globals.a(stream);
            this.sheets.a(stream);
        }

        public void Read(spref stream)
        {
            sprgx header = new sprgx();
            header.so = 0;
            header.b = 0;
            byte[] buffer = new byte[sprgx.a()];
            sprg1 record = null;
            spraq sheet = null;
            this.sheets.k();
            this.globals.c();
            stream.Seek(0L, SeekOrigin.Begin);
            // The loop ends on a short read or on a header id of 10 or 0; every other header must
            // have id 2057.
            while (stream.a(buffer, buffer.Length) == buffer.Length)
            {
                sprgx.a(buffer, ref header);
                if (header.so == 10 || header.so == 0)
                {
                    break;
                }
                record = sprhx.a(this.globals, stream, header);
                if (header.so != 2057)
                {
                    throw new Exception(ResManager.GetResourceManager().GetString("sCorruptedWorkbook"));
                }
                ushort subStreamType = (record as sprfo).f();
                // Type 5 fills the globals, 16 appends a new sheet, 32 is passed over without
                // action, and any other value throws.
                if (subStreamType == 5)
                {
                    this.globals.a(stream, record as sprfo);
                }
                else if (subStreamType == 16)
                {
                    sheet = new spraq(this);
                    sheet.a(stream, record as sprfo);
                    this.sheets.a(sheet);
                }
                else if (subStreamType != 32)
                {
                    throw new Exception(ResManager.GetResourceManager().GetString("sCorruptedWorkbook"));
                }
            }
            this.globals.k().a();
        }

        public sprb7 Owner
        {
            get
            {
                return this.owner;
            }
        }

        public sprd2 Globals
        {
            get
            {
                return this.globals;
            }
        }

        public sprbv Sheets
        {
            get
            {
                return this.sheets;
            }
        }

        public void Clear()
        {
            this.globals.c();
            this.sheets.k();
        }
    }
}
