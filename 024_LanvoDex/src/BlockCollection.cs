/*
 * Holds a sequence of CipherBlock objects together with the packed byte form they come from. One
 * constructor decodes count blocks from existing bytes. The other builds blocks from raw short
 * values and packs those same values back into bytes. Both keep the two views in step.
 */
using System;
using System.IO;
using LanvoDex.Actions;

[System.Reflection.DefaultMember("Item")]
internal class BlockCollection
{
	private byte[] data;

	private CipherBlock[] blocks;

	/// <summary>
	/// Checks every argument before reading anything: bitsPerValue must be 1 to 16 and
	/// valuesPerBlock 1 to 5. One BufferStream is shared by all blocks, so each CipherBlock
	/// continues from where the previous one stopped.
	/// </summary>
	public BlockCollection(byte[] data, int count, byte bitsPerValue, byte valuesPerBlock)
	{
		int num = 5;
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("坤壘塎垞垖垬垌坏坦坆壚壍坜坜塦坜垂坤壘塎墌垙匀", num));
		}
		if (data.Length == 0)
		{
			throw new ArgumentException(PdfNamedAction.b("坜塀塜埌堖壌埇壘壀墘堎垌坜填垛塜壏垌堬", num));
		}
		if (count <= 0)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("坏塔墢墔堦墢壐壤塢壐埔墨垦垦坬垦埂垦坬壐坼垢壜塐塜壩堜垦垦坬垦堢垦垬垖壖垒堖垞垖垬垢坘壚壖堘垒墢垘壜塒塌垞壜壙垘垒堚堒垒壐垦垝堒堖壖垖垒坔垌垞境垘塌堦塎塏埊垔垘", num));
		}
		if (bitsPerValue <= 0 || bitsPerValue > 16)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("垎墐墔堢壖壒壔壌堐埔壄埍壌墌型型坴型埅型坴仹壌垎垌壔坎垏坤垎壒坎坃垙垎垇垝垏坃垐型垖垁坜垚垑坘坺壌垍垒填仸垌垘垊墏垐垊垂垕", num));
		}
		if (valuesPerBlock <= 0 || valuesPerBlock > 5)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("垎墐墔堢壖壒壔壌堐埔壄埍壌墌型型坴型埅型坴仹壌垎垘垍璀墎", num));
		}
		this.data = data;
		using (BufferStream stream = new BufferStream(data))
		{
			blocks = new CipherBlock[count];
			for (int i = 0; i < count; i++)
			{
				blocks[i] = new CipherBlock(stream, bitsPerValue, valuesPerBlock);
			}
		}
	}

	/// <summary>
	/// Groups values into runs of valuesPerBlock. Leftover values that cannot fill a whole run are
	/// left out of both the blocks and the packed data. For example, 12 values with valuesPerBlock
	/// 5 give 2 blocks, and the last 2 values are skipped.
	/// </summary>
	internal BlockCollection(short[] values, byte bitsPerValue, byte valuesPerBlock)
	{
		int num = 0;
		if (values == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("坤壘塎垞垖垬垌坏坦坆壚壍坜坜塦坜垂坤壘塎墌垙匀", num));
		}
		if (values.Length == 0)
		{
			throw new ArgumentException(PdfNamedAction.b("坜塀塜埌堖壌埇壘壀墘堎垌坜填垛塜壏垌堬", num));
		}
		if (bitsPerValue <= 0 || bitsPerValue > 16)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("坎塠墧塤埮埞堎壎壥埀城壡壜垳型坅坧坣型垖塟坑塗垎壓墠壓坴坜型垢垙坽垎垙壙垅坯壑壙垙坼壎垏垥坯壚垜垁坧坣型垖塟垟垅垚垞垅坽坦垝垗坮坺坃坦垕塞塗坮垅坯壍坵坦垞垍坦坯塒壔城壚坟坯垍垏垃坲坤垅垎坴", num));
		}
		if (valuesPerBlock <= 0 || valuesPerBlock > 5)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("坎塠墧塤埮埞堎壎壥埀城壡壜垳型坅坧坣型垖塟坑塗垎壓墠壓坴坜型垢垙坽垎垙壙垅坯壑壙垙坼壎垏垥坯壚垜垁坧坣型垖塟垟垅垚垞垅坽坦垝垗坮坺坃坦垕塞塗坬", num));
		}
		int num2 = values.Length / (int)valuesPerBlock;
		blocks = new CipherBlock[num2];
		for (int i = 0; i < num2; i++)
		{
			short[] array = new short[(int)valuesPerBlock];
			// Buffer.BlockCopy counts offsets and lengths in bytes, so each short is counted as 2.
			Buffer.BlockCopy(values, i * (int)valuesPerBlock * 2, array, 0, (int)valuesPerBlock * 2);
			blocks[i] = new CipherBlock(array, bitsPerValue);
		}
		using (BufferStream stream = new BufferStream())
		{
			for (int j = 0; j < num2; j++)
			{
				for (int k = 0; k < (int)valuesPerBlock; k++)
				{
					// Values are written in the same block-by-block order used to build blocks, so
					// data lines up with them.
					stream.__n6b86b273ff34fce19d6b804e(values[j * (int)valuesPerBlock + k], bitsPerValue);
				}
			}
			data = new byte[stream.wtn().Length];
			// The write position is at the end after packing. Rewinding first lets Read copy the
			// whole stream instead of nothing.
			stream.wtn().Seek(0L, SeekOrigin.Begin);
			stream.wtn().Read(data, 0, (int)stream.wtn().Length);
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int BlockCount()
	{
		return blocks.Length;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public CipherBlock BlockAt(int index)
	{
		// This is the same as GetBlock, and an index outside 0 to BlockCount()-1 throws from the
		// array access.
		return GetBlock(index);
	}

	public CipherBlock GetBlock(int index)
	{
		return blocks[index];
	}

	public byte[] GetData()
	{
		// Returns the stored array itself, so changes made by the caller are seen here too.
		return data;
	}
}
