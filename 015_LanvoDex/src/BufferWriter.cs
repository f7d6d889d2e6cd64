/// <summary>
/// Abstract byte sink: a subclass provides the array through SetBuffer, and TryWriteByte stores
/// bytes one at a time, calling HasCapacity once the array fills.
/// </summary>
internal abstract class BufferWriter {
		private byte[] buffer;

		private int position;

		private int remaining;

		public abstract void Initialize();

		public abstract bool HasCapacity();

		public abstract void Finish();

		public virtual bool TryWriteByte(int value) {
			buffer[position] = (byte)value;
			position++;
			remaining--;
			if (remaining != 0) {
				return true;
			}
			// When the array is full, the write succeeds only if HasCapacity returns true.
			if (HasCapacity()) {
				return true;
			}
			return false;
		}

		protected void SetBuffer(byte[] data, int offset) {
			buffer = data;
			// For example, a 16-byte array at offset 4 leaves 12 writable bytes.
			remaining = data.Length - offset;
			position = offset;
		}

		protected int Remaining {
			get {
				return remaining;
			}
		}

		protected BufferWriter() {
		}
	}
