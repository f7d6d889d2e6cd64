using System.Drawing;
using System.Drawing.Imaging;

/// <summary>
/// The state fields of the GDI metafile record player that its parts assign and read: the metafile
/// type, the device context the records play into, the font the last font record selected and the
/// world-transform angle (024 GdiGraphicsRenderer, the other rendering of this class, holds the same
/// four as ohy, ohx, oia and ohz).
/// </summary>
internal partial class EmfRecordPlayer
{
    private MetafileType metafileType;
    private DeviceContext deviceContext;
    private Font selectedFont;
    private float worldAngle;
}
