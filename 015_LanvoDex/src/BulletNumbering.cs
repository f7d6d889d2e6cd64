/*
 * Holds the start number and autonumbering type for a bullet. The start number defaults to 1, and
 * the type starts at the enum's default value.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Text;

internal class BulletNumbering
{
    public int GetStartNumber()
    {
        return this.startNumber;
    }

    public void SetStartNumber(int value)
    {
        this.startNumber = value;
    }

    public DmlBulletAutonumberingType GetAutonumberingType()
    {
        return this.autonumberingType;
    }

    public void SetAutonumberingType(DmlBulletAutonumberingType value)
    {
        this.autonumberingType = value;
    }

    private int startNumber = 1;

    private DmlBulletAutonumberingType autonumberingType;
}
