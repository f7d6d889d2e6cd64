using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;

class TextExtractor : ActionBase
{
    #region Variables
    string text = null;
    StringBuilder buffer;
    #endregion

    #region Constructors
    public TextExtractor(ActionBase parent, byte[] data)
        : base(parent, data)
    {
        hpl = new byte[0][];
        hpk = new byte[][]{System.Text.Encoding.ASCII.GetBytes(spr166.b(new long[] { 2852767171L }, 260387569, -1888702659)), 
                           System.Text.Encoding.ASCII.GetBytes(spr166.b(new long[] { -2768093901L }, 260387569, -1888670339)), 
                           System.Text.Encoding.ASCII.GetBytes(spr166.b(new long[] { 1595898035L }, 260387569, -1888702659)), 
                           System.Text.Encoding.ASCII.GetBytes(spr166.b(new long[] { -1795644141L }, 260387569, -1888670339)),
                           System.Text.Encoding.ASCII.GetBytes(spr166.b(new long[] { 961575859L }, 260387569, -1888702659)),
                          };
        buffer = new StringBuilder();
    }
    #endregion
    #region Property
    public string Text
    {
        get
        {
            return text;
        }
        set
        {
            text = value;
        }
    }
    #endregion
    #region Methods
    public override void __n0e17daca5f3e175f448bacac()
    {
        this.text = null;
        this.buffer = new StringBuilder();
        base.hqe();
    }

    protected override bool TryRead(int position, out byte[] data, out int next)
    {
        next = position;
        data = new byte[] { };

        return true;
    }

    protected override byte[] ReadSegment(int position, out int end)
    {
        byte[] item = base.hpz(position, out end);
        if (item == null)
        {
            return item;
        }
        if (this.hpn[end] != System.Text.Encoding.ASCII.GetBytes(spr166.b(new long[] { 0x3c6b3a67L }, 0x4f0d4670, 0x41b121e8))[0])
        {
            end = position - 1;
        }
        return item;
    }

    protected override void AppendChar(int position)
    {
        if (hpn[position] != 0x20)
        {
            byte[] bytes = new byte[] { this.hpn[position] };
            this.buffer.Append(System.Text.Encoding.ASCII.GetString(bytes));
        }
        base.hpz(position);
    }

    protected override void Finish()
    {
        text = this.buffer.ToString();
        hpz(false);
        base.hqg();
    }
    #endregion


}
