// Written from its caller: WriteStorageEntries copies the entries of the file the workbook was
// read from into the new compound file, its sub-storages through CopyNamedStreams and the streams of its root here.
// A stream the new file already holds (the workbook stream and the pivot cache streams are written before, the
// property streams are replaced after) is not copied over it.
namespace MellaRio.Core.Spreadsheet
{
    using System;

    public partial class XlsWorkbook
    {
        public partial class WorkbookExcel97Serializator
        {
            private void CopyStorages(IStringList target, IStringList source)
            {
                string[] names;
                if (target == null)
                {
                    throw new ArgumentNullException("");
                }
                if (source == null)
                {
                    throw new ArgumentNullException("");
                }
                names = source.StreamNames;
                for (int i = 0; i < names.Length; i++)
                {
                    if (target.ContainsStream(names[i]))
                    {
                        continue;
                    }
                    using (StorageStream stream = source.OpenStream(names[i]))
                    {
                        target.CopyStream(stream);
                    }
                }
            }
        }
    }
}
