/*
 * Groups a font's data stream, its family name and a PrivateFontCollection into one mutable value
 * type, so copies do not see each other's later changes.
 */
using System.Drawing.Text;
using System.IO;

struct AddFontsInfo
{
    PrivateFontCollection privateFontCollection;
    string familyName;
    Stream stream;

    public Stream FontStream
    {
        get { return this.stream; }
        set { this.stream = value; }
    }

    public string FamilyName
    {
        get { return this.familyName; }
        set { this.familyName = value; }
    }

    public PrivateFontCollection Collection
    {
        get { return privateFontCollection; }
        set { privateFontCollection = value; }
    }
}
