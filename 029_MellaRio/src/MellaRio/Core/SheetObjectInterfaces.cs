// Interfaces held by no folder: the public interfaces the sheet's horizontal page break (XlsHPageBreak), line shape
// (XlsLineShape) and pivot table list (PivotTableCollection) declare. No built file calls anything through them, so they
// name no members (the line list LineCollection reads a line's Name: ILineShape takes it from INamedObject, as XlsShape gives it).
namespace MellaRio.Core
{
    public interface IHPageBreak
    {
    }

    public interface ILineShape : INamedObject
    {
    }

    public interface IPivotTables
    {
    }
}
