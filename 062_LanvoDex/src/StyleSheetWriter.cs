/*
 * Configures a token parser with one end-token sequence, six start-token sequences and two child
 * handlers, then gathers what the handlers produce into an ItemHolder. GetSecond creates a new
 * holder before the base logic runs, so each pass starts empty. Process adds a sprῥ handler's
 * stack, or a CharStringCollector's char strings, to the holder's payload and then defers to the
 * base.
 */
using System.Text;

internal class StyleSheetWriter : sprὖ
{
  private ItemHolder styleSheet;

  public StyleSheetWriter(BinaryPayload A_0, sprὖ A_1)
    : base(A_0, A_1)
  {
    this.ᜂ(true);
    this.endTokens = new byte[1][]
    {
      Encoding.ASCII.GetBytes("\udb80\udc9e\udb80\udc89\udb80\udc88\udb80\udc87")
    };
    this.startTokens = new byte[6][]
    {
      Encoding.ASCII.GetBytes("\udb80\udcaa"),
      Encoding.ASCII.GetBytes("\udb80\udcba\udb80\udc8e\udb80\udc88"),
      Encoding.ASCII.GetBytes("\udb80\udcbc"),
      Encoding.ASCII.GetBytes("\udb80\udcac\udb80\udc8e\udb80\udc8e\udb80\udc87\udb80\udc8c"),
      Encoding.ASCII.GetBytes("\udb80\udcc4\udb80\udc82"),
      Encoding.ASCII.GetBytes("\udb80\udcac\udb80\udc8e\udb80\udc88\udb80\udc89\udb80\udc95")
    };
    // The collector has to stay at index 0, because Process casts Children()[0] to
    // CharStringCollector.
    this.ᜀ(new sprṜ[2]
    {
      (sprṜ) new CharStringCollector(A_0, this),
      (sprṜ) new sprῥ(A_0, this)
    });
  }

  public ItemHolder StyleSheet()
  {
    return this.styleSheet;
  }

  public void StyleSheet(ItemHolder A_0)
  {
    this.styleSheet = A_0;
  }

  public override void GetSecond()
  {
    this.styleSheet = new ItemHolder();
    base.GetSecond();
  }

  protected override void SetFirst(int A_0)
  {
    base.SetFirst(A_0);
  }

  public override void Process(object A_0)
  {
    sprῥ stackItem = A_0 as sprῥ;
    if (stackItem != null)
    {
      ((CharStringCollector) this.Children()[0]).ᜀ(false);
      this.styleSheet.Payload().ᜀ(stackItem.Stack());
    }
    else
    {
      CharStringCollector collector = A_0 as CharStringCollector;
      if (collector != null)
        this.styleSheet.Payload().ᜀ(collector.CharStrings());
    }
    base.Process(A_0);
  }
}
