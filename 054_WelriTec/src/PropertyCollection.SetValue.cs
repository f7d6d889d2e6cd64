// The sprm list's typed setters and getters under the names its callers use (SetValue/GetValue, SprmCollection, and the scrambled names): one overload per value type.
global using SprmCollection = PropertyCollection;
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

	internal bool GetValue(int id, bool defaultValue) { return this.GetBoolOrDefault(id, defaultValue); }

	internal byte GetValue(int id, byte defaultValue) { return this.GetByteOrDefault(id, defaultValue); }

	internal ushort GetValue(int id, ushort defaultValue) { return this.GetUShortOrDefault(id, defaultValue); }

	internal short GetValue(int id, short defaultValue) { return this.GetShortOrDefault(id, defaultValue); }

	internal int GetValue(int id, int defaultValue) { return this.GetInt32OrDefault(id, defaultValue); }

	internal uint GetValue(int id, uint defaultValue) { return this.GetUInt(id, defaultValue); }

	internal bool vhg(int id) { return this.HasEntry(id); }

	internal bool vhg(int id, bool defaultValue) { return this.GetBoolOrDefault(id, defaultValue); }

	internal byte vhg(int id, byte defaultValue) { return this.GetByteOrDefault(id, defaultValue); }

	internal short vhg(int id, short defaultValue) { return this.GetShortOrDefault(id, defaultValue); }

	internal bool vhf(int id) { return this.HasEntry(id); }

	internal int vhf() { return this.ToList().Count; }

	internal int Count { get { return this.ToList().Count; } }

	internal byte[] vhi(int id) { return this.GetBytes(id); }

	internal void vhc(int id) { this.RemoveById(id); }

	internal void vhh() { this.ClearEntries(); }

	internal PropertyCollection vhe() { return this.Clone(); }

	internal WordSprm vhe(int index) { return this.GetAt(index); }

	internal void RawClone(byte[] data, int offset, int count) { this.WriteRange(data, offset, count); }

	internal void Read(byte[] data, int offset, int count) { this.WriteRange(data, offset, count); }

	internal System.Collections.Generic.List<WordSprm> __n5feceb66ffc86f38d952786c() { return this.ToList(); }

	internal System.Collections.Generic.List<WordSprm> Items { get { return this.ToList(); } }

	internal void Remove(int id) { this.RemoveById(id); }

	internal bool Contains(int id) { return this.ContainsKey(id); }

	internal int ToBytesLength() { return this.ComputeSize(); }

	internal int RawCopyTo(byte[] data, int offset) { return this.CopyToBuffer(data, offset); }

	internal int ToStream(System.IO.BinaryWriter writer, System.IO.Stream stream, int length) { return this.Save(writer, stream, length); }
}
