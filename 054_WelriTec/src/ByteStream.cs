/*
 * Abstract stream that carries a settable name and can copy what remains of itself into another
 * named stream.
 */
using System;
using System.IO;
internal abstract class ByteStream : Stream {
	private string name;
	public ByteStream(string A_0) {
		name = A_0;
	}
	public virtual void CopyTo(ByteStream A_0) {
		if (A_0 == null) {
			throw new ArgumentNullException("writeDelegate");
		}
		int num;
		byte[] array = new byte[32768];
		_ = Position;
		// Each pass copies up to 32768 bytes, stopping once Read returns zero at the end of the
		// data.
		while ((num = Read(array, 0, 32768)) > 0) {
			A_0.Write(array, 0, num);
		}
	}
	public string Name {
		get {
			return name;
		}
		protected set {
			name = value;
		}
	}
}
