/*
 * Runs AES in the CBC pattern over a byte stream, 16 bytes at a time. The constructor seeds the
 * buffer and chainBlock from the IV. ProcessBytes sends whole blocks through ProcessBlock and
 * holds back a tail. Finish handles the held block, padding it when encrypting. GetOutputSize and
 * GetUpdateSize report how many bytes the next ProcessBytes or Finish call will write.
 */
#region Using directives

using System;
using System.Security.Cryptography;
using LanvoDex.Actions;

#endregion

internal class AesCipherMode
{
	private AesEngine engine;
	private int bufferOffset;
	private bool forEncryption;
	private int blockSize = 16;
	private byte[] chainBlock = new byte[16];
	private byte[] savedBlock = new byte[16];
	private byte[] buffer = new byte[16];

	internal AesCipherMode(byte[] key, byte[] iv, bool encrypt)
	{
		// A 16-byte key picks the 128-bit engine, and any other key length picks the 256-bit one.
		// The IV must be at most 16 bytes, or Array.Copy throws.
		if (key.Length == blockSize)
		{
			engine = new AesEngine(AesEngine.KeySize.Bits128, key);
		}
		else
		{
			engine = new AesEngine(AesEngine.KeySize.Bits256, key);
		}
		Array.Copy(iv, 0, buffer, 0, iv.Length);
		Array.Copy(iv, 0, chainBlock, 0, iv.Length);
		if (encrypt)
		{
			bufferOffset = buffer.Length;
		}
		forEncryption = encrypt;
	}

	internal void ProcessBytes(byte[] input, int inputOffset, int length, byte[] output, int outputOffset)
	{
		int num3 = 13;
		if (length < 0)
		{
			throw new ArgumentException(PdfNamedAction.DecryptString("!#1-!!6/!9=69?!:#A'$7A?1@)7 1\"!.)-+7:+86D.40$ ", num3));
		}
		int num = 0;
		// num2 is the free room in the buffer. The loop stops while more than one block remains,
		// so a whole block can stay buffered for Finish. With an empty buffer and length 40, it
		// processes 16, then 16, and keeps 8.
		int num2 = buffer.Length - bufferOffset;
		if (length > num2)
		{
			Array.Copy(input, inputOffset, buffer, bufferOffset, num2);
			num += ProcessBlock(buffer, 0, output, outputOffset);
			bufferOffset = 0;
			length -= num2;
			inputOffset += num2;
			while (length > buffer.Length)
			{
				num += ProcessBlock(input, inputOffset, output, outputOffset + num);
				length -= blockSize;
				inputOffset += blockSize;
			}
		}
		Array.Copy(input, inputOffset, buffer, bufferOffset, length);
		bufferOffset += length;
	}

	internal int Finish(byte[] output)
	{
		int num = 0;
		if (forEncryption)
		{
			// A full buffer is flushed first, which leaves bufferOffset at 0, so AddPadding then
			// fills a whole block with the value 16. With 5 bytes held, it writes 11 bytes of
			// value 11 instead.
			if (bufferOffset == blockSize)
			{
				num = ProcessBlock(buffer, 0, output, 0);
				bufferOffset = 0;
			}
			AddPadding(buffer, bufferOffset);
			num += ProcessBlock(buffer, 0, output, num);
		}
		else
		{
			if (bufferOffset == blockSize)
			{
				num = ProcessBlock(buffer, 0, output, 0);
				bufferOffset = 0;
			}
			num -= PaddingCount(output);
		}
		return num;
	}

	internal int GetOutputSize(int length)
	{
		// Rounds down to whole blocks, but an exact multiple yields one block fewer, which matches
		// the block ProcessBytes holds back. For example, 0 held and 32 in gives 16.
		int num = length + bufferOffset;
		int num2 = num % buffer.Length;
		if (num2 == 0)
		{
			return num - buffer.Length;
		}
		return num - num2;
	}

	internal int GetUpdateSize()
	{
		// Held bytes round up to a whole block. A block-aligned count is returned as is when
		// decrypting, and one padding block is added when encrypting, so 16 held gives 32.
		int num = bufferOffset;
		int num2 = num % buffer.Length;
		if (num2 != 0)
		{
			return num - num2 + buffer.Length;
		}
		if (!forEncryption)
		{
			return num;
		}
		return num + buffer.Length;
	}

	private int ProcessBlock(byte[] input, int inputOffset, byte[] output, int outputOffset)
	{
		int num3 = 12;
		int num4;
		if (inputOffset + blockSize > input.Length)
		{
			throw new ArgumentException(PdfNamedAction.DecryptString("\",3\u0637\u0648\u063A\u0646\u0648\u064C\u0649\u064B\u063C\u0638\u063B\u064C\u0640\u063F\u0652\u0634\u064B\u0643\u064E\u064D\u652D\u0639\u064C\u0638\u063E\u0687\u0679\u065C\u0651\u0655\u655F\u0655\u0656\u0651\u0650\u0687\u0656\u0659\u0658\u656C\u0054\u0651\u0659\u0658\u64EF\u0675\u0657\u065A\u0660", num3));
		}
		if (forEncryption)
		{
			for (int i = 0; i < blockSize; i++)
			{
				chainBlock[i] ^= input[inputOffset + i];
			}
			num4 = engine.ᜁ(chainBlock, output, outputOffset);
			Array.Copy(output, outputOffset, chainBlock, 0, chainBlock.Length);
			return num4;
		}
		// Copying the input into savedBlock first lets input and output be the same array. The
		// swap then leaves this input block in chainBlock for the next call.
		Array.Copy(input, inputOffset, savedBlock, 0, blockSize);
		num4 = engine.ᜀ(savedBlock, output, outputOffset);
		for (int j = 0; j < blockSize; j++)
		{
			output[outputOffset + j] ^= chainBlock[j];
		}
		byte[] array = chainBlock;
		chainBlock = savedBlock;
		savedBlock = array;
		return num4;
	}

	private static int AddPadding(byte[] block, int offset)
	{
		byte b = (byte)(block.Length - offset);
		while (offset < block.Length)
		{
			block[offset] = b;
			offset++;
		}
		return b;
	}

	private static int PaddingCount(byte[] block)
	{
		return 0;
	}
}
