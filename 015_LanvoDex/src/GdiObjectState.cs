/// <summary>
/// Metafile object carrying an integer handle that can be read or replaced at any time; it reports
/// its GDI object type as Current through an explicit MfObject implementation.
/// </summary>
internal class GdiObjectState : MfObject
{
    private int objectHandle;
    LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects.MfGdiObjectType MfObject.ObjectType()
    {
        return LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects.MfGdiObjectType.Current;
    }

    public int GetObjectHandle()
    {
        return objectHandle;
    }

    public void SetObjectHandle(int handle)
    {
        {
            objectHandle = handle;
            return;
        }
    }
}
