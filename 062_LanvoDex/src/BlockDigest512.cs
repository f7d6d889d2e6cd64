/*
 * Computes a 64-byte digest through the HashAlgorithm pipeline, using 128-byte blocks, an 80-word
 * message schedule and 80 rounds over eight 64-bit state words. HashCore passes input through a
 * carry-over buffer, so ProcessBlock only ever sees full blocks, while processedBytes counts what
 * has been compressed. HashFinal pads the leftover bytes with a marker byte and the message bit
 * length, compresses the last one or two blocks, and emits the state big-endian. Initialize must
 * run before hashing so the buffer exists, which the constructor does.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

internal class BlockDigest512 : HashAlgorithm
{
	private const int BlockSize = 128;

	/// <summary>
	/// Holds the bytes of an incomplete block between HashCore calls; only the first bufferLength
	/// bytes are meaningful.
	/// </summary>
	private byte[] buffer;

	private int bufferLength;

	/// <summary>
	/// Counts bytes already compressed, so it only grows in steps of 128; the final length field is
	/// computed from it plus the leftover count.
	/// </summary>
	private long processedBytes;

	private ulong[] state = new ulong[8]
	{
		7640891576956012808uL,
		13503953896175478587uL,
		4354685564936845355uL,
		11912009170470909681uL,
		5840696475078001361uL,
		11170449401992604703uL,
		2270897969802886507uL,
		6620516959819538809uL
	};

	private static ulong[] roundConstants;

	public override void Initialize()
	{
		state = new ulong[8]
		{
			7640891576956012808uL,
			13503953896175478587uL,
			4354685564936845355uL,
			11912009170470909681uL,
			5840696475078001361uL,
			11170449401992604703uL,
			2270897969802886507uL,
			6620516959819538809uL
		};
		processedBytes = 0L;
		bufferLength = 0;
		buffer = new byte[128];
	}

	protected override void HashCore(byte[] array, int ibStart, int cbSize)
	{
		// A partial block waiting in the buffer is topped up first: with 100 bytes buffered, 20
		// new bytes just extend it to 120, while 28 or more complete and compress it.
		if (bufferLength > 0)
		{
			if (cbSize < BlockSize - bufferLength)
			{
				Array.Copy(array, ibStart, buffer, bufferLength, cbSize);
				bufferLength += cbSize;
				return;
			}
			int fill = BlockSize - bufferLength;
			Array.Copy(array, ibStart, buffer, bufferLength, fill);
			ProcessBlock(buffer, 0);
			processedBytes += 128L;
			bufferLength = 0;
			ibStart += fill;
			cbSize -= fill;
		}
		// Compresses every whole block left in the input straight from the caller's array; for
		// cbSize 300 this runs at offsets 0 and 128, and the last 44 bytes then go to the buffer
		// start.
		for (int offset = 0; offset < cbSize - cbSize % BlockSize; offset += BlockSize)
		{
			ProcessBlock(array, ibStart + offset);
			processedBytes += 128L;
		}
		int remainder = cbSize % BlockSize;
		if (remainder != 0)
		{
			Array.Copy(array, cbSize - remainder + ibStart, buffer, 0, remainder);
			bufferLength = remainder;
		}
	}

	protected override byte[] HashFinal()
	{
		return FinishHash(buffer, 0, bufferLength);
	}

	public BlockDigest512()
	{
		HashSizeValue = 512;
		Initialize();
	}

	/// <summary>
	/// Reads 128 bytes at offset as sixteen big-endian words, expands them to 80, runs 80 rounds on
	/// working copies of the state and adds the results back into state.
	/// </summary>
	private void ProcessBlock(byte[] data, int offset)
	{
		ulong[] words = new ulong[80];
		ulong a = state[0];
		ulong b = state[1];
		ulong c = state[2];
		ulong d = state[3];
		ulong e = state[4];
		ulong f = state[5];
		ulong g = state[6];
		ulong h = state[7];
		ulong[] block = BytesToULongs(data, offset, 128);
		Array.Copy(block, 0, words, 0, block.Length);
		for (int i = 16; i < 80; i++)
		{
			words[i] = ((words[i - 2] >> 19 | words[i - 2] << 45) ^ (words[i - 2] >> 61 | words[i - 2] << 3) ^ words[i - 2] >> 6) + words[i - 7] + ((words[i - 15] >> 1 | words[i - 15] << 63) ^ (words[i - 15] >> 8 | words[i - 15] << 56) ^ words[i - 15] >> 7) + words[i - 16];
		}
		for (int j = 0; j < 80; j++)
		{
			ulong temp1 = h + ((e >> 14 | e << 50) ^ (e >> 18 | e << 46) ^ (e >> 41 | e << 23)) + (e & f ^ ~e & g) + roundConstants[j] + words[j];
			ulong temp2 = ((a >> 28 | a << 36) ^ (a >> 34 | a << 30) ^ (a >> 39 | a << 25)) + (a & b ^ a & c ^ b & c);
			h = g;
			g = f;
			f = e;
			e = d + temp1;
			d = c;
			c = b;
			b = a;
			a = temp1 + temp2;
		}
		// Adding the round outputs to the previous state, rather than replacing it, chains each
		// block onto all earlier ones; in the default unchecked context these ulong additions wrap
		// on overflow.
		state[0] += a;
		state[1] += b;
		state[2] += c;
		state[3] += d;
		state[4] += e;
		state[5] += f;
		state[6] += g;
		state[7] += h;
	}

	/// <summary>
	/// Pads and compresses the leftover bytes, then writes each of the eight state words as 8
	/// big-endian bytes, giving 64 bytes.
	/// </summary>
	private byte[] FinishHash(byte[] data, int offset, int count)
	{
		PadAndProcess(data, offset, count);
		List<byte> result = new List<byte>();
		ulong[] words = state;
		for (int i = 0; i < words.Length; i++)
		{
			ulong word = words[i];
			byte[] bytes = ULongsToBytes(new ulong[1]
			{
				word
			}, 0, 1);
			result.AddRange(bytes);
		}
		return result.ToArray();
	}

	private void PadAndProcess(byte[] data, int offset, int count)
	{
		// Chooses padding so the leftover bytes plus 16 length bytes fill whole blocks: 0 leftover
		// bytes gives 112 and one 128-byte block, 111 gives 1, and 112 gives 0, which is raised to
		// 128 so the block grows to 256 bytes.
		int padding = (int)((ulong)(count + processedBytes) % 128uL);
		padding = 112 - padding;
		if (padding < 1)
		{
			padding += 128;
		}
		byte[] block = new byte[count + padding + 16];
		Array.Copy(data, offset, block, 0, count);
		block[count] = 128;
		// The bit length goes into the last 8 bytes of the 16-byte length field, leaving the first
		// 8 zero.
		ulong bitLength = ((ulong)processedBytes + (ulong)count) * 8uL;
		byte[] lengthBytes = ULongsToBytes(new ulong[1]
		{
			bitLength
		}, 0, 1);
		Array.Copy(lengthBytes, 0, block, block.Length - 8, 8);
		ProcessBlock(block, 0);
		if (block.Length == 256)
		{
			ProcessBlock(block, 128);
		}
	}

	private static ulong[] BytesToULongs(byte[] bytes, int offset, int count)
	{
		if (count + offset > bytes.Length)
		{
			throw new ArgumentException("A_1 + A_2 must be <= bytes.Length");
		}
		if (count % 8 != 0)
		{
			throw new ArgumentException("The bytes must be multiple of 8.");
		}
		ulong[] array = new ulong[count / 8];
		int i = 0;
		int position = offset;
		while (i < array.Length)
		{
			array[i] = ((ulong)(bytes[position++] & 255) << 56 | (ulong)(bytes[position++] & 255) << 48 | (ulong)(bytes[position++] & 255) << 40 | (ulong)(bytes[position++] & 255) << 32 | (ulong)(bytes[position++] & 255) << 24 | (ulong)(bytes[position++] & 255) << 16 | (ulong)(bytes[position++] & 255) << 8 | (ulong)(bytes[position++] & 255));
			i++;
		}
		return array;
	}

	private static byte[] ULongsToBytes(ulong[] values, int offset, int count)
	{
		if (count + offset > values.Length)
		{
			throw new ArgumentException("A_1 + A_2 must be <= ulongs.Length");
		}
		// Caps count so that count * 8 stays within int: 268435455 * 8 is 2147483640, just under
		// int.MaxValue.
		if (count > 268435455)
		{
			throw new ArgumentOutOfRangeException("The number of ulongs are too long.");
		}
		byte[] array = new byte[count * 8];
		int i = offset;
		while (i < offset + count)
		{
			for (int j = 0; j < 8; j++)
			{
				// Writes the most significant byte first: j = 0 stores the low byte at position 7
				// of each 8-byte group.
				array[(i - offset) * 8 + (7 - j)] = (byte)(values[i] >> j * 8);
			}
			i++;
		}
		return array;
	}

	static BlockDigest512()
	{
		roundConstants = new ulong[80]
		{
			4794697086780616226uL,
			8158064640168781261uL,
			13096744586834688815uL,
			16840607885511220156uL,
			4131703408338449720uL,
			6480981068601479193uL,
			10538285296894168987uL,
			12329834152419229976uL,
			15566598209576043074uL,
			1334009975649890238uL,
			2608012711638119052uL,
			6128411473006802146uL,
			8268148722764581231uL,
			9286055187155687089uL,
			11230858885718282805uL,
			13951009754708518548uL,
			16472876342353939154uL,
			17275323862435702243uL,
			1135362057144423861uL,
			2597628984639134821uL,
			3308224258029322869uL,
			5365058923640841347uL,
			6679025012923562964uL,
			8573033837759648693uL,
			10970295158949994411uL,
			12119686244451234320uL,
			12683024718118986047uL,
			13788192230050041572uL,
			14330467153632333762uL,
			15395433587784984357uL,
			489312712824947311uL,
			1452737877330783856uL,
			2861767655752347644uL,
			3322285676063803686uL,
			5560940570517711597uL,
			5996557281743188959uL,
			7280758554555802590uL,
			8532644243296465576uL,
			9350256976987008742uL,
			10552545826968843579uL,
			11727347734174303076uL,
			12113106623233404929uL,
			14000437183269869457uL,
			14369950271660146224uL,
			15101387698204529176uL,
			15463397548674623760uL,
			17586052441742319658uL,
			1182934255886127544uL,
			1847814050463011016uL,
			2177327727835720531uL,
			2830643537854262169uL,
			3796741975233480872uL,
			4115178125766777443uL,
			5681478168544905931uL,
			6601373596472566643uL,
			7507060721942968483uL,
			8399075790359081724uL,
			8693463985226723168uL,
			9568029438360202098uL,
			10144078919501101548uL,
			10430055236837252648uL,
			11840083180663258601uL,
			13761210420658862357uL,
			14299343276471374635uL,
			14566680578165727644uL,
			15097957966210449927uL,
			16922976911328602910uL,
			17689382322260857208uL,
			500013540394364858uL,
			748580250866718886uL,
			1242879168328830382uL,
			1977374033974150939uL,
			2944078676154940804uL,
			3659926193048069267uL,
			4368137639120453308uL,
			4836135668995329356uL,
			5532061633213252278uL,
			6448918945643986474uL,
			6902733635092675308uL,
			7801388544844847127uL
		};
	}
}
