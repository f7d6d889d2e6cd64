/*
 * Reads and writes a record's four fields to and from a binary stream in one fixed order.
 */
using System;

internal class VersionedState : RecordBase
{
	internal int Version
	{
		get { return vxe; }
		set { vxe = value; }
	}

	protected override void Load(System.IO.BinaryReader A_0) {
      vxf = BinaryHelper.hnw(A_0);
      Version = A_0.ReadInt32();
      vxg = BinaryHelper.hnw(A_0);
      vxh = BinaryHelper.hnv(A_0);
    }
    /// <summary>
    /// Must keep the same field order as Load, or saved streams read back into the wrong fields.
    /// </summary>
    protected override void Save(System.IO.BinaryWriter A_0) {
      BinaryHelper.hnu(A_0, vxf);
      A_0.Write(Version);
      BinaryHelper.hnu(A_0, vxg);
      BinaryHelper.hnu(A_0, vxh);
    }
}
