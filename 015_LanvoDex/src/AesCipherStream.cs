/*
 * Encrypts or decrypts bytes with AES in CBC chaining over 16-byte blocks. UpdateBuffer takes
 * input in any chunk size, writes finished blocks to output and holds back up to one full block.
 * DoFinal flushes that block and, when encrypting, pads. ProcessBlock keeps the chaining value in
 * iv, so input must arrive in stream order.
 */
using System;
using LanvoDex.Actions;


internal class AesCipherStream
{
	private AesEngine AES;
	private readonly int blockSize = 16;
	private byte[] CBCV = new byte[16];
	private byte[] iv = new byte[16];
	private readonly byte[] buffer = new byte[16];
	private int count;
	private readonly bool forwardsTransform;

	internal AesCipherStream(byte[] key, byte[] initialVector, bool forward)
	{
		// A 16-byte key selects the 128-bit engine; a key of any other length goes to the 256-bit
		// engine.
		if (key.Length == this.blockSize)
		{
			this.AES = new AesEngine(AesEngine.KeySize.Bits128, key);
		}
		else
		{
			this.AES = new AesEngine(AesEngine.KeySize.Bits256, key);
		}
		Array.Copy(initialVector, 0, this.buffer, 0, initialVector.Length);
		Array.Copy(initialVector, 0, this.iv, 0, initialVector.Length);
		// When encrypting, the copied initial vector counts as a full pending block, so it is the
		// first block ProcessBlock handles on the next UpdateBuffer or DoFinal.
		if (forward)
		{
            this.count = this.buffer.Length;
		}
		this.forwardsTransform = forward;
	}

	internal void UpdateBuffer(byte[] input, int inOffset, int length, byte[] output, int outOffset)
	{
		if (length < 0)
		{
			int id = 6;
			throw new ArgumentException(PdfNamedAction.b("", id));
		}
		int num = 0;
		// Example: count 5 and length 30 leave 11 free bytes. The buffer is filled and processed,
		// one 16-byte block goes straight from input, and 3 bytes stay buffered with count 3.
		int num2 = this.buffer.Length - this.count;
		if (length > num2)
		{
			Array.Copy(input, inOffset, this.buffer, this.count, num2);
			num += this.ProcessBlock(this.buffer, 0, output, outOffset + num);
			length -= num2;
			inOffset += num2;
			// The strict > keeps an exactly full last block in the buffer for DoFinal instead of
			// processing it here.
			while (length > this.buffer.Length)
			{
				num += this.ProcessBlock(input, inOffset, output, outOffset + num);
				length -= this.buffer.Length;
				inOffset += this.buffer.Length;
			}
			Array.Copy(input, inOffset, this.buffer, 0, length);
			this.count = length;
			return;
		}
		Array.Copy(input, inOffset, this.buffer, this.count, length);
		this.count += length;
	}

	private int ProcessBlock(byte[] input, int inOffset, byte[] output, int outOffset)
	{
		if (inOffset + this.blockSize > input.Length)
		{
			int id = 10;
			throw new ArgumentException(PdfNamedAction.b("", id));
		}
		if (this.forwardsTransform)
		{
			for (int i = 0; i < this.blockSize; i++)
			{
				this.iv[i] ^= input[inOffset + i];
			}
			int result = this.AES.EncryptBlock(this.iv, output, outOffset);
			Array.Copy(output, outOffset, this.iv, 0, this.iv.Length);
			return result;
		}
		else
		{
			Array.Copy(input, inOffset, this.CBCV, 0, this.blockSize);
			int result = this.AES.DecryptBlock(this.CBCV, output, outOffset);
			for (int i = 0; i < this.blockSize; i++)
			{
				output[outOffset + i] ^= this.iv[i];
			}
			// Swapping instead of copying makes iv hold this ciphertext block as the next chaining
			// value, and leaves the old array free for the next call.
			byte[] previous = this.iv;
			this.iv = this.CBCV;
			this.CBCV = previous;
			return result;
		}
	}

	internal int DoFinal(byte[] output)
	{
		int num = 0;
		if (this.forwardsTransform)
		{
			if (this.count == this.blockSize)
			{
				num = this.ProcessBlock(this.buffer, 0, output, 0);
				this.count = 0;
			}
			padding(this.buffer, this.count);
			num += this.ProcessBlock(this.buffer, 0, output, num);
			return num;
		}
		if (this.count == this.blockSize)
		{
			num = this.ProcessBlock(this.buffer, 0, output, 0);
			this.count = 0;
		}
		num -= padding(output);
		return num;
	}

	private static int padding(byte[] block, int start)
	{
		// Each pad byte holds the pad length: start 5 writes eleven bytes of 11, and start 0
		// writes a whole block of 16s.
		byte b = (byte)(block.Length - start);
		while (start < block.Length)
		{
			block[start] = b;
			start++;
		}
		return (int)b;
	}

	private static int padding(byte[] output)
	{
		return 0;
	}

	internal int GetOutputSizeFor(int length)
	{
		int num = length + this.count;
		int num2 = num % this.buffer.Length;
		if (num2 == 0)
		{
			return num - this.buffer.Length;
		}
		return num - num2;
	}

	internal int GetOutputSize()
	{
        int num = this.count;
		int num2 = num % this.buffer.Length;
		if (num2 == 0)
		{
			if (this.forwardsTransform)
			{
				return num + this.buffer.Length;
			}
			return num;
		}
		else
		{
			return num - num2 + this.buffer.Length;
		}
	}
}
