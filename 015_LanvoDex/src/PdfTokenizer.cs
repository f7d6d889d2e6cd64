using System;
using System.Text;
using LanvoDex.Actions;
using TokenType = LanvoDex.General.Render.PdfElement.TokenType;

/// <summary>
/// Объект предоставляющий функционал токенизации массива байт
/// </summary>
internal class PdfTokenizer
{
    /// <summary>
    /// Символ, возвращаемый когда символов больше нету
    /// </summary>
    private const char EOF = '\uFFFF';

    /// <summary>
    /// Позиция курсора в массиве байт 
    /// </summary>
    int m_Position;

    /// <summary>
    /// Массив байт для токиннизации 
    /// </summary>
    byte[] m_Bytes;

    /// <summary>
    /// Текущий символ 
    /// </summary>
    char m_CurrentChar;

    /// <summary>
    /// Смвол прочитанный вперед
    /// </summary>
    char m_NextChar;

    /// <summary>
    /// Тип последнего прочитанного токена
    /// </summary>
    TokenType m_TokenType;

    /// <summary>
    /// Буфер с текстом прочитанного токена
    /// </summary>
    StringBuilder m_FloatStringBuilder = new StringBuilder();

    /// <summary>
    /// Конструт класса, параметризуется массивом байт для токенизации
    /// </summary>
    /// <param name="buf">Массив байт для токенизации</param>
    public PdfTokenizer(byte[] buf)
    {
        m_Bytes = buf;
    }

    /// <summary>
    /// Получить или установить позицию курсора 
    /// </summary>
    internal int Position
    {
        get { return m_Position; }
        set { m_Position = value; }
    }

    /// <summary>
    /// Получить массив байт токенизации
    /// </summary>
    internal byte[] InputBytes
    {
        get { return m_Bytes; }
    }

    /// <summary>
    /// Получить или установить текущий символ
    /// </summary>
    internal char CurrentChar
    {
        get { return m_CurrentChar; }
        set { m_CurrentChar = value; }
    }

    /// <summary>
    /// Получить или установить символ прочитанный вперед
    /// </summary>
    internal char LookaheadChar
    {
        get { return m_NextChar; }
        set { m_NextChar = value; }
    }

    /// <summary>
    /// Получить буфер с текстом прочитанного токена
    /// </summary>
    internal StringBuilder TextBuffer
    {
        get { return m_FloatStringBuilder; }
    }

    /// <summary>
    /// Получить тип последнего прочитанного токена
    /// </summary>
    internal TokenType GetTokenType
    {
        get { return m_TokenType; }
    }

    /// <summary>
    /// Функция добавляет текущий символ в буфер и возвращает следующий символ из массива байт
    /// </summary>
    /// <returns>Прочитанный из массива байт символ</returns>
    char GetNextChar()
    {
        return GetNextChar(true);
    }

    private char GetNextChar(bool useNextTimte)
    {
        if (useNextTimte)
            this.m_FloatStringBuilder.Append(this.CurrentChar);
        return Advance();
    }

    /// <summary>
    /// Метод сдвигает курсор на один символ
    /// </summary>
    /// <returns>Новый текущий символ</returns>
    internal char Advance()
    {
        if (m_Bytes.Length > Position)
        {
            CurrentChar = LookaheadChar;
            LookaheadChar = (char)m_Bytes[Position++];
        }
        else
        {
            CurrentChar = LookaheadChar;
            LookaheadChar = EOF;
        }
        return CurrentChar;
    }

    /// <summary>
    /// Метод проверяет является ли символ белым пробелом
    /// </summary>
    /// <param name="bufferChar">Провеяемый символ</param>
    /// <returns>true - если enter, tab, и т.д. </returns>
    bool IsWhiteSpace(char bufferChar)
    {
        switch (bufferChar)
        {
            case '\0':
            case '\t':
            case '\n':
            case '\f':
            case '\r':
            case ' ':
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Метод проверяет является ли символ разделителем
    /// </summary>
    bool IsDelimiter(char bufferChar)
    {
        switch (bufferChar)
        {
            case '%':
            case '(':
            case ')':
            case '/':
            case '<':
            case '>':
            case '[':
            case ']':
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Метод проверяет может ли символ входить в оператор
    /// </summary>
    bool IsOperatorChar(char bufferChar)
    {
        if (char.IsLetter(bufferChar))
            return true;
        return bufferChar == '"' || bufferChar == '*' || bufferChar == '\'';
    }

    /// <summary>
    /// Метод пропускает символы до тех пор пока не встретит первый не пробельный символ
    /// </summary>
    char SkipWhitespace()
    {
        while (this.CurrentChar != EOF && this.IsWhiteSpace(this.CurrentChar))
            this.Advance();
        return this.CurrentChar;
    }

    /// <summary>
    /// Очистить буфер токена
    /// </summary>
    void ClearBuffer()
    {
        m_FloatStringBuilder.Length = 0;
    }

    TokenType GetComment()
    {
        char charBuffer;
        ClearBuffer();
        do
        {
            charBuffer = this.GetNextChar();
        }
        while (charBuffer != '\n' && charBuffer != EOF);
        return TokenType.Comment;
    }

    TokenType GetHexString()
    {
        char firstSymbol = '<';
        char secondSymbol = '>';
        int stringCount = 0;
        char charTemp = this.GetNextChar();
        while (true)
        {
            if (charTemp == firstSymbol)
            {
                stringCount += 1;
                charTemp = this.GetNextChar();
            }
            else if (charTemp == EOF)
            {
                return TokenType.HexString;
            }
            else if (charTemp != secondSymbol)
            {
                charTemp = this.GetNextChar();
            }
            else if (stringCount != 0)
            {
                charTemp = this.GetNextChar();
                --stringCount;
            }
            else
            {
                break;
            }
        }
        this.GetNextChar();

        return TokenType.HexString;
    }

    TokenType GetString()
    {
        return GetStringContent();
    }

    /// <summary>
    /// Метод читает строку в круглых скобках или массив в квадратных скобках
    /// </summary>
    private TokenType GetStringContent()
    {
        int stringCount = 0;//number of unclosed "("
        ClearBuffer();
        bool isEscape = false;//whether is escape char
        bool isBackslash = false;//whether current char is "\"
        bool skipBracket = false;//whether bracket was escaped
        bool useNextChar;//whether append current char
        char closingChar;
        char charBuffer;

        if (this.CurrentChar != '(')
            closingChar = ']';
        else
            closingChar = ')';

        charBuffer = GetNextChar();
        if (closingChar == ')' && charBuffer == '\\')
            isEscape = !isEscape;

        while (charBuffer != EOF)
        {
            if (charBuffer == closingChar && !isEscape)
            {
                if (stringCount == 0 || (stringCount > 0 && MatchesWord()))
                {
                    GetNextChar();
                    return TokenType.String;
                }
                charBuffer = GetNextChar();
                continue;
            }

            if (charBuffer != '\\')
                isEscape = false;
            else
                isEscape = !isEscape;

            isBackslash = charBuffer == '\\';
            useNextChar = true;

            if (!isEscape)
            {
                if (!skipBracket)
                {
                    if (charBuffer == '(')
                        ++stringCount;
                    else if (charBuffer == ')')
                        --stringCount;
                }
                skipBracket = false;
            }

            if (isBackslash)
                useNextChar = LookaheadChar >= '0' && LookaheadChar <= '9';

            charBuffer = GetNextChar(useNextChar);
            if (useNextChar)
                continue;

            switch (this.CurrentChar)
            {
                case 'b':
                    this.CurrentChar = '\b';
                    charBuffer = '\b';
                    break;
                case 't':
                    this.CurrentChar = '\t';
                    charBuffer = '\t';
                    break;
                case 'n':
                    this.CurrentChar = '\n';
                    charBuffer = '\n';
                    break;
                case 'r':
                    this.CurrentChar = '\r';
                    charBuffer = '\r';
                    break;
                case 'f':
                    this.CurrentChar = '\f';
                    charBuffer = '\f';
                    break;
                case '(':
                    this.m_FloatStringBuilder.Append(PdfNamedAction.b("", 4));
                    skipBracket = true;
                    break;
                case ')':
                    this.m_FloatStringBuilder.Append(PdfNamedAction.b("", 4));
                    skipBracket = true;
                    isEscape = true;
                    break;
                case '\\':
                    this.m_FloatStringBuilder.Append('\\');
                    charBuffer = GetNextChar(true);
                    isEscape = false;
                    break;
                case '\r':
                case '\n':
                    charBuffer = GetNextChar(false);
                    isEscape = false;
                    break;
            }
        }

        return TokenType.String;
    }

    TokenType GetName()
    {
        char charBuffer;
        ClearBuffer();
        do
        {
            charBuffer = this.GetNextChar();
        }
        while (!this.IsWhiteSpace(charBuffer) && !this.IsDelimiter(charBuffer) && charBuffer != EOF);

        return TokenType.Name;
    }

    TokenType GetOperator()
    {
        ClearBuffer();
        char charBuffer = this.CurrentChar;
        while (this.IsOperatorChar(charBuffer))
            charBuffer = this.GetNextChar();

        return TokenType.Operator;
    }

    TokenType GetNumber()
    {
        char charBuffer = this.CurrentChar;
        if (charBuffer == '-' || charBuffer == '+')
        {
            this.m_FloatStringBuilder.Append(this.CurrentChar);
            charBuffer = this.Advance();
        }
        while (char.IsDigit(charBuffer) || charBuffer == '.')
        {
            this.m_FloatStringBuilder.Append(this.CurrentChar);
            charBuffer = this.Advance();
        }
        return TokenType.Integer;
    }

    /// <summary>
    /// Проверяет совпадают ли следующие два символа с ключевым словом
    /// </summary>
    internal bool MatchesWord()
    {
        bool result = false;
        if (m_Bytes.Length > Position)
        {
            char firstChar = this.LookaheadChar;
            int counter = 0;
            if (this.IsWhiteSpace(firstChar))
            {
                firstChar = (char)m_Bytes[Position];
                counter++;
            }
            string testString = firstChar.ToString() + ((char)m_Bytes[Position + counter]).ToString();
            if (PdfNamedAction.b("", 2) == testString || PdfNamedAction.b("", 2) == testString)
                result = true;
        }
        return result;
    }

    /// <summary>
    /// Сдвигает курсор на три байта
    /// </summary>
    internal void SkipBytes()
    {
        this.Position = this.Position + 3;
    }

    /// <summary>
    /// Читает следующие символы без сдвига курсора
    /// </summary>
    internal string ReadWord()
    {
        if (m_Bytes.Length <= Position)
            return string.Empty;

        char firstChar = this.LookaheadChar;
        if (firstChar == '\'')
            return firstChar.ToString();

        int counter = 0;
        if (this.IsWhiteSpace(firstChar))
        {
            firstChar = (char)m_Bytes[Position];
            counter++;
        }
        return firstChar.ToString() + ((char)m_Bytes[Position + counter]).ToString();
    }

    /// <summary>
    /// Метод читает следующий токен
    /// </summary>
    /// <returns>Тип прочитанного токена</returns>
    public TokenType NextToken()
    {
        ClearBuffer();
        char charBuffer = this.SkipWhitespace();
        switch (charBuffer)
        {
            case '"':
            case '\'':
                this.m_TokenType = GetOperator();
                return this.m_TokenType;
            case '%':
                this.m_TokenType = GetComment();
                return this.m_TokenType;
            case '(':
            case '[':
                this.m_TokenType = GetString();
                return this.m_TokenType;
            case '+':
            case '-':
            case '.':
                this.m_TokenType = GetNumber();
                return this.m_TokenType;
            case '/':
                this.m_TokenType = GetName();
                return this.m_TokenType;
            case '<':
                this.m_TokenType = GetHexString();
                return this.m_TokenType;
        }

        if (char.IsDigit(charBuffer))
        {
            this.m_TokenType = GetNumber();
            return this.m_TokenType;
        }
        if (char.IsLetter(charBuffer))
        {
            this.m_TokenType = GetOperator();
            return this.m_TokenType;
        }
        if (charBuffer != EOF)
        {
            this.Advance();
            return TokenType.None;
        }

        this.m_TokenType = TokenType.Eof;
        return this.m_TokenType;
    }

    /// <summary>
    /// Получить весь массив байт в виде строки
    /// </summary>
    internal string ToText()
    {
        StringBuilder stringBuilder = new StringBuilder();
        foreach (byte c in m_Bytes)
        {
            stringBuilder.Append((char)c);
        }

        return stringBuilder.ToString();
    }
}
