/*
 * Holds value-type state for the compiler. ChipState resets its fields to fixed starting values
 * and routes slot numbers 10 to 13 into four-element groups. History<T> stores six values of one
 * type. BytecodeWriter exposes get/set method pairs over a current slot entry, format entry and
 * style state. Each BytecodeWriter setter returns at once when the new value equals the stored
 * one; otherwise it runs a hook first (UnwindSlots, MarkDirty or CommitPending) and only then
 * stores the value, while Flag32 and Flag64 are kept from being set together.
 */
using System;
using System.Runtime.CompilerServices;

internal partial class BytecodeCompiler : CodeEmitter, IDisposable
{
	internal partial struct ChipState
	{
		/// <summary>
		/// Puts every listed field back to its starting value. The four groups get different fills:
		/// -1 for Offsets and Counts, 255 for ByteSlotsA and 0 for ByteSlotsB. A field not listed
		/// here keeps whatever it held before the call.
		/// </summary>
		internal void Reset()
		{
			// Depth starts at 16777215 rather than 0, unlike Level, Index and Mode.
			this.Depth = 16777215;
			this.Level = 0;
			this.Index = 0;
			this.Mode = 0;
			this.Kind = MaskCode.Unset;
			this.Enabled = false;
			this.Active = false;
			this.Offsets.Assign(-1);
			this.ByteSlotsA.Assign(255);
			this.Counts.Assign(-1);
			this.ByteSlotsB.Assign(0);
		}

		/// <summary>
		/// Maps slot 10, 11, 12 or 13 to the First, Second, Third or Fourth byte of ByteSlotsB, and
		/// any other slot writes nothing. For example, Write(12, 7) sets ByteSlotsB.Third to 7,
		/// while Write(9, 7) changes no field.
		/// </summary>
		internal void Write(byte slot, byte value)
		{
			if (slot != 10)
			{
				if (slot != 11)
				{
					if (slot != 12)
					{
						if (slot == 13)
						{
							this.ByteSlotsB.Fourth = value;
						}
					}
					else
					{
						this.ByteSlotsB.Third = value;
					}
				}
				else
				{
					this.ByteSlotsB.Second = value;
				}
			}
			else
			{
				this.ByteSlotsB.First = value;
			}
		}

		/// <summary>
		/// Uses the same slot mapping as the byte Write but targets ByteSlotsA, the group Reset
		/// fills with 255 instead of 0.
		/// </summary>
		internal void WriteSecondary(byte slot, byte value)
		{
			if (slot != 10)
			{
				if (slot != 11)
				{
					if (slot != 12)
					{
						if (slot == 13)
						{
							this.ByteSlotsA.Fourth = value;
						}
					}
					else
					{
						this.ByteSlotsA.Third = value;
					}
				}
				else
				{
					this.ByteSlotsA.Second = value;
				}
			}
			else
			{
				this.ByteSlotsA.First = value;
			}
		}

		/// <summary>
		/// Same 10-to-13 mapping, but into Counts, whose entries Reset sets to -1. A plain integer
		/// literal such as Write(10, 5) binds to this overload rather than the byte one, because
		/// int is an exact match, so the argument type decides whether ByteSlotsB or Counts is
		/// written.
		/// </summary>
		internal void Write(byte slot, int value)
		{
			if (slot != 10)
			{
				if (slot != 11)
				{
					if (slot != 12)
					{
						if (slot == 13)
						{
							this.Counts.Fourth = value;
						}
					}
					else
					{
						this.Counts.Third = value;
					}
				}
				else
				{
					this.Counts.Second = value;
				}
			}
			else
			{
				this.Counts.First = value;
			}
		}
	}

	internal struct History<T>
	{
		internal T Oldest;

		internal T Older;

		internal T Old;

		internal T Recent;

		internal T Previous;

		internal T Latest;

		/// <summary>
		/// Assigns the same value to all six fields, so after Push every field reads back that
		/// value and nothing pushed earlier is kept; Push(3) after Push(1) leaves all six at 3.
		/// </summary>
		internal void Push(T value)
		{
			this.Latest = value;
			this.Previous = value;
			this.Recent = value;
			this.Older = value;
			this.Old = value;
			this.Oldest = value;
		}
	}

	internal partial struct BytecodeWriter
	{
		internal int Address;

		internal int Length;

		/// <summary>
		/// primaryBlock, format and footer are the current entries that every accessor below reads
		/// and writes; the arrays and counts declared beside them are not touched by these
		/// accessors.
		/// </summary>
		private BytecodeWriter.SlotEntry primaryBlock;

		private BytecodeWriter.SlotEntry[] blocks;

		private int blockCount;

		private BytecodeWriter.FormatEntry format;

		private BytecodeWriter.FormatEntry[] formats;

		private int formatCount;

		private BytecodeWriter.StyleState footer;

		private BytecodeWriter.StyleState[] footers;

		private int footerCount;

		private bool dirty;

		/// <summary>
		/// Ready and SetReady read and write the dirty field directly, with no guard or hook,
		/// unlike the other setters.
		/// </summary>
		[SpecialName]
		internal bool Ready()
		{
			return this.dirty;
		}

		[SpecialName]
		internal void SetReady(bool value)
		{
			this.dirty = value;
		}

		[SpecialName]
		internal TokenKind Primary()
		{
			return this.primaryBlock.Glyph;
		}

		/// <summary>
		/// Only when the glyph actually changes does UnwindSlots run, and it runs while
		/// primaryBlock still holds the old glyph.
		/// </summary>
		[SpecialName]
		internal void SetPrimary(TokenKind value)
		{
			if (this.primaryBlock.Glyph == value)
			{
				return;
			}
			this.UnwindSlots();
			this.primaryBlock.Glyph = value;
		}

		[SpecialName]
		internal bool Flag1()
		{
			return (this.format.Flags & BytecodeWriter.FormatFlags.Flag1) != 0;
		}

		/// <summary>
		/// Format flag setters share one pattern: an equal value returns with no side effects,
		/// otherwise MarkDirty runs before the bit changes. The XOR toggle is correct only because
		/// the guard has already shown that the stored bit differs from value.
		/// </summary>
		[SpecialName]
		internal void SetFlag1(bool value)
		{
			if (this.Flag1() == value)
			{
				return;
			}
			this.MarkDirty();
			this.format.Flags ^= BytecodeWriter.FormatFlags.Flag1;
		}

		[SpecialName]
		internal bool Flag2()
		{
			return (this.format.Flags & BytecodeWriter.FormatFlags.Flag2) != 0;
		}

		[SpecialName]
		internal void SetFlag2(bool value)
		{
			if (this.Flag2() == value)
			{
				return;
			}
			this.MarkDirty();
			this.format.Flags ^= BytecodeWriter.FormatFlags.Flag2;
		}

		[SpecialName]
		internal bool Flag4()
		{
			return (this.format.Flags & BytecodeWriter.FormatFlags.Flag4) != 0;
		}

		[SpecialName]
		internal void SetFlag4(bool value)
		{
			if (this.Flag4() == value)
			{
				return;
			}
			this.MarkDirty();
			this.format.Flags ^= BytecodeWriter.FormatFlags.Flag4;
		}

		[SpecialName]
		internal bool Flag8()
		{
			return (this.format.Flags & BytecodeWriter.FormatFlags.Flag8) != 0;
		}

		[SpecialName]
		internal void SetFlag8(bool value)
		{
			if (this.Flag8() == value)
			{
				return;
			}
			this.MarkDirty();
			this.format.Flags ^= BytecodeWriter.FormatFlags.Flag8;
		}

		[SpecialName]
		internal bool Flag16()
		{
			return (this.format.Flags & BytecodeWriter.FormatFlags.Flag16) != 0;
		}

		[SpecialName]
		internal void SetFlag16(bool value)
		{
			if (this.Flag16() == value)
			{
				return;
			}
			this.MarkDirty();
			this.format.Flags ^= BytecodeWriter.FormatFlags.Flag16;
		}

		[SpecialName]
		internal bool Flag32()
		{
			return (this.format.Flags & BytecodeWriter.FormatFlags.Flag32) != 0;
		}

		/// <summary>
		/// Flag32 and Flag64 exclude each other: turning this one on calls SetFlag64(false). The
		/// recursion ends after one step, because SetFlag64(false) clears its bit and, with value
		/// false, does not call back; if Flag64 was already off, its guard returns at once.
		/// </summary>
		[SpecialName]
		internal void SetFlag32(bool value)
		{
			if (this.Flag32() == value)
			{
				return;
			}
			this.MarkDirty();
			this.format.Flags ^= BytecodeWriter.FormatFlags.Flag32;
			if (value)
			{
				this.SetFlag64(false);
			}
		}

		[SpecialName]
		internal bool Flag64()
		{
			return (this.format.Flags & BytecodeWriter.FormatFlags.Flag64) != 0;
		}

		/// <summary>
		/// Mirror of SetFlag32. With Flag32 on, SetFlag64(true) sets bit 64 and then
		/// SetFlag32(false) clears bit 32, so MarkDirty runs twice for one call.
		/// </summary>
		[SpecialName]
		internal void SetFlag64(bool value)
		{
			if (this.Flag64() == value)
			{
				return;
			}
			this.MarkDirty();
			this.format.Flags ^= BytecodeWriter.FormatFlags.Flag64;
			if (value)
			{
				this.SetFlag32(false);
			}
		}

		[SpecialName]
		internal bool Flag128()
		{
			return (this.format.Flags & BytecodeWriter.FormatFlags.Flag128) != 0;
		}

		[SpecialName]
		internal void SetFlag128(bool value)
		{
			if (this.Flag128() == value)
			{
				return;
			}
			this.MarkDirty();
			this.format.Flags ^= BytecodeWriter.FormatFlags.Flag128;
		}

		[SpecialName]
		internal bool Flag256()
		{
			return (this.format.Flags & BytecodeWriter.FormatFlags.Flag256) != 0;
		}

		[SpecialName]
		internal void SetFlag256(bool value)
		{
			if (this.Flag256() == value)
			{
				return;
			}
			this.MarkDirty();
			this.format.Flags ^= BytecodeWriter.FormatFlags.Flag256;
		}

		[SpecialName]
		internal bool Flag512()
		{
			return (this.format.Flags & BytecodeWriter.FormatFlags.Flag512) != 0;
		}

		[SpecialName]
		internal void SetFlag512(bool value)
		{
			if (this.Flag512() == value)
			{
				return;
			}
			this.MarkDirty();
			this.format.Flags ^= BytecodeWriter.FormatFlags.Flag512;
		}

		[SpecialName]
		internal bool Flag1024()
		{
			return (this.format.Flags & BytecodeWriter.FormatFlags.Flag1024) != 0;
		}

		[SpecialName]
		internal void SetFlag1024(bool value)
		{
			if (this.Flag1024() == value)
			{
				return;
			}
			this.MarkDirty();
			this.format.Flags ^= BytecodeWriter.FormatFlags.Flag1024;
		}

		[SpecialName]
		internal short Size()
		{
			return this.format.Size;
		}

		/// <summary>
		/// Size, Family and the accessors after them follow the same guard-then-MarkDirty order as
		/// the flags, but replace the whole field instead of toggling a bit.
		/// </summary>
		[SpecialName]
		internal void SetSize(short value)
		{
			if (this.format.Size == value)
			{
				return;
			}
			this.MarkDirty();
			this.format.Size = value;
		}

		[SpecialName]
		internal short Family()
		{
			return this.format.Family;
		}

		[SpecialName]
		internal void SetFamily(short value)
		{
			if (this.format.Family == value)
			{
				return;
			}
			this.MarkDirty();
			this.format.Family = value;
		}

		/// <summary>
		/// Total is backed by format.Color.
		/// </summary>
		[SpecialName]
		internal int Total()
		{
			return this.format.Color;
		}

		[SpecialName]
		internal void SetTotal(int value)
		{
			if (this.format.Color == value)
			{
				return;
			}
			this.MarkDirty();
			this.format.Color = value;
		}

		/// <summary>
		/// Extent reads and writes format.Limit.
		/// </summary>
		[SpecialName]
		internal int Extent()
		{
			return this.format.Limit;
		}

		[SpecialName]
		internal void SetExtent(int value)
		{
			if (this.format.Limit == value)
			{
				return;
			}
			this.MarkDirty();
			this.format.Limit = value;
		}

		/// <summary>
		/// Tag reads and writes format.Spacing.
		/// </summary>
		[SpecialName]
		internal short Tag()
		{
			return this.format.Spacing;
		}

		[SpecialName]
		internal void SetTag(short value)
		{
			if (this.format.Spacing == value)
			{
				return;
			}
			this.MarkDirty();
			this.format.Spacing = value;
		}

		[SpecialName]
		internal bool ByteFlag2()
		{
			return (this.footer.Flags & BytecodeWriter.FillFlags.Flag2) != 0;
		}

		/// <summary>
		/// Footer setters keep the same equality guard but call CommitPending instead of MarkDirty,
		/// so that step runs while the old footer values are still in place.
		/// </summary>
		[SpecialName]
		internal void SetByteFlag2(bool value)
		{
			if (this.ByteFlag2() == value)
			{
				return;
			}
			this.CommitPending();
			this.footer.Flags ^= BytecodeWriter.FillFlags.Flag2;
		}

		[SpecialName]
		internal bool ByteFlag1()
		{
			return (this.footer.Flags & BytecodeWriter.FillFlags.Flag1) != 0;
		}

		[SpecialName]
		internal void SetByteFlag1(bool value)
		{
			if (this.ByteFlag1() == value)
			{
				return;
			}
			this.CommitPending();
			this.footer.Flags ^= BytecodeWriter.FillFlags.Flag1;
		}

		/// <summary>
		/// Width, Height, Depth and Margin map, in that order, to the footer's LeftPad, RightPad,
		/// TopPad and BottomPad.
		/// </summary>
		[SpecialName]
		internal short Width()
		{
			return this.footer.LeftPad;
		}

		[SpecialName]
		internal void SetWidth(short value)
		{
			if (this.footer.LeftPad == value)
			{
				return;
			}
			this.CommitPending();
			this.footer.LeftPad = value;
		}

		[SpecialName]
		internal short Height()
		{
			return this.footer.RightPad;
		}

		[SpecialName]
		internal void SetHeight(short value)
		{
			if (this.footer.RightPad == value)
			{
				return;
			}
			this.CommitPending();
			this.footer.RightPad = value;
		}

		[SpecialName]
		internal short Depth()
		{
			return this.footer.TopPad;
		}

		[SpecialName]
		internal void SetDepth(short value)
		{
			if (this.footer.TopPad == value)
			{
				return;
			}
			this.CommitPending();
			this.footer.TopPad = value;
		}

		[SpecialName]
		internal short Margin()
		{
			return this.footer.BottomPad;
		}

		[SpecialName]
		internal void SetMargin(short value)
		{
			if (this.footer.BottomPad == value)
			{
				return;
			}
			this.CommitPending();
			this.footer.BottomPad = value;
		}

		/// <summary>
		/// Rate, Channel, Delay, Gain, Offset and Sequence map, in that order, to footer.Gap,
		/// Alignment, Offset, Weight, Style and Tint.
		/// </summary>
		[SpecialName]
		internal short Rate()
		{
			return this.footer.Gap;
		}

		[SpecialName]
		internal void SetRate(short value)
		{
			if (this.footer.Gap == value)
			{
				return;
			}
			this.CommitPending();
			this.footer.Gap = value;
		}

		[SpecialName]
		internal byte Channel()
		{
			return this.footer.Alignment;
		}

		[SpecialName]
		internal void SetChannel(byte value)
		{
			if (this.footer.Alignment == value)
			{
				return;
			}
			this.CommitPending();
			this.footer.Alignment = value;
		}

		[SpecialName]
		internal short Delay()
		{
			return this.footer.Offset;
		}

		[SpecialName]
		internal void SetDelay(short value)
		{
			if (this.footer.Offset == value)
			{
				return;
			}
			this.CommitPending();
			this.footer.Offset = value;
		}

		[SpecialName]
		internal byte Gain()
		{
			return this.footer.Weight;
		}

		[SpecialName]
		internal void SetGain(byte value)
		{
			if (this.footer.Weight == value)
			{
				return;
			}
			this.CommitPending();
			this.footer.Weight = value;
		}

		/// <summary>
		/// Offset returns footer.Style, while footer.Offset is reached through Delay and SetDelay.
		/// </summary>
		[SpecialName]
		internal byte Offset()
		{
			return this.footer.Style;
		}

		[SpecialName]
		internal void SetOffset(byte value)
		{
			if (this.footer.Style == value)
			{
				return;
			}
			this.CommitPending();
			this.footer.Style = value;
		}

		[SpecialName]
		internal int Sequence()
		{
			return this.footer.Tint;
		}

		[SpecialName]
		internal void SetSequence(int value)
		{
			if (this.footer.Tint == value)
			{
				return;
			}
			this.CommitPending();
			this.footer.Tint = value;
		}

		/// <summary>
		/// Priority and Severity use FillChannels.First and FillChannels.Third; no accessor here
		/// reads or writes Second or Fourth.
		/// </summary>
		[SpecialName]
		internal byte Priority()
		{
			return this.footer.FillChannels.First;
		}

		[SpecialName]
		internal void SetPriority(byte value)
		{
			if (this.footer.FillChannels.First == value)
			{
				return;
			}
			this.CommitPending();
			this.footer.FillChannels.First = value;
		}

		[SpecialName]
		internal byte Severity()
		{
			return this.footer.FillChannels.Third;
		}

		[SpecialName]
		internal void SetSeverity(byte value)
		{
			if (this.footer.FillChannels.Third == value)
			{
				return;
			}
			this.CommitPending();
			this.footer.FillChannels.Third = value;
		}
	}
}
