/// <summary>
/// Localizable exception strings.
/// </summary>
internal class FontErrorMessages
{
    /// <summary>
    /// Не удалось выполнить разбор данных шрифта.
    /// </summary>
    public const string UnexpectedParseError = "Unexpected TTF font parsing error.";

    /// <summary>
    /// Неверный формат заголовка файла *.ttc.
    /// </summary>
    public const string IncorrectTtcHeader = "Incorrect TTC file header.";

    /// <summary>
    /// Таблица '{0}' не была правильно разобрана.
    /// </summary>
    public const string TableParseFailed = "Parsing of table '{0}' has failed.";

    /// <summary>
    /// В данных шрифта отсутствует обязательная таблица '{0}'.
    /// </summary>
    public const string TableNotFound = "The required table '{0}' was not found.";

    /// <summary>
    /// Указанная в заголовке таблица '{0}' отсутствует, файл шрифта поврежден.
    /// </summary>
    public const string TableOutOfFile = "The required table '{0}' is out of file. The font file is broken.";

    /// <summary>
    /// Данные шрифта повреждены или отсутствуют.
    /// </summary>
    public const string UnexpectedEndOfFile = "Unexpected end of file. The font file is cropped.";

    /// <summary>
    /// Шрифт не поддерживает требуемый тип кодировки.
    /// </summary>
    public const string EncodingNotSupported = "The encoding type is not supported by this font.";

    /// <summary>
    /// Данная операция не поддерживается.
    /// </summary>
    public const string WriteNotSupported = "This writing operation is not supported.";
}
