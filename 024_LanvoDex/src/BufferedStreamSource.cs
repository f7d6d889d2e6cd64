/*
 * Feeds a JPEG decoder from a stream in 4096-byte chunks: SetSource rewinds the stream and passes
 * an empty buffer, and FillBuffer reads each next chunk into one reused array.
 */
using System.IO;
using LanvoDex.General.Render.Decode.Jpeg.Classic;

internal partial class BufferedStreamSource : ActionHandlerBase
{
    public BufferedStreamSource(ActionArgs args)
    {
        this.zgh = args;
        this.zgj = new byte[4096];
    }

    public void SetSource(Stream source)
    {
        this.zgi = source;
        this.zgi.Seek(0L, SeekOrigin.Begin);
        this.__n6b86b273ff34fce19d6b804e((byte[])null, 0);
    }

    public override void Finish()
    {
        this.zgk = true;
    }

    public override bool FillBuffer()
    {
        int count = this.zgi.Read(zgj, 0, 4096);

        if (count <= 0)
        {
            // Finish sets this flag and every fill clears it, so only an empty read straight after
            // Finish reports empty input.
            if (this.zgk == true)
            {
                this.zgh.hjl(J_MESSAGE_CODE.JERR_INPUT_EMPTY);
            }

            this.zgh.hjn(J_MESSAGE_CODE.JWRN_JPEG_EOF);

            // Once the stream is exhausted, a JPEG end-of-image marker is supplied instead of
            // data.
            this.zgj[0] = 255;
            this.zgj[1] = 217;

            count = 2;
        }

        this.__n6b86b273ff34fce19d6b804e(zgj, count);
        this.zgk = false;

        return true;
    }
}
