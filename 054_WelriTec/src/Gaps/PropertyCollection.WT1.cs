// The sprm list's typed setters under the names its callers use (SetValue, and the scrambled name of SectionFormat's rendering): one overload per value type.
using System;

internal partial class PropertyCollection
{
	internal void SetValue(int id, bool value) { this.SetBool(id, value); }

	internal void SetValue(int id, byte value) { this.SetByte(id, value); }

	internal void SetValue(int id, ushort value) { this.SetUShort(id, value); }

	internal void SetValue(int id, short value) { this.SetShort(id, value); }

	internal void SetValue(int id, int value) { this.SetInt(id, value); }

	internal void SetValue(int id, uint value) { this.SetUInt32(id, value); }

	internal void SetValue(int id, byte[] value) { this.SetByteArray(id, value); }

	internal void __n5feceb66ffc86f38d952786c(int id, bool value) { this.SetBool(id, value); }

	internal void __n5feceb66ffc86f38d952786c(int id, byte value) { this.SetByte(id, value); }

	internal void __n5feceb66ffc86f38d952786c(int id, ushort value) { this.SetUShort(id, value); }

	internal void __n5feceb66ffc86f38d952786c(int id, short value) { this.SetShort(id, value); }

	internal void __n5feceb66ffc86f38d952786c(int id, int value) { this.SetInt(id, value); }

	internal void __n5feceb66ffc86f38d952786c(int id, uint value) { this.SetUInt32(id, value); }

	internal void __n5feceb66ffc86f38d952786c(int id, byte[] value) { this.SetByteArray(id, value); }
}
