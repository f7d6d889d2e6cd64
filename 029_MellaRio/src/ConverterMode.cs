/// <summary>
/// Three members, 0 to 2. default(ConverterMode) is Mode0.
/// </summary>
internal enum ConverterMode
{
    Mode0 = 0,
    Mode1 = 1,
    Mode2 = 2,
}
