/*
 * Holds one colour component's samples as a packed byte array and as an array of ByteBlock
 * objects. The first constructor parses bytes: it opens one ObjectPreview over them, and each
 * ByteBlock reads from that shared reader in turn, so block i starts where block i-1 ended. The
 * second constructor takes short samples, slices them into ByteBlocks of samplesPerBlock values,
 * then writes the same samples with bitsPerSample bits each through an ObjectPreview and copies
 * the result into the byte array. Both constructors accept bitsPerSample only from 1 to 16 and
 * samplesPerBlock only from 1 to 5.
 */
using System;
using System.IO;
using LanvoDex.Actions;

/// <summary>
/// Sample data of one colour component, split into blocks.
/// </summary>
internal class ColorComponent
{
    private byte[] data;
    private ByteBlock[] blocks;

    public ColorComponent(byte[] data, int blockCount, byte bitsPerSample, byte samplesPerBlock)
    {
        int key = 18;
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", key));
        }
        if (data.Length == 0)
        {
            throw new ArgumentException(PdfNamedAction.DecryptString("", key));
        }
        if (blockCount <= 0)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("", key));
        }
        if (bitsPerSample <= 0 || bitsPerSample > 16)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("", key));
        }
        if (samplesPerBlock <= 0 || samplesPerBlock > 5)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("", key));
        }

        this.data = data;
        using (ObjectPreview reader = new ObjectPreview(data))
        {
            blocks = new ByteBlock[blockCount];
            for (int i = 0; i < blockCount; i++)
            {
                blocks[i] = new ByteBlock(reader, bitsPerSample, samplesPerBlock);
            }
        }
    }

    internal ColorComponent(short[] samples, byte bitsPerSample, byte samplesPerBlock)
    {
        int key = 11;
        if (samples == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", key));
        }
        if (samples.Length == 0)
        {
            throw new ArgumentException(PdfNamedAction.DecryptString("", key));
        }
        if (bitsPerSample <= 0 || bitsPerSample > 16)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("", key));
        }
        if (samplesPerBlock <= 0 || samplesPerBlock > 5)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("", key));
        }

        // Integer division drops trailing samples: 11 samples at 5 per block give 2 blocks, and
        // sample 11 is neither blocked nor written below.
        int count = samples.Length / samplesPerBlock;
        blocks = new ByteBlock[count];
        for (int i = 0; i < count; i++)
        {
            short[] block = new short[samplesPerBlock];
            // BlockCopy counts bytes, so indexes are doubled for 2-byte shorts: block 2 at 5 per
            // block starts at byte 20 and copies 10 bytes.
            Buffer.BlockCopy(samples, i * samplesPerBlock * 2, block, 0, samplesPerBlock * 2);
            blocks[i] = new ByteBlock(block, bitsPerSample);
        }

        using (ObjectPreview writer = new ObjectPreview())
        {
            for (int i = 0; i < count; i++)
            {
                // Only the first count * samplesPerBlock samples are packed, matching the blocks
                // built above.
                for (int j = 0; j < samplesPerBlock; j++)
                {
                    writer.WriteBits(samples[i * samplesPerBlock + j], bitsPerSample);
                }
            }
            data = new byte[writer.BaseStream().Length];
            // Writing leaves the stream at its end, so it is rewound before reading the packed
            // bytes back.
            writer.BaseStream().Seek(0L, SeekOrigin.Begin);
            writer.BaseStream().Read(data, 0, (int)writer.BaseStream().Length);
        }
    }

    public int BlockCount
    {
        get { return blocks.Length; }
    }

    public ByteBlock this[int index]
    {
        get { return GetBlock(index); }
    }

    public ByteBlock GetBlock(int index)
    {
        return blocks[index];
    }

    /// <summary>
    /// Returns the held array itself, so changes made through it also change this component's data.
    /// </summary>
    public byte[] GetData()
    {
        return data;
    }
}
