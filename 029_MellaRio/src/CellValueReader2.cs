/// <summary>
/// When a document is given, ReadCellValue saves the document root through a PropertySetWriter with
/// the registry and names, then removes two root entries. If the names collection holds a certain
/// entry, its value becomes the registry's text and the entry is removed. Byte-array values are
/// decoded as UTF-16 and other values go through ToString.
/// </summary>
internal class CellValueReader2
{
    internal static void ReadCellValue(CompoundDocument2 document, PropertyRegistry registry, DefinedNameCollection2 names)
    {
        TableEntry obj;
        if(document != null)
        {
            PropertySetWriter hashUtil = new PropertySetWriter();
            hashUtil.Save(document.Root(), registry, names);
            document.Root().Remove(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
            document.Root().Remove(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
            if(names.Contains(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("阤", 13)))
            {
                obj = names.__n5feceb66ffc86f38d952786c(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
                if(obj.Value is byte[])
                {
                    byte[] num = ((byte[])obj.Value);
                    // Encoding.Unicode is UTF-16 little-endian, and the last two bytes, one code
                    // unit, are left out of the decoded text.
                    registry.SetText7(System.Text.Encoding.Unicode.GetString(num, 0, num.Length - 2));
                }
                else
                {
                    registry.SetText7(obj.ToString());
                }
                names.Remove(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("东", 13));
            }
        }
    }
}
