// Written from its callers (XlsChart: the walls and the floor every new chart gets, their Walls/Floor
// properties and SerializeWalls/SerializeFloor; the xlsx chart reader ReadWallOrFloor and the writers'
// WriteWallOrFloor): a 3-D chart's walls or floor, a frame format (line, area, shadow, 3-D format) with the
// thickness of ECMA-376 c:thickness (-1: none given, not written) and whether its c:spPr is written. Its records
// are those of a FRAME block (nothing built calls SerializeWalls/SerializeFloor yet).
namespace MellaRio.Core
{
    public interface IChartWallOrFloor : IChartFillBorder
    {
    }
}

namespace MellaRio.Core.Spreadsheet.Charts
{
    public class XlsChartWallOrFloor : XlsChartFrameFormat, IChartWallOrFloor
    {
        private bool m_isWall;
        private int m_thickness = -1;

        internal XlsChartWallOrFloor(IApplicationContext application, object parent, bool isWall)
            : base(application, parent, true)
        {
            m_isWall = isWall;
        }

        // walls (true) or floor
        internal bool IsWall
        {
            get { return m_isWall; }
        }

        public int Thickness
        {
            get { return m_thickness; }
            set { m_thickness = value; }
        }

        public bool HasShapeProperties { get; set; }

        internal void SerializeDataToList(RecordArrayList records)
        {
            SerializeRecords(records);
        }
    }
}

namespace MellaRio.Charts
{
    public class ChartWallOrFloor : MellaRio.Core.Spreadsheet.Charts.XlsChartWallOrFloor
    {
        internal ChartWallOrFloor(IApplicationContext application, object parent, bool isWall)
            : base(application, parent, isWall)
        {
        }
    }
}
