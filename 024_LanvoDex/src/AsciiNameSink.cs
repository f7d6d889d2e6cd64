/*
 * Builds a string byte by byte: the reset method clears Name and starts a new StringBuilder, each
 * AppendByte decodes iax[index] as one ASCII character and appends it before passing the index to
 * base.ibj, and Finish copies the built text into Name before base.ibq runs.
 */
using System.Text;
internal class AsciiNameSink : ByteEncoderBase, IFontParseSink
{
  private string name;
  private StringBuilder builder;

  public AsciiNameSink(EncodingContext context, ByteEncoderBase parent)
    : base(context, parent)
  {
    this.iav = new byte[2][]
    {
      Encoding.ASCII.GetBytes("Ñ럁툃뙅駇"[4].ToString()),
      Encoding.ASCII.GetBytes("Ñ럁툃뙅駇"[4].ToString())
    };
    this.iau = new byte[3][]
    {
      Encoding.ASCII.GetBytes("Ñ럁툃뙅駇"[4].ToString()),
      Encoding.ASCII.GetBytes("Ñ럁툃뙅駇"[4].ToString()),
      Encoding.ASCII.GetBytes("Ñ럁툃뙅駇"[4].ToString())
    };
    this.ibj(new ByteFilter[0]);
  }

  public string Name
  {
    get
    {
      return this.name;
    }
    set
    {
      this.name = value;
    }
  }

  public override void __n0e17daca5f3e175f448bacac()
  {
    this.name = null;
    this.builder = new StringBuilder();
    base.ibo();
  }

  /// <summary>
  /// The reset method must run first, because the builder is null until then; a byte above 127
  /// decodes as '?'.
  /// </summary>
  protected override void AppendByte(int index)
  {
    this.builder.Append(Encoding.ASCII.GetString(new byte[1]
    {
      this.iax[index]
    }));
    base.ibj(index);
  }

  public override void WriteObject(object value)
  {
    base.__n5feceb66ffc86f38d952786c(value);
  }

  protected override void Finish()
  {
    this.name = this.builder.ToString();
    base.ibq();
  }
}
