using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Spire;
using Xunit;

public class FlashMovieTests
{
    // Reads the tags after the header: (code, body) pairs.
    private static List<KeyValuePair<int, byte[]>> Tags(byte[] swf, int offset)
    {
        var tags = new List<KeyValuePair<int, byte[]>>();
        while (offset < swf.Length)
        {
            int header = BitConverter.ToUInt16(swf, offset);
            int length = header & 0x3f;
            offset += 2;
            if (length == 0x3f)
            {
                length = BitConverter.ToInt32(swf, offset);
                offset += 4;
            }
            var body = new byte[length];
            Array.Copy(swf, offset, body, 0, length);
            tags.Add(new KeyValuePair<int, byte[]>(header >> 6, body));
            offset += length;
        }
        Assert.Equal(swf.Length, offset);
        return tags;
    }

    // Reads the RECT at the offset: bit width, then Xmin, Xmax, Ymin, Ymax.
    private static int[] Rect(byte[] data, int offset)
    {
        int bit = offset * 8;
        Func<int, int> read = count =>
        {
            int value = 0;
            for (int i = 0; i < count; i++, bit++)
                value = value << 1 | (data[bit / 8] >> (7 - bit % 8) & 1);
            return value;
        };
        int bits = read(5);
        return new[] { bits, read(bits), read(bits), read(bits), read(bits) };
    }

    [Fact]
    public void TwoFrameMovieWithShapesAndTextIsWrittenAsSwf()
    {
        var movie = new FlashMovie(320, 240, 12, Color.White);
        var first = new FlashFrame(movie);
        first.DrawRectangle(10, 10, 100, 50, new ValbemexLineStyle(2, Color.Red), new ValbemexFillStyle(Color.Blue));
        first.DrawEllipse(150, 20, 80, 40, new ValbemexFillStyle(Color.Green));
        first.DrawString("Hello", 20, 100);
        var second = new FlashFrame(movie);
        second.DrawLine(0, 0, 100, 100);
        second.DrawPolygon(new[] { new PointF(10, 10), new PointF(60, 10), new PointF(35, 50) }, new ValbemexFillStyle(Color.Black));
        movie.AddFrame(first);
        movie.AddFrame(second);

        string path = Path.GetTempFileName();
        try
        {
            movie.SaveToFile(path);
            byte[] swf = File.ReadAllBytes(path);

            Assert.Equal("FWS", System.Text.Encoding.ASCII.GetString(swf, 0, 3));
            Assert.Equal(6, swf[3]);
            Assert.Equal(swf.Length, BitConverter.ToInt32(swf, 4));
            Assert.Equal(new[] { 15, 0, 320 * 20, 0, 240 * 20 }, Rect(swf, 8)); // size in twips
            Assert.Equal(12 * 256, BitConverter.ToUInt16(swf, 17)); // frame rate 8.8
            Assert.Equal(2, BitConverter.ToUInt16(swf, 19));        // frame count

            var codes = Tags(swf, 21).ConvertAll(t => t.Key);
            Assert.Equal(2, codes.FindAll(c => c == 1).Count);      // two ShowFrame tags
            Assert.Equal(0, codes[codes.Count - 1]);                 // End
            Assert.Contains(9, codes);                               // background colour
            Assert.Contains(37, codes);                              // text field
            Assert.Equal(4, codes.FindAll(c => c == 32).Count);      // four shapes
            Assert.Equal(5, codes.FindAll(c => c == 26).Count);      // five placements
        }
        finally
        {
            File.Delete(path);
        }
    }

    [Fact]
    public void EmptyMovieWritesNothing()
    {
        var stream = new MemoryStream();
        new FlashMovie(100, 100, 25).SaveToStream(stream);
        Assert.Equal(0, stream.Length);
    }

    [Fact]
    public void FrameActionBranchSkipsItsBody()
    {
        var movie = new FlashMovie(100, 100, 25);
        var frame = new FlashFrame(movie);
        var action = new ValbemexAction();
        action.IfStatement("ready");
        action.Play();
        action.NextFrame();
        action.EndIfStatement();
        action.Stop();
        frame.AddAction(action);
        movie.AddFrame(frame);
        var stream = new MemoryStream();
        movie.SaveToStream(stream);

        byte[] body = Tags(stream.ToArray(), 21).Find(t => t.Key == 12).Value;
        int ifAt = Array.IndexOf(body, (byte)0x9d);
        Assert.Equal(2, BitConverter.ToInt16(body, ifAt + 3));        // skips Play and NextFrame
        Assert.Equal(new byte[] { 0x05, 0x04, 0x07, 0x00 }, new ArraySegment<byte>(body, ifAt + 5, 4));
    }

    [Fact]
    public void SoundWithTrailingZeroBytesEndsAfterItsFrames()
    {
        // Three MPEG-1 layer III frames (128 kbit/s, 44100 Hz, 417 bytes each), then four zero bytes.
        var audio = new byte[3 * 417 + 4];
        for (int i = 0; i < 3; i++)
        {
            audio[i * 417] = 0xFF;
            audio[i * 417 + 1] = 0xFB;
            audio[i * 417 + 2] = 0x90;
        }
        string path = Path.GetTempFileName();
        try
        {
            File.WriteAllBytes(path, audio);
            var movie = new FlashMovie(100, 100, 25);
            var frame = new FlashFrame(movie);
            var added = System.Threading.Tasks.Task.Run(() => frame.AddSound(new ValbemexSound(path)));
            Assert.True(added.Wait(10000));
            movie.AddFrame(frame);
            var stream = new MemoryStream();
            movie.SaveToStream(stream);

            byte[] body = Tags(stream.ToArray(), 21).Find(t => t.Key == 14).Value;
            Assert.Equal(3u * 1152, BitConverter.ToUInt32(body, 3));    // sample count of three frames
            Assert.Equal(7 + 2 + 3 * 417, body.Length);
        }
        finally
        {
            File.Delete(path);
        }
    }
}
