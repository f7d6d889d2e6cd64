/*
 * Reads document attributes from a stream through its AttributeReader base, adding a border style
 * conversion and a name check against a static lookup table. The table is filled once, in the
 * static constructor, with fixed string pairs.
 */
using System.Collections;
using WelriTec;
using WelriTec.Documents;
using System.IO;

internal class StreamDocumentReader : AttributeReader
{
	private static readonly Hashtable nameTable;

	static StreamDocumentReader()
	{
		nameTable = new Hashtable();
		nameTable.Add(BookmarkStart.b("뀋遠津汫", 3), BookmarkStart.b("锵篗紩", 3));
		nameTable.Add(BookmarkStart.b("뀁遌洝汻樽桿歁欃毅汧殉欎", 3), BookmarkStart.b("汔殃纏植娟構氍", 3));
		nameTable.Add(BookmarkStart.b("뀁遌洝汻樽桿歁欃毅汧檉氏欚毙", 3), BookmarkStart.b("汔殃纏植娟構氍", 3));
		nameTable.Add(BookmarkStart.b("뀋遠津汫樷桿歃欁段毯欭", 3), BookmarkStart.b("汙殁篿楨殖歩殰毧檫戯殶氳", 3));
		nameTable.Add(BookmarkStart.b("뀋遠津汫樷桿歁欃毅汧檉氏欚毙", 3), BookmarkStart.b("汙殁篿楨殖歩殰毧檫戯殶氳", 3));
		nameTable.Add(BookmarkStart.b("뀋遠津汫樷桿歃欁段毯欭", 3), BookmarkStart.b("殗民纊权娚櫕段殬歚毣殥殫毰", 3));
		nameTable.Add(BookmarkStart.b("뀋遠津汫樷桿歁欃毅汧檉氏欚毙", 3), BookmarkStart.b("殗民纊权娚櫕段殬歚毣殥殫毰", 3));
		nameTable.Add(BookmarkStart.b("뀍遍津樷桿歃欁段毯欭", 3), BookmarkStart.b("筦籍汁氟汴汑", 3));
		nameTable.Add(BookmarkStart.b("뀍遍津樷桿歁欃毅汧檉氏欚毙", 3), BookmarkStart.b("筦籍汁氟汴汑", 3));
	}

    internal StreamDocumentReader(Stream stream) : base(stream)
    {
    }

    protected override BorderStyle GetBorderStyle()
    {
        return BorderTypeConverter.zod(this.jgs());
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override bool __n5feceb66ffc86f38d952786c()
    {
        // Looks up the value returned by jgp() in nameTable and compares the mapped string with
        // jgw(). A key that is not in the table yields null, so in that case the result is true
        // only if jgw() also returns null.
        return (string) nameTable[this.jgp()] == this.jgw();
    }
}
