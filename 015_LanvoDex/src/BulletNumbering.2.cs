/*
 * Holds a bullet's autonumbering type and its start number; StartAt is 1 until it is set.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Text;

internal class BulletNumbering
{
	private int startAt = 1;

	private DmlBulletAutonumberingType autonumberingType;

	public int get_StartAt()
	{
		return this.startAt;
	}

	public void set_StartAt(int value)
	{
		this.startAt = value;
	}

	public DmlBulletAutonumberingType get_AutonumberingType()
	{
		return this.autonumberingType;
	}

	public void set_AutonumberingType(DmlBulletAutonumberingType value)
	{
		this.autonumberingType = value;
	}

	public BulletNumbering()
	{
	}
}
