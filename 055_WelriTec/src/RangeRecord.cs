/*
 * Wraps a six-byte record whose fields all live in a single RecordHeader. It exposes them as
 * start, end and step shorts, a kind byte, and a flags value whose bits 0 to 3 can be read or set
 * one at a time through the EscherRecordBase bit helpers. GetHeader returns that same header
 * object, so every accessor acts on the state behind the record.
 */
using System;
using System.IO;

[CLSCompliant(false)]
internal class RangeRecord : EscherRecordBase
	{
		private const int FirstFlagBit = 0;

		private const int SecondFlagBit = 1;

		private const int ThirdFlagBit = 2;

		private const int FourthFlagBit = 3;

		internal const int SerializedSize = 6;

		/// <summary>
		/// The accessors map onto differently named header members: start is Combined, end is Low,
		/// step is High, flags is Mark and kind is Tag.
		/// </summary>
		private RecordHeader header = new RecordHeader();

		internal RangeRecord() {
		}

		internal RangeRecord(byte[] data) : base(data) {
		}

		internal RangeRecord(byte[] data, int offset) : base(data, offset) {
		}

		internal RangeRecord(byte[] data, int offset, int size) : base(data, offset, size) {
		}

		internal RangeRecord(Stream stream, int size) : base(stream, size) {
		}

		internal short GetStart() {
			return this.header.Combined;
		}

		internal void SetStart(short value) {
			this.header.Combined = value;
		}

		internal short GetEnd() {
			return this.header.Low;
		}

		internal void SetEnd(short value) {
			this.header.Low = value;
		}

		internal short GetStep() {
			return this.header.High;
		}

		internal void SetStep(short value) {
			this.header.High = value;
		}

		internal ushort GetFlags() {
			return this.header.Mark;
		}

		internal byte GetKind() {
			return this.header.Tag;
		}

		internal void SetKind(byte value) {
			this.header.Tag = value;
		}

		internal bool IsFirstFlagSet() {
			return EscherRecordBase.IsBitSet((int)this.GetFlags(), 0);
		}

		internal void SetFirstFlag(bool value) {
			// The bit is changed on Mark as an int and then narrowed to a byte before storing,
			// although GetFlags returns a ushort.
			this.header.Mark = (byte)EscherRecordBase.SetBit((int)this.header.Mark, 0, value);
		}

		internal bool IsSecondFlagSet() {
			return EscherRecordBase.IsBitSet((int)this.GetFlags(), 1);
		}

		internal void SetSecondFlag(bool value) {
			this.header.Mark = (byte)EscherRecordBase.SetBit((int)this.header.Mark, 1, value);
		}

		internal bool IsThirdFlagSet() {
			return EscherRecordBase.IsBitSet((int)this.GetFlags(), 2);
		}

		/// <summary>
		/// Writes bit 1, the same bit as SetSecondFlag.
		/// </summary>
		internal void SetSecondFlagAgain(bool value) {
			this.header.Mark = (byte)EscherRecordBase.SetBit((int)this.header.Mark, 1, value);
		}

		internal bool IsFourthFlagSet() {
			return EscherRecordBase.IsBitSet((int)this.GetFlags(), 3);
		}

		internal void SetFourthFlag(bool value) {
			this.header.Mark = (byte)EscherRecordBase.SetBit((int)this.header.Mark, 3, value);
		}

		/// <summary>
		/// Reads bit 2, the same bit as IsThirdFlagSet.
		/// </summary>
		internal bool IsThirdFlagSetCopy() {
			return EscherRecordBase.IsBitSet((int)this.GetFlags(), 2);
		}

		/// <summary>
		/// Also writes bit 1.
		/// </summary>
		internal void SetSecondFlagOnce(bool value) {
			this.header.Mark = (byte)EscherRecordBase.SetBit((int)this.header.Mark, 1, value);
		}

		protected override BinaryRecordBase GetHeader() {
			return this.header;
		}

		/// <summary>
		/// Fixed at six bytes, matching SerializedSize, whatever the field values.
		/// </summary>
		internal override int GetSerializedSize() {
			return 6;
		}
	}
