/// <summary>
/// Stores a bullet's autonumbering type and starting number. Until they are set, the start is 1 and
/// the type is the enum's default value; the setters accept any value without checks.
/// </summary>
internal class BulletNumbering
{
    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlBulletAutonumberingType autonumberType;

    private int startAt = 1;

    public int StartAt()
    {
        return startAt;
    }

    public void SetStartAt(int value)
    {
        startAt = value;
    }

    public LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlBulletAutonumberingType AutonumberType()
    {
        return autonumberType;
    }

    public void SetAutonumberType(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlBulletAutonumberingType value)
    {
        autonumberType = value;
    }
}
