/*
 * Stores a PrimitiveStatus, an enabled flag and a level for IToggle through plain getters and
 * setters.
 */
using LanvoDex.Actions;
using LanvoDex.IO;

internal class StatusHolder : IToggle
{
    private PrimitiveStatus status;

    private bool enabled;

    private int level;

    /// <summary>
    /// Writes the same fixed string on every call; none of the stored fields affect the output.
    /// </summary>
    public void WriteTo(PdfWriter writer)
    {
        int num = 11;
        writer.__n4e07408562bedb8b60ce05c1(PdfNamedAction.b(1, num));
    }

    public PrimitiveStatus GetStatus()
    {
        return status;
    }

    public void SetStatus(PrimitiveStatus value)
    {
        status = value;
    }

    public bool IsEnabled()
    {
        return enabled;
    }

    public void SetEnabled(bool value)
    {
        enabled = value;
    }

    public int GetLevel()
    {
        return level;
    }

    public void SetLevel(int value)
    {
        level = value;
    }
}
