/*
 * Nested value types here hold per-channel register values and a layered reader state, and a small
 * router writes incoming bytes into them. ChannelState groups four-slot Channel values for
 * envelope, timers, sweep and pitches, and addresses those slots by register numbers 10 to 13.
 * TokenReader exposes properties over the top entry, record and slot. Each of its setters returns
 * early when the value is unchanged; otherwise it calls TrimEntries, TrimRecords or PrepareWrite
 * before it writes. WriteRegister picks a target from encodingFlags: 0–3 go to Tokens, 4–9 to a
 * priority counter on Current, and 10–13 to the envelope of a node on Current.
 */
using System;

internal partial class BytecodeCompiler : BaseCodec, IDisposable
{
	internal struct Channel<T>
	{
		internal T Primary;

		internal T Secondary;

		internal T Tertiary;

		internal T Quaternary;

		/// <summary>
		/// Gives all four slots the same value, so the order of the assignments does not matter.
		/// </summary>
		internal void SetAll(T value)
		{
			Quaternary = value;
			Secondary = value;
			Tertiary = value;
			Primary = value;
		}
	}

	internal struct ChannelState
	{
		internal bool Active;

		internal bool Restart;

		internal short Counter;

		internal short Countdown;

		internal byte Shift;

		internal int Period;

		internal BytecodeCompiler.Channel<byte> Envelope;

		internal BytecodeCompiler.Channel<int> Timers;

		internal BytecodeCompiler.Channel<byte> Sweep;

		internal BytecodeCompiler.Channel<short> Pitches;

		internal ByteStatus Mode;

		/// <summary>
		/// Restores fixed starting values: pitches and timers become -1, each envelope slot 255,
		/// sweep 0, and the flags, counters and mode are cleared.
		/// </summary>
		internal void Reset()
		{
			Period = 16777215;
			Countdown = 0;
			Shift = 0;
			Counter = 0;
			Mode = ByteStatus.None;
			Active = false;
			Restart = false;
			Pitches.SetAll(-1);
			Envelope.SetAll(255);
			Timers.SetAll(-1);
			Sweep.SetAll(0);
		}

		/// <summary>
		/// Register 10 maps to Primary, 11 to Secondary, 12 to Tertiary and 13 to Quaternary; any
		/// other register is ignored. For example, WriteSweep(12, 5) sets Sweep.Tertiary to 5.
		/// </summary>
		internal void WriteSweep(byte register, byte value)
		{
			switch (register)
			{
			case 10:
				Sweep.Primary = value;
				break;
			case 11:
				Sweep.Secondary = value;
				break;
			case 12:
				Sweep.Tertiary = value;
				break;
			case 13:
				Sweep.Quaternary = value;
				break;
			}
		}

		/// <summary>
		/// Uses the same 10–13 slot mapping as WriteSweep; WriteRegister passes its encodingFlags
		/// straight through as the register.
		/// </summary>
		internal void WriteEnvelope(byte register, byte value)
		{
			switch (register)
			{
			case 10:
				Envelope.Primary = value;
				break;
			case 11:
				Envelope.Secondary = value;
				break;
			case 12:
				Envelope.Tertiary = value;
				break;
			case 13:
				Envelope.Quaternary = value;
				break;
			}
		}

		/// <summary>
		/// Uses the same 10–13 mapping, with int values; a register outside that range leaves the
		/// timers unchanged.
		/// </summary>
		internal void WriteTimer(byte register, int value)
		{
			switch (register)
			{
			case 10:
				Timers.Primary = value;
				break;
			case 11:
				Timers.Secondary = value;
				break;
			case 12:
				Timers.Tertiary = value;
				break;
			case 13:
				Timers.Quaternary = value;
				break;
			}
		}
	}

	internal struct Counter<T>
	{
		internal T First;

		internal T Second;

		internal T Third;

		internal T Fourth;

		internal T Fifth;

		internal T Sixth;

		/// <summary>
		/// Writes one value into all six fields; each is independent, so the order has no effect.
		/// </summary>
		internal void SetAll(T value)
		{
			Sixth = value;
			Fifth = value;
			Fourth = value;
			Second = value;
			Third = value;
			First = value;
		}
	}

	internal partial struct TokenReader
	{
		internal int Depth;

		internal int Length;

		private StackEntry TopEntry;

		private StackEntry[] Entries;

		private int EntryCount;

		private Record TopRecord;

		private Record[] Records;

		private int RecordCount;

		private Slot Current;

		private Slot[] Slots;

		private int SlotCount;

		private bool dirty;

		/// <summary>
		/// Reads and writes the dirty field directly. Unlike the other setters, it calls no trim or
		/// prepare step.
		/// </summary>
		internal bool Pending
		{
			get
			{
				return dirty;
			}
			set
			{
				dirty = value;
			}
		}

		/// <summary>
		/// The setter calls TrimEntries only when the new value differs. Writing the same value
		/// leaves the entries as they are.
		/// </summary>
		internal ItemStatus Timer
		{
			get
			{
				return TopEntry.Value;
			}
			set
			{
				if (TopEntry.Value != value)
				{
					TrimEntries();
					TopEntry.Value = value;
				}
			}
		}

		/// <summary>
		/// Each flag is one bit in TopRecord.Attr. The setter flips the bit with XOR only after
		/// checking that the current state differs, so the flip always lands on the requested
		/// value. Example: Halted is false and is set to true, so the bit turns on; setting true
		/// again does nothing.
		/// </summary>
		internal bool Halted
		{
			get
			{
				return (TopRecord.Attr & Attributes2.Halted) != 0;
			}
			set
			{
				if (Halted != value)
				{
					TrimRecords();
					TopRecord.Attr ^= Attributes2.Halted;
				}
			}
		}

		internal bool Looping
		{
			get
			{
				return (TopRecord.Attr & Attributes2.Looping) != 0;
			}
			set
			{
				if (Looping != value)
				{
					TrimRecords();
					TopRecord.Attr ^= Attributes2.Looping;
				}
			}
		}

		internal bool Reversed
		{
			get
			{
				return (TopRecord.Attr & Attributes2.Reversed) != 0;
			}
			set
			{
				if (Reversed != value)
				{
					TrimRecords();
					TopRecord.Attr ^= Attributes2.Reversed;
				}
			}
		}

		internal bool Silenced
		{
			get
			{
				return (TopRecord.Attr & Attributes2.Silenced) != 0;
			}
			set
			{
				if (Silenced != value)
				{
					TrimRecords();
					TopRecord.Attr ^= Attributes2.Silenced;
				}
			}
		}

		internal bool Inverted
		{
			get
			{
				return (TopRecord.Attr & Attributes2.Inverted) != 0;
			}
			set
			{
				if (Inverted != value)
				{
					TrimRecords();
					TopRecord.Attr ^= Attributes2.Inverted;
				}
			}
		}

		internal bool Paused
		{
			get
			{
				return (TopRecord.Attr & Attributes2.Paused) != 0;
			}
			// Setting Paused to true also clears Sustained, and setting Sustained to true clears
			// Paused, so these setters never leave both bits set. The nested call ends because its
			// request to clear matches a bit that is already on, and after that flip both guards
			// see no change.
			set
			{
				if (Paused != value)
				{
					TrimRecords();
					TopRecord.Attr ^= Attributes2.Paused;
					if (value)
					{
						Sustained = false;
					}
				}
			}
		}

		internal bool Sustained
		{
			get
			{
				return (TopRecord.Attr & Attributes2.Sustained) != 0;
			}
			set
			{
				if (Sustained != value)
				{
					TrimRecords();
					TopRecord.Attr ^= Attributes2.Sustained;
					if (value)
					{
						Paused = false;
					}
				}
			}
		}

		internal bool Detached
		{
			get
			{
				return (TopRecord.Attr & Attributes2.Detached) != 0;
			}
			set
			{
				if (Detached != value)
				{
					TrimRecords();
					TopRecord.Attr ^= Attributes2.Detached;
				}
			}
		}

		internal bool Armed
		{
			get
			{
				return (TopRecord.Attr & Attributes2.Armed) != 0;
			}
			set
			{
				if (Armed != value)
				{
					TrimRecords();
					TopRecord.Attr ^= Attributes2.Armed;
				}
			}
		}

		internal bool Ready
		{
			get
			{
				return (TopRecord.Attr & Attributes2.Ready) != 0;
			}
			set
			{
				if (Ready != value)
				{
					TrimRecords();
					TopRecord.Attr ^= Attributes2.Ready;
				}
			}
		}

		internal bool Locked
		{
			get
			{
				return (TopRecord.Attr & Attributes2.Locked) != 0;
			}
			set
			{
				if (Locked != value)
				{
					TrimRecords();
					TopRecord.Attr ^= Attributes2.Locked;
				}
			}
		}

		/// <summary>
		/// Volume, Pitch, Elapsed, Phase and Offset map to TopRecord.Offset, Span, Start, Limit and
		/// Gap. Each uses the same compare, TrimRecords, then assign pattern.
		/// </summary>
		internal short Volume
		{
			get
			{
				return TopRecord.Offset;
			}
			set
			{
				if (TopRecord.Offset != value)
				{
					TrimRecords();
					TopRecord.Offset = value;
				}
			}
		}

		internal short Pitch
		{
			get
			{
				return TopRecord.Span;
			}
			set
			{
				if (TopRecord.Span != value)
				{
					TrimRecords();
					TopRecord.Span = value;
				}
			}
		}

		internal int Elapsed
		{
			get
			{
				return TopRecord.Start;
			}
			set
			{
				if (TopRecord.Start != value)
				{
					TrimRecords();
					TopRecord.Start = value;
				}
			}
		}

		internal int Phase
		{
			get
			{
				return TopRecord.Limit;
			}
			set
			{
				if (TopRecord.Limit != value)
				{
					TrimRecords();
					TopRecord.Limit = value;
				}
			}
		}

		internal short Offset
		{
			get
			{
				return TopRecord.Gap;
			}
			set
			{
				if (TopRecord.Gap != value)
				{
					TrimRecords();
					TopRecord.Gap = value;
				}
			}
		}

		/// <summary>
		/// Slot-level flags and fields on Current go through PrepareWrite rather than TrimRecords
		/// before they change.
		/// </summary>
		internal bool Dirty
		{
			get
			{
				return (Current.Flags & FrameFlags.Dirty) != 0;
			}
			set
			{
				if (Dirty != value)
				{
					PrepareWrite();
					Current.Flags ^= FrameFlags.Dirty;
				}
			}
		}

		internal bool Stale
		{
			get
			{
				return (Current.Flags & FrameFlags.Stale) != 0;
			}
			set
			{
				if (Stale != value)
				{
					PrepareWrite();
					Current.Flags ^= FrameFlags.Stale;
				}
			}
		}

		internal short Attack
		{
			get
			{
				return Current.Low;
			}
			set
			{
				if (Current.Low != value)
				{
					PrepareWrite();
					Current.Low = value;
				}
			}
		}

		internal short Release
		{
			get
			{
				return Current.High;
			}
			set
			{
				if (Current.High != value)
				{
					PrepareWrite();
					Current.High = value;
				}
			}
		}

		internal short Sustain
		{
			get
			{
				return Current.Pad;
			}
			set
			{
				if (Current.Pad != value)
				{
					PrepareWrite();
					Current.Pad = value;
				}
			}
		}

		internal short Hold
		{
			get
			{
				return Current.Extra;
			}
			set
			{
				if (Current.Extra != value)
				{
					PrepareWrite();
					Current.Extra = value;
				}
			}
		}

		internal short Step
		{
			get
			{
				return Current.Tail;
			}
			set
			{
				if (Current.Tail != value)
				{
					PrepareWrite();
					Current.Tail = value;
				}
			}
		}

		internal byte Shape
		{
			get
			{
				return Current.Mode;
			}
			set
			{
				if (Current.Mode != value)
				{
					PrepareWrite();
					Current.Mode = value;
				}
			}
		}

		internal short Delay
		{
			get
			{
				return Current.Index;
			}
			set
			{
				if (Current.Index != value)
				{
					PrepareWrite();
					Current.Index = value;
				}
			}
		}

		internal byte Index
		{
			get
			{
				return Current.First;
			}
			set
			{
				if (Current.First != value)
				{
					PrepareWrite();
					Current.First = value;
				}
			}
		}

		internal byte Gain
		{
			get
			{
				return Current.Second;
			}
			set
			{
				if (Current.Second != value)
				{
					PrepareWrite();
					Current.Second = value;
				}
			}
		}

		/// <summary>
		/// Read-only: Current.Tag has no setter here.
		/// </summary>
		internal int Divider
		{
			get
			{
				return Current.Tag;
			}
		}
	}

	/// <summary>
	/// Nothing happens when encodingFlags is outside 0–13.
	/// </summary>
	private void WriteRegister(byte value)
	{
		switch (encodingFlags)
		{
		case 0:
		case 1:
		case 2:
		case 3:
			// For 0–3, encodingFlags goes to Tokens.SetChannel as the channel argument.
			Tokens.SetChannel(encodingFlags, value);
			break;
		case 4:
		case 5:
		case 6:
		case 7:
		case 8:
		case 9:
			// Without a Current, a value for 4–9 is dropped without any error.
			if (Current != null)
			{
				Current.SetPriorityCounter(encodingFlags, value);
			}
			break;
		case 10:
		case 11:
		case 12:
		case 13:
			// Both a Current and a successful TryExpand are needed before the write. The envelope
			// is then written on Nodes[Used], and encodingFlags picks its slot.
			if (Current != null && Current.TryExpand())
			{
				Current.Nodes[Current.Used].WriteEnvelope(encodingFlags, value);
			}
			break;
		}
	}
}
