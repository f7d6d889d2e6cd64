/*
 * Reads a byte array one byte at a time with a forward-only cursor. It also collects integer and
 * double operands into a pending list, which StoreList files under an operation key.
 */
using System;
using System.Collections;

	internal class ByteStreamReader 
	{
	    private readonly byte[] buf;
		private int ptr;

		private readonly Hashtable stack = new Hashtable();

		private ArrayList arr = new ArrayList(); 

		public ByteStreamReader (byte[] buf) {
			this.buf = buf;
		}

		public Hashtable Table { get{ return stack; } }

		public bool IsAtEnd { get{ return this.ptr>=this.buf.Length; } }

		public byte ReadByte() {
			if (this.ptr >= this.buf.Length)
				throw new InvalidOperationException("INVALID_TOKEN");

			return this.buf[this.ptr++];
		}

		public void AddInteger(int integer) {
			arr.Add(integer);
		}

		public void AddDouble(double value) {
			arr.Add(value);
		}

		/// <summary>
		/// Hashtable.Add throws ArgumentException when an operation is stored twice, and the
		/// pending list is replaced only after a successful add.
		/// </summary>
		public void StoreList(int Operation) {
            stack.Add(Operation, arr);
			arr = new ArrayList();
		}

	}
