/*
 * Serializes a record as its body's data followed by a trailer; reading skips two trailing bytes
 * after the body.
 */
using System.IO;

internal partial class SerializableRecord2 : RecordBase
{
    internal RecordBody Body
    {
        get { return akyt; }
        set { akyt = value; }
    }
    protected override void Deserialize(BinaryReader A_0) { Body.__n5feceb66ffc86f38d952786c(A_0); A_0.ReadBytes(2); }
    protected override void Serialize(BinaryWriter A_0) { Body.__n06de973bb45531d52cdbd483(A_0); BinaryHelper.hva(A_0, 0); }
    /// <summary>
    /// Deserialize fills this body in place, so it must exist beforehand.
    /// </summary>
    public SerializableRecord2() { akyt = new RecordBody(); }
}
