/// <summary>
/// Collects the bytes of an encrypted font section between start and end markers and passes each
/// data byte through a Type1Cipher in Eexec mode into a growing buffer. Begin resets the cipher and
/// counters, and ParseByte handles one input byte per call. Finish copies the written bytes into
/// the array that GetOutput returns and then notifies the owner. GetSource().agnl() chooses whether
/// input is read as binary segments or as hexadecimal text.
/// </summary>
internal class EexecReader : SourcedNode {
	private Type1Cipher cipher;
	private ByteBuffer buffer;
	private byte[] output;
	private int remaining;
	private System.Collections.ArrayList header;
	private int hexCount;
	private byte[] hexDigits = new byte[2];
	public EexecReader(
	FontContext context,
	SourcedNode source) : 
			base(context, source) {
		
		int c = 10;
		
		// The marker sequences are the ASCII bytes of strings from PdfNamedAction.b.
		StartMarkers = 
		new byte[][] { 
			System.Text.Encoding.ASCII.GetBytes(
			LanvoDex.Actions.PdfNamedAction.b("", c)),
			System.Text.Encoding.ASCII.GetBytes(
			LanvoDex.Actions.PdfNamedAction.b("", c)),
			System.Text.Encoding.ASCII.GetBytes(
			LanvoDex.Actions.PdfNamedAction.b("", c)) };
		
		EndMarkers = 
		new byte[][] { 
			System.Text.Encoding.ASCII.GetBytes(
			LanvoDex.Actions.PdfNamedAction.b("", c)) };
		
		header = 
		new System.Collections.ArrayList(6);
	}
	[System.Runtime.CompilerServices.SpecialName()]
	public byte[] GetOutput() {
		return output;
	}
	public override void Begin() {
		cipher = 
		new Type1Cipher(
		Type1Cipher.Mode.Eexec);
		remaining = 0;
		buffer = null;
		base.Reset();
	}
	protected override void Finish() {
		output = new byte[buffer.Position()];
		System.Array.Copy(
		buffer.Buffer(), 
		0, 
		output, 
		0, 
		buffer.Position());
		buffer = null;
		base.NotifyOwner();
	}
	protected override void ParseByte(int position) {
		bool hasByte = false;
		byte value = Data[position];
		byte digit;
		// The buffer is sized on the first byte, from what remains of Data.
		if (buffer == null) {
			if (!GetSource().agnl()) {
				buffer = 
				new ByteBuffer(
				Data.Length - position);
			} else {
				buffer = 
				new ByteBuffer(
				Data.Length - position / 2);
			}
		}
		if (!GetSource().agnl()) {
			if (remaining > 0) {
				hasByte = true;
			} else {
				// In binary mode a header is 128, then a type byte of 1 or 2, then a four-byte
				// little-endian length. A wrong first or second byte makes the rest count as data
				// with no limit.
				if (header.Count == 0 && Data[position] != 128) {
					remaining = int.MaxValue;
					hasByte = true;
				} else if (header.Count == 1 && Data[position] != 2 && Data[position] != 1) {
					remaining = int.MaxValue;
					hasByte = true;
				}
				header.Add(
				(object)Data[position]);
				if (header.Count == 6) {
					// Example: header bytes 80 01 10 00 00 00 give remaining = 16.
					remaining = (int)((byte)header[5] << 24);
					remaining += (int)((byte)header[4] << 16);
					remaining += (int)((byte)header[3] << 8);
					remaining += (int)((byte)header[2]);
					
					header.Clear();
				}
			}
		} else if (TryParseHexDigit(Data[position], out digit)) {
			// Hex mode joins two digits into one byte, e.g. '4' then 'F' gives 4*16+15 = 79.
			// Characters that are not hex digits are skipped.
			hexDigits[hexCount++] = digit;
			if (hexCount >= 2) {
				value = 
				(byte)(16 * hexDigits[0] + hexDigits[1]);
				hasByte = true;
				hexCount = 0;
			}
		}
		if (hasByte) {
			buffer.WriteByte(
			cipher.Encrypt(
			value));
			if (!GetSource().agnl()) {
				remaining--;
			}
		}
		base.AdvancePosition(
		position);
	}
	private bool TryParseHexDigit(
	byte value, 
	out byte digit) {
		digit = value;
		if (digit >= 48 && digit <= 57) {
			digit = 
			(byte)(digit - 48);
			return true;
		}
		if (digit >= 65 && digit <= 70) {
			digit = 
			(byte)((int)digit - 55);
			return true;
		}
		if (digit >= 97 && digit <= 102) {
			digit = 
			(byte)((int)digit - 87);
			return true;
		}
		return false;
	}
}
