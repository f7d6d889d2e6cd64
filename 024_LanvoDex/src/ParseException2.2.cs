/// <summary>
/// Signals a parse failure as an IOException, with or without a message.
/// </summary>
internal class ParseException2 : System.IO.IOException
{
    public ParseException2()
    {
    }
    public ParseException2(string message) : base(message)
    {
    }
}
