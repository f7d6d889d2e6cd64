/*
 * Record type codes of the EMF+ format: 58 consecutive values from 0x4001 to 0x403A, plus two
 * aliases that name the ends of the range.
 */
namespace LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player
{
    internal enum GdiEmfPlusRecordType
    {
        /// <summary>
        /// The header has the lowest code. Each later record type is one above the previous one,
        /// with no gaps up to 0x403A.
        /// </summary>
        EmfPlusHeader = 0x00004001,
        EmfPlusEndOfFile = 0x00004002,
        EmfPlusComment = 0x00004003,
        EmfPlusGetDC = 0x00004004,
        EmfPlusMultiFormatStart = 0x00004005,
        EmfPlusMultiFormatSection = 0x00004006,
        EmfPlusMultiFormatEnd = 0x00004007,
        /// <summary>
        /// Object records carry a brush, pen, path or other object, whose kind is given by an
        /// EmfPlusObjectType code.
        /// </summary>
        EmfPlusObject = 0x00004008,
        EmfPlusClear = 0x00004009,
        EmfPlusFillRects = 0x0000400A,
        EmfPlusDrawRects = 0x0000400B,
        EmfPlusFillPolygon = 0x0000400C,
        EmfPlusDrawLines = 0x0000400D,
        EmfPlusFillEllipse = 0x0000400E,
        EmfPlusDrawEllipse = 0x0000400F,
        EmfPlusFillPie = 0x00004010,
        EmfPlusDrawPie = 0x00004011,
        EmfPlusDrawArc = 0x00004012,
        EmfPlusFillRegion = 0x00004013,
        EmfPlusFillPath = 0x00004014,
        EmfPlusDrawPath = 0x00004015,
        EmfPlusFillClosedCurve = 0x00004016,
        EmfPlusDrawClosedCurve = 0x00004017,
        EmfPlusDrawCurve = 0x00004018,
        EmfPlusDrawBeziers = 0x00004019,
        EmfPlusDrawImage = 0x0000401A,
        EmfPlusDrawImagePoints = 0x0000401B,
        EmfPlusDrawString = 0x0000401C,
        EmfPlusSetRenderingOrigin = 0x0000401D,
        EmfPlusSetAntiAliasMode = 0x0000401E,
        EmfPlusSetTextRenderingHint = 0x0000401F,
        EmfPlusSetTextContrast = 0x00004020,
        EmfPlusSetInterpolationMode = 0x00004021,
        EmfPlusSetPixelOffsetMode = 0x00004022,
        EmfPlusSetCompositingMode = 0x00004023,
        EmfPlusSetCompositingQuality = 0x00004024,
        /// <summary>
        /// Save and Restore work as a pair: a Restore goes back to the graphics state stored by a
        /// matching Save.
        /// </summary>
        EmfPlusSave = 0x00004025,
        EmfPlusRestore = 0x00004026,
        EmfPlusBeginContainer = 0x00004027,
        EmfPlusBeginContainerNoParams = 0x00004028,
        EmfPlusEndContainer = 0x00004029,
        EmfPlusSetWorldTransform = 0x0000402A,
        EmfPlusResetWorldTransform = 0x0000402B,
        EmfPlusMultiplyWorldTransform = 0x0000402C,
        EmfPlusTranslateWorldTransform = 0x0000402D,
        EmfPlusScaleWorldTransform = 0x0000402E,
        EmfPlusRotateWorldTransform = 0x0000402F,
        EmfPlusSetPageTransform = 0x00004030,
        EmfPlusResetClip = 0x00004031,
        EmfPlusSetClipRect = 0x00004032,
        EmfPlusSetClipPath = 0x00004033,
        EmfPlusSetClipRegion = 0x00004034,
        EmfPlusOffsetClip = 0x00004035,
        EmfPlusDrawDriverString = 0x00004036,
        EmfPlusStrokeFillPath = 0x00004037,
        EmfPlusSerializableObject = 0x00004038,
        EmfPlusSetTSGraphics = 0x00004039,
        EmfPlusSetTSClip = 0x0000403A,
        /// <summary>
        /// Min and Max share values with EmfPlusHeader and EmfPlusSetTSClip. Because the codes have
        /// no gaps, 0x4001 &lt;= t &lt;= 0x403A means t is a defined member; for example 0x4008 is
        /// EmfPlusObject. Since two names share each of these values, ToString on 0x4001 or 0x403A
        /// may return either name.
        /// </summary>
        EmfPlusMin = EmfPlusHeader,
        EmfPlusMax = EmfPlusSetTSClip
    }
}
