internal partial class PageTextExtractor {
    private static int EntryTotal;

    internal static string ConvertToPlainText(byte[] content, bool flag)
    {
        int fl = 9; string result;
        if(content == null)
        {
            return LanvoDex.Actions.PdfNamedAction.b("", fl);
        }
        if(content.Length == 0)
        {
            return LanvoDex.Actions.PdfNamedAction.b("", fl);
        }
        try
        {
            string text = string.Empty;
            bool inText = false;
            string previousText = null;
            string currentText = null;
            string segment = null;
            string lastSegment = null;
            bool escaped = false;
            int hexState = 0;
            char[] window = new char[EntryTotal];
            for(int index = 0; index < EntryTotal; index++)
            {
                window[index] = ' ';
            }
            bool hasDigit = false;
            string hexDigits = string.Empty;
            float lastY = 0f;
            bool firstPosition = true;
            for(int position = 0; position < content.Length; position++)
            {
                char current = (char)content[position];
                if(inText)
                {
                    if(content[position] == 39 && content[position - 1] == 41)
                    {
                        if(text.Length > 0 && text[text.Length - 1] != '\n')
                        {
                            text += System.Environment.NewLine;
                        }
                    }
                    else if(content[position] == 84 && content[position + 1] == 68 && content[position - 1] == 32)
                    {
                        string value = string.Empty;
                        string reversed = string.Empty;
                        for(int v = window.Length - 2; v >= 0; v--)
                        {
                            char w = window[v];
                            if(w == ' ')
                            {
                                for(int x = reversed.Length - 1; x >= 0; x--)
                                {
                                    value += reversed[x];
                                }
                                break;
                            }
                            reversed += w;
                        }
                        if(firstPosition)
                        {
                            lastY = System.Convert.ToSingle(value, System.Globalization.CultureInfo.InvariantCulture);
                            firstPosition = false;
                        }
                        else
                        {
                            float y = System.Convert.ToSingle(value, System.Globalization.CultureInfo.InvariantCulture);
                            float delta = lastY - y;
                            if(delta != 0f && y != 0f)
                            {
                                text += System.Environment.NewLine;
                            }
                            lastY = y;
                        }
                    }
                    else if(content[position] == 84 && content[position + 1] == 100 && content[position - 1] == 32)
                    {
                        string value = string.Empty;
                        string reversed = string.Empty;
                        for(int v = window.Length - 2; v >= 0; v--)
                        {
                            char w = window[v];
                            if(w == ' ')
                            {
                                for(int x = reversed.Length - 1; x >= 0; x--)
                                {
                                    value += reversed[x];
                                }
                                break;
                            }
                            reversed += w;
                        }
                        if(firstPosition)
                        {
                            lastY = System.Convert.ToSingle(value, System.Globalization.CultureInfo.InvariantCulture);
                            firstPosition = false;
                        }
                        else
                        {
                            float y = System.Convert.ToSingle(value, System.Globalization.CultureInfo.InvariantCulture);
                            float delta = lastY - y;
                            if(delta != 0f && y != 0f)
                            {
                                text += System.Environment.NewLine;
                            }
                            lastY = y;
                        }
                    }
                    else
                    {
                        string[] breakTokens = new string[3];
                        breakTokens[0] = LanvoDex.Actions.PdfNamedAction.b("", fl);
                        breakTokens[1] = LanvoDex.Actions.PdfNamedAction.b("", fl);
                        breakTokens[2] = LanvoDex.Actions.PdfNamedAction.b("", fl);
                        if(MatchesAnyDelimiter(breakTokens, window))
                        {
                            text += System.Environment.NewLine;
                        }
                        else if(content[position] == 84 && content[position + 1] == 109 && content[position - 1] == 32 && content[position + 2] == 10)
                        {
                            text += System.Environment.NewLine;
                        }
                    }

                    if(hexState == 0)
                    {
                        if(content[position] == 84 && content[position + 1] == 109 && content[position + 2] == 10 && text.Length > 0 && text[text.Length - 1] == ' ')
                        {
                            text = text.Remove(text.Length - 1, 1);
                        }
                        string[] skipTokens = new string[2];
                        skipTokens[0] = LanvoDex.Actions.PdfNamedAction.b("", fl);
                        skipTokens[1] = LanvoDex.Actions.PdfNamedAction.b("", fl);
                        if(!MatchesAnyDelimiter(skipTokens, window))
                        {
                            if(content[position - 1] != 10)
                            {
                                string[] lineTokens = new string[3];
                                lineTokens[0] = LanvoDex.Actions.PdfNamedAction.b("", fl);
                                lineTokens[1] = LanvoDex.Actions.PdfNamedAction.b("", fl);
                                lineTokens[2] = LanvoDex.Actions.PdfNamedAction.b("", fl);
                                if(MatchesAnyDelimiter(lineTokens, window))
                                {
                                    text += System.Environment.NewLine;
                                }
                                else
                                {
                                    string[] emptyTokens = new string[1];
                                    emptyTokens[0] = LanvoDex.Actions.PdfNamedAction.b("", fl);
                                    if(MatchesAnyDelimiter(emptyTokens, window))
                                    {
                                        text += string.Empty;
                                    }
                                }
                            }
                            else if(!text.EndsWith(System.Environment.NewLine))
                            {
                                if(previousText == null)
                                {
                                    previousText = LanvoDex.Actions.PdfNamedAction.b("", fl);
                                }
                                currentText = text;
                                if(previousText == LanvoDex.Actions.PdfNamedAction.b("", fl))
                                {
                                    previousText = currentText;
                                }
                                if(previousText.Length != currentText.Length)
                                {
                                    try
                                    {
                                        segment = currentText.Substring(previousText.Length, currentText.Length - previousText.Length);
                                        segment = segment.Trim(new char[] { '\r' });
                                        segment = segment.Trim(new char[] { '\n' });
                                        segment = segment.Trim(new char[] { ' ' });
                                        if(segment == lastSegment)
                                        {
                                            if(segment.Length > 0)
                                            {
                                                text = text.Substring(0, text.Length - segment.Length - 1);
                                            }
                                            if(text.Length > 0 && text[text.Length - 1] != '\n')
                                            {
                                                text += System.Environment.NewLine;
                                            }
                                            currentText = text;
                                        }
                                        lastSegment = segment;
                                    }
                                    catch(System.Exception)
                                    {
                                    }
                                }
                                previousText = currentText;
                            }
                        }
                    }

                    bool textEnded = false;
                    if(hexState == 0)
                    {
                        string[] endTokens = new string[1];
                        endTokens[0] = LanvoDex.Actions.PdfNamedAction.b("", fl);
                        textEnded = MatchesAnyDelimiter(endTokens, window);
                    }
                    if(textEnded)
                    {
                        inText = false;
                        text += LanvoDex.Actions.PdfNamedAction.b("", fl);
                    }
                    else if(current == '<' && hexState == 0 && !escaped)
                    {
                        hexState = 1;
                    }
                    else if(current == '>' && hexState == 1 && !escaped)
                    {
                        hexState = 0;
                        text += LanvoDex.Actions.PdfNamedAction.b("", fl);
                    }
                    else if(hexState == 1)
                    {
                        if(current == '\\' && !escaped)
                        {
                            escaped = true;
                        }
                        else
                        {
                            if((current >= ' ' && current <= '~') || (current >= 128 && current < 255))
                            {
                                if(hasDigit)
                                {
                                    hexDigits += current.ToString();
                                    ulong code = System.Convert.ToUInt64(hexDigits.ToString(), 16);
                                    char decoded = System.Convert.ToChar(code);
                                    text += decoded.ToString();
                                    hasDigit = false;
                                    hexDigits = string.Empty;
                                }
                                else
                                {
                                    hexDigits += current.ToString();
                                    hasDigit = true;
                                }
                            }
                            escaped = false;
                        }
                    }
                }

                for(int shift = 0; shift < EntryTotal - 1; shift++)
                {
                    window[shift] = window[shift + 1];
                }
                window[EntryTotal - 1] = current;
                if(!inText)
                {
                    string[] beginTokens = new string[1];
                    beginTokens[0] = LanvoDex.Actions.PdfNamedAction.b("", fl);
                    if(MatchesAnyDelimiter(beginTokens, window))
                    {
                        inText = true;
                    }
                }
            }
            result = text;
        }
        catch
        {
            result = LanvoDex.Actions.PdfNamedAction.b("", fl);
        }
        return result;
    }
}
