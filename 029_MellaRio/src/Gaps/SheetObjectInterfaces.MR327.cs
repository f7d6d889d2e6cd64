// Interfaces held by no folder: the public interfaces the sheet's horizontal page break (XlsHPageBreak), line shape
// (XlsLineShape) and pivot table list (PivotTableCollection) declare. No built file calls anything through them, so they
// name no members (the line list LineCollection, out of the build, reads a line's Name, which XlsShape gives as INamedObject).
namespace MellaRio.Core
{
    public interface IHPageBreak
    {
    }

    public interface ILineShape
    {
    }

    public interface IPivotTables
    {
    }
}
