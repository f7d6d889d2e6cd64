// LzmaStreamCodec's fields: its constructor, With* setters and properties (LzmaStreamCodec.cs) set
// and read them; no part declares them. Types as those members give them.
using System.IO;
using System.Text;

internal partial class LzmaStreamCodec
{
    private bool nbd;            // DetectEncoding
    private bool nbe;            // Buffered
    private Cache nbf;           // WithCache
    private string nbg;          // FileName
    private BooleanToggle nbh;   // LoadOptions
    private string nbi;          // Password
    private Encoding nbj;        // TextEncoding
    private Stream nbk;          // WithInputStream
    private int nbl;             // WithMaxDepth
    private int nbm;             // WithChunkSize
    private int nbn;             // WithMaxCount
    private int nbo;             // WithLimit
    private int nbp;             // WithOffset
    private bool nbq;            // WithStrict
    private int nbr;             // WithCapacity
    private Stream nbs;          // WithOutputStream
    private bool nbt;            // WithFlag
    private int nbu;             // WithBlockSize
    private Stream nbv;          // WithStream
}
