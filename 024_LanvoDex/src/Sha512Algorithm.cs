using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using LanvoDex.Actions;

/// <summary>
/// Streaming hash built on HashAlgorithm: HashCore compresses each complete 128-byte block into
/// eight 64-bit chaining words and holds any partial block in buffer, and HashFinal pads that tail
/// and returns the chaining words big-endian as 64 bytes. The rotation amounts and 80-round
/// schedule in ProcessBlock follow SHA-512's compression function.
/// </summary>
internal class Sha512Algorithm : HashAlgorithm
{
	private const int BlockSize = 128;

	/// <summary>
	/// Chaining state that ProcessBlock updates in place; Initialize restores these same eight
	/// starting words.
	/// </summary>
	private ulong[] state = new ulong[]
	{
		7640891576956012808UL,
		13503953896175478587UL,
		4354685564936845355UL,
		11912009170470909681UL,
		5840696475078001361UL,
		11170449401992604703UL,
		2270897969802886507UL,
		6620516959819538809UL
	};

	/// <summary>
	/// One constant per round, filled by the static constructor and shared by every instance.
	/// </summary>
	private static ulong[] roundConstants;

	/// <summary>
	/// Holds input bytes that do not yet make a full block; bufferLength counts them, from 0 to
	/// 127.
	/// </summary>
	private byte[] buffer;

	private int bufferLength;

	/// <summary>
	/// Bytes already compressed, always a multiple of 128; PadAndProcess uses it to build the
	/// message length.
	/// </summary>
	private long processedLength;

	public override void Initialize()
	{
		state = new ulong[]
		{
			7640891576956012808UL,
			13503953896175478587UL,
			4354685564936845355UL,
			11912009170470909681UL,
			5840696475078001361UL,
			11170449401992604703UL,
			2270897969802886507UL,
			6620516959819538809UL
		};
		processedLength = 0L;
		bufferLength = 0;
		buffer = new byte[128];
	}

	protected override void HashCore(byte[] array, int offset, int count)
	{
		int i;
		// A partial block is topped up first; if the new bytes cannot complete it they are only
		// appended. Example: bufferLength 100 and count 20 gives 20 < 28, so bufferLength becomes
		// 120.
		if (bufferLength > 0)
		{
			if (count < 128 - bufferLength)
			{
				Array.Copy(array, offset, buffer, bufferLength, count);
				bufferLength += count;
				return;
			}
			// Copy just enough bytes to fill the block, then advance offset and count. Example:
			// bufferLength 100 and count 300 gives i = 28 and 272 bytes left, which are two whole
			// blocks plus a 16-byte remainder.
			i = 128 - bufferLength;
			Array.Copy(array, offset, buffer, bufferLength, i);
			ProcessBlock(buffer, 0);
			processedLength += 128L;
			bufferLength = 0;
			offset += i;
			count -= i;
		}
		i = 0;
		// Whole blocks are compressed straight from the caller's array without copying.
		while (i < count - count % 128)
		{
			ProcessBlock(array, offset + i);
			processedLength += 128L;
			i += 128;
		}
		int remainder = count % 128;
		if (remainder != 0)
		{
			// The buffer is empty at this point, so the leftover bytes after the whole blocks go
			// to its start.
			Array.Copy(array, count - remainder + offset, buffer, 0, remainder);
			bufferLength = remainder;
		}
	}

	protected override byte[] HashFinal()
	{
		// Only the buffered tail is passed on; processedLength accounts for every earlier byte.
		return Finish(buffer, 0, bufferLength);
	}

	public Sha512Algorithm()
	{
		base.HashSizeValue = 512;
		Initialize();
	}

	private void ProcessBlock(byte[] data, int offset)
	{
		ulong[] array = new ulong[80];
		ulong num = state[0];
		ulong num2 = state[1];
		ulong num3 = state[2];
		ulong num4 = state[3];
		ulong num5 = state[4];
		ulong num6 = state[5];
		ulong num7 = state[6];
		ulong num8 = state[7];
		// Each block is read as 16 big-endian words, which become the first 16 schedule entries.
		ulong[] array2 = ToUInt64Array(data, offset, 128);
		Array.Copy(array2, 0, array, 0, array2.Length);
		for (int i = 16; i < 80; i++)
		{
			// The remaining 64 schedule words each mix four earlier words through rotations and
			// shifts; the sums wrap modulo 2^64 in an unchecked context.
			array[i] = ((array[i - 2] >> 19 | array[i - 2] << 45) ^ (array[i - 2] >> 61 | array[i - 2] << 3) ^ array[i - 2] >> 6) + array[i - 7] + ((array[i - 15] >> 1 | array[i - 15] << 63) ^ (array[i - 15] >> 8 | array[i - 15] << 56) ^ array[i - 15] >> 7) + array[i - 16];
		}
		// Each of the 80 rounds forms num10 from num8, a rotation mix and choose of num5..num7,
		// the round constant and the schedule word, and num11 from a rotation mix and majority of
		// num..num3. The variables then shift down one place, with num5 and num taking the new
		// sums.
		for (int j = 0; j < 80; j++)
		{
			ulong num10 = num8 + ((num5 >> 14 | num5 << 50) ^ (num5 >> 18 | num5 << 46) ^ (num5 >> 41 | num5 << 23)) + (num5 & num6 ^ ~num5 & num7) + roundConstants[j] + array[j];
			ulong num11 = ((num >> 28 | num << 36) ^ (num >> 34 | num << 30) ^ (num >> 39 | num << 25)) + (num & num2 ^ num & num3 ^ num2 & num3);
			num8 = num7;
			num7 = num6;
			num6 = num5;
			num5 = num4 + num10;
			num4 = num3;
			num3 = num2;
			num2 = num;
			num = num10 + num11;
		}
		// Adding the results back into state chains this block into the next one.
		state[0] += num;
		state[1] += num2;
		state[2] += num3;
		state[3] += num4;
		state[4] += num5;
		state[5] += num6;
		state[6] += num7;
		state[7] += num8;
	}

	private byte[] Finish(byte[] data, int offset, int count)
	{
		this.PadAndProcess(data, offset, count);
		List<byte> list = new List<byte>();
		ulong[] array = state;
		for (int i = 0; i < array.Length; i++)
		{
			byte[] array2 = ToByteArray(new ulong[]
			{
				array[i]
			}, 0, 1);
			list.AddRange(array2);
		}
		return list.ToArray();
	}

	private void PadAndProcess(byte[] data, int offset, int count)
	{
		// num is the padding length, counting the 0x80 byte, that leaves the data 16 bytes short
		// of a block boundary. Because processedLength is a multiple of 128, the remainder equals
		// count. Example: count 10 gives 102 and a 128-byte array; count 112 gives 0, which
		// becomes 128; count 120 gives -8, which becomes 120. Both of the last two give 256 bytes.
		int num = (int)((ulong)(count + processedLength) % 128UL);
		num = 112 - num;
		if (num < 1)
		{
			num = 128 + num;
		}
		byte[] array = new byte[count + num + 16];
		Array.Copy(data, offset, array, 0, count);
		// The marker byte follows the data directly; the array starts zeroed, so the remaining
		// padding is zero.
		array[count] = 128;
		// The bit length is written into the last 8 bytes; the 8 bytes before them stay zero.
		ulong num2 = ((ulong)processedLength + (ulong)count) * 8UL;
		byte[] array2 = ToByteArray(new ulong[]
		{
			num2
		}, 0, 1);
		Array.Copy(array2, 0, array, array.Length - 8, 8);
		this.ProcessBlock(array, 0);
		// The array is 128 or 256 bytes long, so a second block exists only when the tail left too
		// little room.
		if (array.Length == 256)
		{
			this.ProcessBlock(array, 128);
		}
	}

	private static ulong[] ToUInt64Array(byte[] data, int offset, int count)
	{
		if (count + offset > data.Length)
		{
			throw new ArgumentException(PdfNamedAction.b("皥瑯愮汰眮牯晾捥鼮穊睯扥業楷楤汾捎慃眮牯晾捥脮楴癶呾琾牸畧獴晾捥┽", 11));
		}
		if (count % 8 != 0)
		{
			throw new ArgumentException(PdfNamedAction.b("皥瑯愮汰眮牯晾捥鼮穊睯扥業楷楤汾捎慃眮牯晾捥脮楴癶呾琾牸畧獴晾捥┽", 11));
		}
		ulong[] array = new ulong[count / 8];
		int index = offset;
		for (int i = 0; i < array.Length; i++)
		{
			// The most significant byte comes first.
			array[i] = (ulong)data[index++] << 56
				| (ulong)data[index++] << 48
				| (ulong)data[index++] << 40
				| (ulong)data[index++] << 32
				| (ulong)data[index++] << 24
				| (ulong)data[index++] << 16
				| (ulong)data[index++] << 8
				| (ulong)data[index++];
		}
		return array;
	}

	private static byte[] ToByteArray(ulong[] values, int offset, int count)
	{
		if (count + offset > values.Length)
		{
			throw new ArgumentException(PdfNamedAction.b("皥瑯愮汰眮牯晾捥鼮穊睯扥業楷楤汾捎慃眮牯晾捥脮楴癶呾琾牸畧獴晾捥┽", 6));
		}
		byte[] array = null;
		// This cap keeps count * 8 within int range: 268435455 * 8 = 2147483640.
		if (count <= 268435455)
		{
			array = new byte[count * 8];
			for (int i = offset; i < offset + count; i++)
			{
				for (int j = 0; j < 8; j++)
				{
					// When j is 0, the low byte goes to the last of the eight positions, so each
					// word comes out big-endian.
					array[(i - offset) * 8 + (7 - j)] = (byte)(values[i] >> j * 8);
				}
			}
			return array;
		}
		throw new ArgumentOutOfRangeException(PdfNamedAction.b("皥瑯愮汰眮牯晾捥鼮穊睯扥業楷楤汾捎慃眮牯晾捥脮楴癶呾琾牸畧獴晾捥┽", 6));
	}

	static Sha512Algorithm()
	{
		roundConstants = new ulong[]
		{
			4794697086780616226UL,
			8158064640168781261UL,
			13096744586834688815UL,
			16840607885511220156UL,
			4131703408338449720UL,
			6480981068601479193UL,
			10538285296894168987UL,
			12329834152419229976UL,
			15566598209576043074UL,
			1334009975649890238UL,
			2608012711638119052UL,
			6128411473006802146UL,
			8268148722764581231UL,
			9286055187155687089UL,
			11230858885718282805UL,
			13951009754708518548UL,
			16472876342353939154UL,
			17275323862435702243UL,
			1135362057144423861UL,
			2597628984639134821UL,
			3308224258029322869UL,
			5365058923640841347UL,
			6679025012923562964UL,
			8573033837759648693UL,
			10970295158949994411UL,
			12119686244451234320UL,
			12683024718118986047UL,
			13788192230050041572UL,
			14330467153632333762UL,
			15395433587784984357UL,
			489312712824947311UL,
			1452737877330783856UL,
			2861767655752347644UL,
			3322285676063803686UL,
			5560940570517711597UL,
			5996557281743188959UL,
			7280758554555802590UL,
			8532644243296465576UL,
			9350256976987008742UL,
			10552545826968843579UL,
			11727347734174303076UL,
			12113106623233404929UL,
			14000437183269869457UL,
			14369950271660146224UL,
			15101387698204529176UL,
			15463397548674623760UL,
			17586052441742319658UL,
			1182934255886127544UL,
			1847814050463011016UL,
			2177327727835720531UL,
			2830643537854262169UL,
			3796741975233480872UL,
			4115178125766777443UL,
			5681478168544905931UL,
			6601373596472566643UL,
			7507060721942968483UL,
			8399075790359081724UL,
			8693463985226723168UL,
			9568029438360202098UL,
			10144078919501101548UL,
			10430055236837252648UL,
			11840083180663258601UL,
			13761210420658862357UL,
			14299343276471374635UL,
			14566680578165727644UL,
			15097957966210449927UL,
			16922976911328602910UL,
			17689382322260857208UL,
			500013540394364858UL,
			748580250866718886UL,
			1242879168328830382UL,
			1977374033974150939UL,
			2944078676154940804UL,
			3659926193048069267UL,
			4368137639120453308UL,
			4836135668995329356UL,
			5532061633213252278UL,
			6448918945643986474UL,
			6902733635092675308UL,
			7801388544844847127UL
		};
	}
}
