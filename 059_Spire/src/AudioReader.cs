/*
 * Finds where audio frames begin in a file, measures the stream once, and then hands out whole
 * frames. Open runs FindDataStart, which sets dataStart, then Analyze, which reads from dataStart
 * and fills the format and bitrate fields. Both of those rewind to offset 0, so Open seeks to
 * dataStart last. ReadFrame and SkipFrames then check each header against the sampleRate,
 * channels, layer and padding values that Analyze took from the first frame. Every frame size in
 * the file comes from the same bitrate, sample-rate and padding formula.
 */
using System.IO;

class AudioReader
{
    /// <summary>
    /// -1 means no run of frames has been found; otherwise it is the byte offset of the first
    /// accepted header.
    /// </summary>
    private int dataStart;
    private FileStream stream;
    private int frameCount;
    private int sampleRate;
    /// <summary>
    /// Minimum, maximum and rounded mean of the bitrates of the first 100000 frames at most, set by
    /// Analyze.
    /// </summary>
    private int minLevel;
    private int maxLevel;
    private int averageLevel;
    private int channels;
    /// <summary>
    /// Holds 4 minus the first header's channel mode, not a padding bit; every later header is
    /// compared through the same expression.
    /// </summary>
    private int padding;
    private int layer;
    /// <summary>
    /// 1 after a successful Open, 0 otherwise; ReadFrame and Close2 check it.
    /// </summary>
    private int isOpen;
    /// <summary>
    /// Starts as the first frame's bitrate and is overwritten by ReadFrame and SkipFrames with the
    /// header they read last.
    /// </summary>
    private int bitrate;

    public int SampleRate
    {
        get { return this.sampleRate; }
    }

    public int Channels2
    {
        get { return this.channels; }
    }

    public int Layer
    {
        get { return this.layer; }
    }

    public int Padding2
    {
        get { return this.padding; }
    }

    public int FrameCount2
    {
        get { return this.frameCount; }
    }

    public int Bitrate
    {
        get { return this.bitrate; }
    }

    public int MinLevel2
    {
        get { return this.minLevel; }
    }

    public int MaxLevel
    {
        get { return this.maxLevel; }
    }

    public int AverageLevel2
    {
        get { return this.averageLevel; }
    }

    public int IsOpen2
    {
        get { return this.isOpen; }
    }

    public AudioReader()
    {
        this.dataStart = -1;
        this.frameCount = 0;
        this.sampleRate = 0;
        this.minLevel = 0;
        this.maxLevel = 0;
        this.averageLevel = 0;
        this.channels = 0;
        this.padding = 0;
        this.layer = 0;
        this.isOpen = 0;
    }

    public bool Open(string path)
    {
        // An empty path fails early; for a missing file File.Open throws rather than returning
        // false.
        if (path == "")
        {
            return false;
        }
        this.stream = File.Open(path, FileMode.Open, FileAccess.Read);
        if (!this.stream.CanRead)
        {
            return false;
        }
        this.FindDataStart();
        // No run of matching headers was found within the scanned range, so the stream is closed
        // and isOpen stays 0.
        if (this.dataStart < 0)
        {
            this.stream.Close();
            return false;
        }
        this.Analyze();
        // FindDataStart and Analyze both leave the stream at offset 0, so this seek makes the
        // first ReadFrame start at the first frame.
        this.stream.Seek(this.dataStart, SeekOrigin.Begin);
        this.isOpen = 1;
        return true;
    }

    public void Close2()
    {
        // Does nothing unless Open succeeded, so calling it twice is harmless.
        if (this.isOpen != 0)
        {
            this.stream.Close();
            this.dataStart = -1;
            this.frameCount = 0;
            this.sampleRate = 0;
            this.minLevel = 0;
            this.maxLevel = 0;
            this.averageLevel = 0;
            this.channels = 0;
            this.padding = 0;
            this.layer = 0;
            this.isOpen = 0;
        }
    }

    /// <summary>
    /// Scans 10000-byte windows for a header followed by headers of the same sample rate, channel
    /// count, version and channel mode, and sets dataStart to the first such offset.
    /// </summary>
    private void FindDataStart()
    {
        this.dataStart = -1;
        int bufferSize = 10000;
        int index = 0;
        int offset = 0;
        byte[] buffer = new byte[bufferSize];
        FrameHeader header = new FrameHeader();
        int bytesRead = 0;
        int expectedMode = -1;
        int expectedKind = -1;
        int expectedRate = 0;
        int expectedChannels = 0;
        while (this.dataStart < 0)
        {
            if (offset >= this.stream.Length)
            {
                break;
            }
            this.stream.Seek(offset, SeekOrigin.Begin);
            bytesRead = this.stream.Read(buffer, 0, bufferSize);
            // Stops on a window of 5 bytes or fewer, or once the read position has passed 500000
            // bytes.
            if (bytesRead <= 5 || this.stream.Position > 500000L)
            {
                break;
            }
            expectedMode = -1;
            expectedKind = -1;
            index = 0;
            while (index < bytesRead - 4)
            {
                header.Load(buffer[index], buffer[index + 1], buffer[index + 2], buffer[index + 3]);
                if (header.IsValid() && header.GetSampleRate() > 0 && header.GetBitRate() > 0)
                {
                    expectedRate = header.GetSampleRate();
                    expectedChannels = header.GetChannelCount();
                    expectedKind = header.GetVersion();
                    expectedMode = header.GetChannelMode();
                    // Rereads the window so the candidate header sits at buffer index 0 and
                    // position counts bytes from it.
                    this.stream.Seek((index + offset), SeekOrigin.Begin);
                    bytesRead = this.stream.Read(buffer, 0, bufferSize);
                    int required = 3;
                    int matched = 1;
                    int position = 0;
                    // matched starts at 1 for the candidate; each following header that agrees
                    // adds 1, and at most three more are tried.
                    while (matched <= required)
                    {
                        // Example: GetBitRate 128 at 44100 gives 144*128*1000/44100 = 417 by
                        // integer division, plus 0 or 1 of padding; 64 at 22050 gives 417, halved
                        // to 208.
                        int frameSize = (0x90 * header.GetBitRate()) * 0x3e8 / expectedRate;
                        if (expectedRate < 32000)
                        {
                            frameSize /= 2;
                        }
                        frameSize += header.GetPadding();
                        position += frameSize;
                        // Stops when the next header would not have 4 bytes left in this window.
                        if (frameSize < 1 || position > bytesRead - 4)
                        {
                            break;
                        }
                        header.Load(buffer[position], buffer[position + 1], buffer[position + 2], buffer[position + 3]);
                        if (!(header.IsValid() & (expectedRate == header.GetSampleRate()) & (expectedChannels == header.GetChannelCount()) & (expectedKind == header.GetVersion()) & (expectedMode == header.GetChannelMode())))
                        {
                            break;
                        }
                        matched++;
                    }
                    // Accepts the candidate when it and at least two following frames agree.
                    if (matched >= required)
                    {
                        this.dataStart = index + offset;
                        break;
                    }
                    // Restores the window at offset so the remaining indexes refer to the original
                    // bytes again.
                    this.stream.Seek(offset, SeekOrigin.Begin);
                    bytesRead = this.stream.Read(buffer, 0, bufferSize);
                }
                index++;
            }
            // index ends at bytesRead-4, so the next window starts 4 bytes before this one ended
            // and no header start offset is skipped.
            offset += index;
        }
        this.stream.Seek(0L, SeekOrigin.Begin);
    }

    /// <summary>
    /// Walks frames from dataStart until the frame size falls below 1, the read hits end of file or
    /// a header disagrees with the first one, counting frames and collecting bitrates.
    /// </summary>
    private void Analyze()
    {
        byte[] buffer = new byte[4];
        int position = this.dataStart;
        // Only the first 100000 bitrates are stored; frameCount keeps counting past that.
        int[] bitrates = new int[100000];
        int index = 0;
        int bytesRead = 0;
        int frameSize = 0;
        int count = 0;
        double average = 0.0;
        FrameHeader header = new FrameHeader();
        this.stream.Seek(position, SeekOrigin.Begin);
        this.stream.Read(buffer, 0, 4);
        header.Load(buffer[0], buffer[1], buffer[2], buffer[3]);
        this.sampleRate = header.GetSampleRate();
        this.channels = header.GetChannelCount();
        this.padding = 4 - header.GetChannelMode();
        this.layer = header.GetLayer();
        this.bitrate = header.GetBitRate();
        this.frameCount = 0;
        while (true)
        {
            if (this.frameCount < 100000)
            {
                bitrates[this.frameCount] = header.GetBitRate();
            }
            this.frameCount++;
            frameSize = (0x90 * header.GetBitRate()) * 0x3e8 / this.sampleRate;
            if (this.sampleRate < 32000)
            {
                frameSize /= 2;
            }
            frameSize += header.GetPadding();
            if (frameSize < 1)
            {
                break;
            }
            position += frameSize;
            this.stream.Seek(position, SeekOrigin.Begin);
            bytesRead = this.stream.Read(buffer, 0, 4);
            if (bytesRead <= 0)
            {
                break;
            }
            header.Load(buffer[0], buffer[1], buffer[2], buffer[3]);
            if (!(header.IsValid() & (this.sampleRate == header.GetSampleRate()) & (this.channels == header.GetChannelCount()) & (this.layer == header.GetLayer()) & (this.padding == (4 - header.GetChannelMode()))))
            {
                break;
            }
        }
        this.minLevel = bitrates[0];
        this.maxLevel = bitrates[0];
        count = this.frameCount;
        if (count > 100000)
        {
            count = 100000;
        }
        // The mean is a sum of each bitrate divided by count, rounded half up: bitrates 128, 160
        // and 192 give 42.67+53.33+64 = 160.
        average = ((double) bitrates[0]) / ((double) count);
        index = 1;
        while (index < count)
        {
            if (bitrates[index] < this.minLevel)
            {
                this.minLevel = bitrates[index];
            }
            if (bitrates[index] > this.maxLevel)
            {
                this.maxLevel = bitrates[index];
            }
            average += ((double) bitrates[index]) / ((double) count);
            index++;
        }
        this.averageLevel = (int) (average + 0.5);
        this.stream.Seek(0L, SeekOrigin.Begin);
    }

    /// <summary>
    /// Returns null when the reader is not open, the header does not match the opened stream, the
    /// frame size is not positive, or fewer bytes remain than the header or frame needs. When it
    /// returns, the stream sits at the start of the next frame.
    /// </summary>
    public byte[] ReadFrame()
    {
        if (this.isOpen < 1)
        {
            return null;
        }
        int frameSize = 0;
        FrameHeader header = new FrameHeader();
        byte[] buffer = new byte[4];
        int bytesRead = this.stream.Read(buffer, 0, 4);
        if (bytesRead < 4)
        {
            return null;
        }
        header.Load(buffer[0], buffer[1], buffer[2], buffer[3]);
        if (!(header.IsValid() & (this.sampleRate == header.GetSampleRate()) & (this.channels == header.GetChannelCount()) & (this.layer == header.GetLayer()) & (this.padding == (4 - header.GetChannelMode()))))
        {
            return null;
        }
        // bitrate is updated before the size check, so it reflects this header even when null is
        // returned afterwards.
        this.bitrate = header.GetBitRate();
        frameSize = (0x90 * this.bitrate) * 0x3e8 / this.sampleRate;
        if (this.sampleRate < 32000)
        {
            frameSize /= 2;
        }
        frameSize += header.GetPadding();
        if (frameSize < 1)
        {
            return null;
        }
        // Steps back over the header so the returned array starts with it and holds the whole
        // frame.
        this.stream.Seek(-4L, SeekOrigin.Current);
        byte[] frame = new byte[frameSize];
        bytesRead = this.stream.Read(frame, 0, frameSize);
        if (bytesRead < frameSize)
        {
            return null;
        }
        return frame;
    }

    /// <summary>
    /// Always restarts from dataStart rather than from the current position; it advances count-1
    /// frames and ends at the start of the last header read, so a count of 1 or less leaves the
    /// stream at dataStart and a count of 3 leaves it at the third frame.
    /// </summary>
    public void SkipFrames(int count)
    {
        byte[] buffer = new byte[4];
        int position = this.dataStart;
        int skipped = 0;
        int bytesRead = 0;
        int frameSize = 0;
        FrameHeader header = new FrameHeader();
        this.stream.Seek(position, SeekOrigin.Begin);
        this.stream.Read(buffer, 0, 4);
        header.Load(buffer[0], buffer[1], buffer[2], buffer[3]);
        this.bitrate = header.GetBitRate();
        skipped = 1;
        while (skipped < count)
        {
            frameSize = (0x90 * header.GetBitRate()) * 0x3e8 / this.sampleRate;
            if (this.sampleRate < 32000)
            {
                frameSize /= 2;
            }
            frameSize += header.GetPadding();
            position += frameSize;
            this.stream.Seek(position, SeekOrigin.Begin);
            bytesRead = this.stream.Read(buffer, 0, 4);
            if (bytesRead <= 0)
            {
                break;
            }
            header.Load(buffer[0], buffer[1], buffer[2], buffer[3]);
            // On a mismatch the loop stops, and the final seek leaves the stream at the start of
            // the header that did not match.
            if (!(header.IsValid() & (this.sampleRate == header.GetSampleRate()) & (this.channels == header.GetChannelCount()) & (this.layer == header.GetLayer()) & (this.padding == (4 - header.GetChannelMode()))))
            {
                break;
            }
            this.bitrate = header.GetBitRate();
            skipped++;
        }
        this.stream.Seek(-4L, SeekOrigin.Current);
    }
}
