/*
 * Stores four time values as longs and moves each one through a 32-bit helper, in the stream order
 * changed, modified, accessed, created.
 */
using System.IO;

internal partial class TimestampRecord : SerializableBase
{
 [System.Runtime.CompilerServices.SpecialName]
 internal long CreatedTicks()
 {
  return abhx;
 }

 [System.Runtime.CompilerServices.SpecialName]
 internal void CreatedTicks(long A_0)
 {
  abhx = A_0;
 }

 [System.Runtime.CompilerServices.SpecialName]
 internal long ModifiedTicks()
 {
  return abhy;
 }

 [System.Runtime.CompilerServices.SpecialName]
 internal void ModifiedTicks(long A_0)
 {
  abhy = A_0;
 }

 [System.Runtime.CompilerServices.SpecialName]
 internal long AccessedTicks()
 {
  return abhz;
 }

 [System.Runtime.CompilerServices.SpecialName]
 internal void AccessedTicks(long A_0)
 {
  abhz = A_0;
 }

 [System.Runtime.CompilerServices.SpecialName]
 internal long ChangedTicks()
 {
  return abia;
 }

 [System.Runtime.CompilerServices.SpecialName]
 internal void ChangedTicks(long A_0)
 {
  abia = A_0;
 }

 /// <summary>
 /// The field order on the stream differs from the order in which the accessors are declared.
 /// </summary>
 protected override void SerializeBody(BinaryReader A_0)
 {
  ChangedTicks(BinaryHelper.ReadUInt32AsLong(A_0));
  ModifiedTicks(BinaryHelper.ReadUInt32AsLong(A_0));
  AccessedTicks(BinaryHelper.ReadUInt32AsLong(A_0));
  CreatedTicks(BinaryHelper.ReadUInt32AsLong(A_0));
 }

 /// <summary>
 /// Any change to the field order must be made in both SerializeBody overloads together, or every
 /// field after the change will come back under the wrong accessor.
 /// </summary>
 protected override void SerializeBody(BinaryWriter A_0)
 {
  BinaryHelper.WriteInt32FromLong(A_0, ChangedTicks());
  BinaryHelper.WriteInt32FromLong(A_0, ModifiedTicks());
  BinaryHelper.WriteInt32FromLong(A_0, AccessedTicks());
  BinaryHelper.WriteInt32FromLong(A_0, CreatedTicks());
 }
}
