/*
 * Holds a record's flag word, four insets and four colours. Each boolean or small-number accessor
 * owns a fixed bit range of the value read through Flags.ᜆ() and written back through
 * Flags.ᜀ(ushort). The insets go straight to other Flags members, while the colours live only in
 * this object's fields. Text direction has no bits of its own: it is spread over the bits used by
 * SetHidden, SetLocked and SetFilled, so changing any of those also changes GetTextDirection.
 */
using System;
using WelriTec.Documents;

[CLSCompliant(false)]
internal class TextBodyProperties : BinaryRecord
{
	internal BitFlags Flags = new BitFlags();

	/// <summary>
	/// Each colour starts at 0xFF000000 and changes only through its setter; neither ReadFrom nor
	/// WriteTo touches these fields.
	/// </summary>
	private uint fillColor = 4278190080u;

	private uint lineColor = 4278190080u;

	private uint shadowColor = 4278190080u;

	private uint textColor = 4278190080u;

	internal TextBodyProperties(byte[] data, int offset)
	{
		this.ᜀ(data, offset, this.Flags.ᜀ());
	}

	internal TextBodyProperties()
	{
	}

	internal override void ReadFrom(byte[] data, int offset)
	{
		// Throws when the array is shorter than the count from Flags.ᜀ(), before any bytes are
		// read.
		if (data.Length < this.Flags.ᜀ())
		{
			throw new ArgumentOutOfRangeException();
		}
		base.ᜀ(data, offset, this.Flags.ᜀ());
	}

	internal override int WriteTo(byte[] data, int offset)
	{
		int result = base.WriteTo(data, offset);
		return result;
	}

	/// <summary>
	/// Returns the same BitFlags instance that every accessor here works on.
	/// </summary>
	protected override FlagsBase GetFlagsStore()
	{
		return this.Flags;
	}

	internal TextDirection GetTextDirection()
	{
		return this.ComputeTextDirection();
	}

	internal void SetTextDirection(TextDirection value)
	{
		this.ApplyTextDirection(value);
	}

	internal bool HasAutoFit()
	{
		// Auto-fit is bit 0 of the flag word. The other single-bit getters mask their bit and
		// shift it down to bit 0 before comparing with 1.
		ushort num = (ushort)(this.Flags.ᜆ() & 1);
		return num == 1;
	}

	internal void SetAutoFit(bool value)
	{
		ushort num = (ushort)(value ? 1 : 0);
		// Each setter first clears its bits with the inverted mask (65534 keeps everything but bit
		// 0) and then adds the shifted value. The addition acts as a bitwise OR because those bits
		// were just zeroed.
		this.Flags.ᜀ((ushort)((int)this.Flags.ᜆ() & 65534));
		BitFlags flags = this.Flags;
		flags.ᜀ((ushort)((int)flags.ᜆ() + (int)num));
	}

	internal bool AllowOverlap()
	{
		ushort num = (ushort)(this.Flags.ᜆ() & 2);
		num = (ushort)(num >> 1);
		return num == 1;
	}

	internal void SetAllowOverlap(bool value)
	{
		ushort num = (ushort)(value ? 1 : 0);
		this.Flags.ᜀ((ushort)((int)this.Flags.ᜆ() & 65533));
		num = (ushort)((int)num << 1);
		BitFlags flags = this.Flags;
		flags.ᜀ((ushort)((int)flags.ᜆ() + (int)num));
	}

	internal bool IsHidden()
	{
		ushort num = (ushort)(this.Flags.ᜆ() & 4);
		num = (ushort)(num >> 2);
		return num == 1;
	}

	internal void SetHidden(bool value)
	{
		ushort num = (ushort)(value ? 1 : 0);
		this.Flags.ᜀ((ushort)((int)this.Flags.ᜆ() & 65531));
		num = (ushort)((int)num << 2);
		BitFlags flags = this.Flags;
		flags.ᜀ((ushort)((int)flags.ᜆ() + (int)num));
	}

	internal bool IsLocked()
	{
		ushort num = (ushort)(this.Flags.ᜆ() & 8);
		num = (ushort)(num >> 3);
		return num == 1;
	}

	internal void SetLocked(bool value)
	{
		ushort num = (ushort)(value ? 1 : 0);
		this.Flags.ᜀ((ushort)((int)this.Flags.ᜆ() & 65527));
		num = (ushort)((int)num << 3);
		BitFlags flags = this.Flags;
		flags.ᜀ((ushort)((int)flags.ᜆ() + (int)num));
	}

	internal bool IsFilled()
	{
		ushort num = (ushort)(this.Flags.ᜆ() & 16);
		num = (ushort)(num >> 4);
		return num == 1;
	}

	internal void SetFilled(bool value)
	{
		ushort num = (ushort)(value ? 1 : 0);
		this.Flags.ᜀ((ushort)((int)this.Flags.ᜆ() & 65519));
		num = (ushort)((int)num << 4);
		BitFlags flags = this.Flags;
		flags.ᜀ((ushort)((int)flags.ᜆ() + (int)num));
	}

	internal bool IsShadowed()
	{
		ushort num = (ushort)(this.Flags.ᜆ() & 32);
		num = (ushort)(num >> 5);
		return num == 1;
	}

	internal void SetShadowed(bool value)
	{
		ushort num = (ushort)(value ? 1 : 0);
		this.Flags.ᜀ((ushort)((int)this.Flags.ᜆ() & 65503));
		num = (ushort)((int)num << 5);
		BitFlags flags = this.Flags;
		flags.ᜀ((ushort)((int)flags.ᜆ() + (int)num));
	}

	internal bool IsStroked()
	{
		ushort num = (ushort)(this.Flags.ᜆ() & 64);
		num = (ushort)(num >> 6);
		return num == 1;
	}

	internal void SetStroked(bool value)
	{
		ushort num = (ushort)(value ? 1 : 0);
		this.Flags.ᜀ((ushort)((int)this.Flags.ᜆ() & 65471));
		num = (ushort)((int)num << 6);
		BitFlags flags = this.Flags;
		flags.ᜀ((ushort)((int)flags.ᜆ() + (int)num));
	}

	internal byte GetWrapMode()
	{
		// Bits 7 and 8 (mask 384) hold a value from 0 to 3. For example, a flag word of 256 gives
		// 256 & 384 = 256, which shifted right by 7 is 2.
		ushort num = (ushort)(this.Flags.ᜆ() & 384);
		num = (ushort)(num >> 7);
		return (byte)num;
	}

	internal void SetWrapMode(byte value)
	{
		// Only 0 to 3 fit here. A larger value, once shifted by 7, carries into bit 9 and above,
		// which GetAnchorMode and IsCompact read.
		ushort num = (ushort)value;
		this.Flags.ᜀ((ushort)((int)this.Flags.ᜆ() & 65151));
		num = (ushort)((int)num << 7);
		BitFlags flags = this.Flags;
		flags.ᜀ((ushort)((int)flags.ᜆ() + (int)num));
	}

	internal byte GetAnchorMode()
	{
		// Bits 9 to 11 (mask 3584) hold a value from 0 to 7, and 61951 in the setter clears just
		// those three bits.
		ushort num = (ushort)(this.Flags.ᜆ() & 3584);
		num = (ushort)(num >> 9);
		return (byte)num;
	}

	internal void SetAnchorMode(byte value)
	{
		// Values above 7 carry into bit 12, the bit IsCompact reads.
		ushort num = (ushort)value;
		this.Flags.ᜀ((ushort)((int)this.Flags.ᜆ() & 61951));
		num = (ushort)((int)num << 9);
		BitFlags flags = this.Flags;
		flags.ᜀ((ushort)((int)flags.ᜆ() + (int)num));
	}

	internal bool IsCompact()
	{
		ushort num = (ushort)(this.Flags.ᜆ() & 4096);
		num = (ushort)(num >> 12);
		return num == 1;
	}

	internal void SetCompact(bool value)
	{
		ushort num = (ushort)(value ? 1 : 0);
		this.Flags.ᜀ((ushort)((int)this.Flags.ᜆ() & 61439));
		num = (ushort)((int)num << 12);
		BitFlags flags = this.Flags;
		flags.ᜀ((ushort)((int)flags.ᜆ() + (int)num));
	}

	internal Measurement GetLeftInset()
	{
		// The insets are read and written entirely through Flags members; this class keeps no copy
		// of them.
		return this.Flags.ᜅ();
	}

	internal void SetLeftInset(Measurement value)
	{
		this.Flags.ᜀ(value);
	}

	internal Measurement GetTopInset()
	{
		return this.Flags.ᜄ();
	}

	internal void SetTopInset(Measurement value)
	{
		this.Flags.ᜁ(value);
	}

	internal Measurement GetRightInset()
	{
		return this.Flags.ᜃ();
	}

	internal void SetRightInset(Measurement value)
	{
		this.Flags.ᜂ(value);
	}

	internal Measurement GetBottomInset()
	{
		return this.Flags.ᜁ();
	}

	internal void SetBottomInset(Measurement value)
	{
		this.Flags.ᜃ(value);
	}

	internal uint GetFillColor()
	{
		return this.fillColor;
	}

	internal void SetFillColor(uint value)
	{
		this.fillColor = value;
	}

	internal uint GetLineColor()
	{
		return this.lineColor;
	}

	internal void SetLineColor(uint value)
	{
		this.lineColor = value;
	}

	internal uint GetShadowColor()
	{
		return this.shadowColor;
	}

	internal void SetShadowColor(uint value)
	{
		this.shadowColor = value;
	}

	internal uint GetTextColor()
	{
		return this.textColor;
	}

	internal void SetTextColor(uint value)
	{
		this.textColor = value;
	}

	private void ApplyTextDirection(TextDirection value)
	{
		// Each direction is written as a hidden/locked/filled triple. The default branch, taken
		// for LeftToRight and any other value, clears all three.
		switch (value)
		{
		case TextDirection.RightToLeft:
			this.SetHidden(true);
			this.SetLocked(false);
			this.SetFilled(false);
			return;
		case TextDirection.LeftToRightRotated:
			this.SetHidden(true);
			this.SetLocked(true);
			this.SetFilled(false);
			return;
		case TextDirection.RightToLeftRotated:
			this.SetHidden(true);
			this.SetLocked(false);
			this.SetFilled(true);
			return;
		case TextDirection.TopToBottomRotated:
			this.SetHidden(false);
			this.SetLocked(false);
			this.SetFilled(true);
			return;
		default:
			this.SetHidden(false);
			this.SetLocked(false);
			this.SetFilled(false);
			return;
		}
	}

	private TextDirection ComputeTextDirection()
	{
		// Decodes the triple written by ApplyTextDirection, so each of the four named cases reads
		// back as itself. Any triple it never writes, such as all three set or locked alone, falls
		// through to LeftToRight.
		bool flag = this.IsHidden();
		bool flag2 = this.IsLocked();
		bool flag3 = this.IsFilled();
		if (flag && !flag2 && flag3)
		{
			return TextDirection.RightToLeftRotated;
		}
		if (flag && !flag2 && !flag3)
		{
			return TextDirection.RightToLeft;
		}
		if (flag && flag2 && !flag3)
		{
			return TextDirection.LeftToRightRotated;
		}
		if (!flag && !flag2 && flag3)
		{
			return TextDirection.TopToBottomRotated;
		}
		return TextDirection.LeftToRight;
	}
}
