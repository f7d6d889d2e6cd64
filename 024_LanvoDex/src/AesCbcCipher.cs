/*
 * Encrypts or decrypts a byte stream with AES in CBC mode and PKCS#7-style padding, holding back
 * partial blocks between calls. The constructor picks a 128-bit engine for a 16-byte key and a
 * 256-bit one for any other length, and seeds the chain with the IV. Callers feed data through
 * TransformBlocks, sized with GetOutputSize, then finish with TransformFinalBlock, sized with
 * GetFinalOutputSize. There is no reset, so chainBlock, buffer and bufferedCount carry one message
 * in one direction.
 */
using System;
internal class AesCbcCipher : Object
{
	private int blockSize = 16;
	private AesEngine engine;
	/// <summary>
	/// Holds the previous ciphertext block, or the IV before the first block, for chaining into the
	/// next block.
	/// </summary>
	private byte[] chainBlock = new byte[16];
	/// <summary>
	/// Decryption scratch block, swapped with chainBlock after each block so neither array is
	/// reallocated.
	/// </summary>
	private byte[] tempBlock = new byte[16];
	/// <summary>
	/// Counts bytes waiting in buffer, from 0 to 16; after any non-empty input it stays above zero,
	/// so a last block is always left for TransformFinalBlock.
	/// </summary>
	private int bufferedCount;
	private byte[] buffer = new byte[16];
	private bool encrypting;
	internal AesCbcCipher(byte[] key, byte[] iv, bool encrypt)
	 : base()
	{
		if(key.Length == blockSize)
		{
			engine = new AesEngine(AesEngine.KeySize.Bits128, key);
		}
		else
		{
			engine = new AesEngine(AesEngine.KeySize.Bits256, key);
		}
		System.Array.Copy((System.Array)iv, (Int32)0, (System.Array)buffer, (Int32)0, (Int32)iv.Length);
		System.Array.Copy((System.Array)iv, (Int32)0, (System.Array)chainBlock, (Int32)0, (Int32)iv.Length);
		// When encrypting, the buffer starts full with the IV, so the first call that overflows it
		// runs that block before any input; decryption starts empty.
		if(encrypt)
		{
			bufferedCount = buffer.Length;
		}
		encrypting = encrypt;
	}

	/// <summary>
	/// Tops up the buffer, runs it once input overflows it, then processes whole blocks straight
	/// from input and buffers the tail. Starting empty, 40 bytes write 32 and keep 8; 32 bytes
	/// write 16 and keep 16, since the loop needs more than one block. The written count is not
	/// returned; GetOutputSize predicts it.
	/// </summary>
	internal void TransformBlocks(byte[] input, int inputOffset, int count, byte[] output, int outputOffset)
	{
		if(count < 0)
		{
			throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b(new byte[]{(Byte)0x2c,(Byte)0x2b,(Byte)0x38,(Byte)0x30,(Byte)0x39,(Byte)0x65,(Byte)0x64,(Byte)0x65,(Byte)0x37,(Byte)0x2c,(Byte)0x3b,(Byte)0x2c,(Byte)0x3c}, 2));
		}
		int written = 0;
		int free = buffer.Length - bufferedCount;
		if(count > free)
		{
			System.Array.Copy((System.Array)input, (Int32)inputOffset, (System.Array)buffer, (Int32)bufferedCount, (Int32)free);
			written += ProcessBlock(buffer, 0, output, outputOffset);
			bufferedCount = 0;
			count -= free;
			inputOffset += free;
			while(count > buffer.Length)
			{
				written += ProcessBlock(input, inputOffset, output, outputOffset + written);
				count -= blockSize;
				inputOffset += blockSize;
			}
		}
		System.Array.Copy((System.Array)input, (Int32)inputOffset, (System.Array)buffer, (Int32)bufferedCount, (Int32)count);
		bufferedCount += count;
	}

	internal int TransformFinalBlock(byte[] output)
	{
		int written = 0;
		int outputOffset = 0;
		if(encrypting)
		{
			// Flushing a full buffer first makes the pad 1 to 16 bytes: 5 buffered bytes get 11
			// bytes of value 11, an empty buffer a whole block of 16s.
			if(bufferedCount == blockSize)
			{
				written = ProcessBlock(buffer, 0, output, outputOffset);
				bufferedCount = 0;
			}
			AddPadding(buffer, bufferedCount);
			written += ProcessBlock(buffer, 0, output, outputOffset + written);
		}
		else
		{
			if(bufferedCount == blockSize)
			{
				written = ProcessBlock(buffer, 0, output, 0);
				bufferedCount = 0;
			}
			// Padding is read from the end of the whole output array, so this is right only when
			// the decrypted block ends there; a block ending in four 4s gives 12.
			written -= GetPaddingLength(output);
		}
		return written;
	}

	/// <summary>
	/// Whole blocks in buffered plus new bytes, less one block when the total is an exact multiple,
	/// because that block is held back; from empty, 40 gives 32 and 32 gives 16.
	/// </summary>
	internal int GetOutputSize(int inputLength)
	{
		int total = inputLength + bufferedCount;
		int remainder = total % buffer.Length;
		if(remainder == 0)
		{
			return total - buffer.Length;
		}
		return total - remainder;
	}

	/// <summary>
	/// A partial buffer rounds up to one block (5 gives 16); otherwise decryption returns the
	/// buffered size and encryption adds a padding block (16 gives 32).
	/// </summary>
	internal int GetFinalOutputSize()
	{
		int total = bufferedCount;
		int remainder = total % buffer.Length;
		if(remainder != 0)
		{
			return total - remainder + buffer.Length;
		}
		if(!encrypting)
		{
			return total;
		}
		return total + buffer.Length;
	}

	private int ProcessBlock(byte[] input, int inputOffset, byte[] output, int outputOffset)
	{
		if(inputOffset + blockSize > input.Length)
		{
			throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b(new byte[]{(Byte)0x2c,(Byte)0x2b,(Byte)0x38,(Byte)0x30,(Byte)0x39,(Byte)0x65,(Byte)0x64,(Byte)0x65,(Byte)0x37,(Byte)0x2c,(Byte)0x3b,(Byte)0x2c,(Byte)0x3c}, 2));
		}
		int written;
		if(encrypting)
		{
			// Encrypts XOR(plaintext, previous ciphertext) and keeps the new ciphertext as the
			// next chain value.
			for(int i = 0; i < blockSize; i++)
			{
				chainBlock[i] ^= input[inputOffset + i];
			}
			written = engine.anrw(chainBlock, output, outputOffset);
			System.Array.Copy((System.Array)output, (Int32)outputOffset, (System.Array)chainBlock, (Int32)0, (Int32)chainBlock.Length);
		}
		else
		{
			// Copying the ciphertext aside first keeps it as the next chain value even if output
			// overlaps input; the swap then makes it chainBlock.
			System.Array.Copy((System.Array)input, (Int32)inputOffset, (System.Array)tempBlock, (Int32)0, (Int32)blockSize);
			written = engine.anrx(tempBlock, output, outputOffset);
			for(int i = 0; i < blockSize; i++)
			{
				output[outputOffset + i] ^= chainBlock[i];
			}
			byte[] swap = chainBlock;
			chainBlock = tempBlock;
			tempBlock = swap;
		}
		return written;
	}

	private static int AddPadding(byte[] block, int offset)
	{
		byte padValue = (byte)(block.Length - offset);
		while(offset < block.Length)
		{
			block[offset] = padValue;
			offset++;
		}
		return padValue;
	}

	/// <summary>
	/// Treats the last byte as the pad count n and needs the last n bytes to equal n; returns n on
	/// a match, otherwise 0.
	/// </summary>
	private static int GetPaddingLength(byte[] block)
	{
		if(block.Length == 0)
		{
			return 0;
		}
		if(block == null)
		{
			return 0;
		}
		int padValue = block[block.Length - 1] & 255;
		for(int i = 1; i <= padValue; i++)
		{
			if(block[block.Length - i] != padValue)
			{
				return 0;
			}
		}
		return padValue;
	}

}
