// Written from its callers (WorksheetXmlWriter5.WriteExtensionList writes the sheet protection's password hash;
// WorksheetXmlReader.ReadCells hands over the hash and the protected elements it read from sheetProtection): the sheet's
// PASSWORD record ([MS-XLS] 2.4.191, the hash of the protection password), made when first asked for, as the
// workbook's.
using MellaRio.Core.Parser.Biff_Records;

namespace MellaRio.Core.Spreadsheet
{
    public abstract partial class XlsWorksheetBase
    {
        private PasswordRecord m_password;

        internal PasswordRecord Password
        {
            get
            {
                if (m_password == null)
                    m_password = (PasswordRecord)RecordFactory.CreateRecord(TBIFFRecord.Password);
                return m_password;
            }
            set { m_password = value; }
        }

        // The protection read from a file: the password hash and the protected elements as they were stored.
        internal void Protect(ushort passwordHash, SheetProtectionType options)
        {
            Password.PasswordHash = passwordHash;
            InnerProtection = options;
        }
    }
}
