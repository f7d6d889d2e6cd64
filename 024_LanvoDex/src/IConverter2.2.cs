/// <summary>
/// Contract that turns an Options value into a HandlerBase.
/// </summary>
internal interface IConverter2
{
    HandlerBase Convert(Options A_0);
}
