using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

internal partial class PageTextExtractor
{
    public static string ExtractText(byte[] content)
    {
        if (content == null || content.Length == 0)
        {
            return LanvoDex.Actions.PdfNamedAction.b("", 0);
        }
        string result;
        try
        {
            string text = string.Empty;
            bool inTextObject = false;
            string previousText = null;
            string lastAddedText = null;
            bool shiftCharacters = false;
            bool escaped = false;
            int stringState = 0;
            string hexPair = "";
            bool inHexString = false;
            bool hexPairStarted = false;
            bool fontMapped = false;
            char[] buffer = new char[EntryTotal];
            for (int index = 0; index < EntryTotal; index++)
            {
                buffer[index] = ' ';
            }
            float lastOffset = 0f;
            bool firstOffset = true;
            bool inTextArray = false;
            for (int position = 0; position < content.Length; position++)
            {
                char ch = (char)content[position];

                if (GroupedEntries.Count > 0 && MatchesOperator(new string[] { LanvoDex.Actions.PdfNamedAction.b("", 0) }, buffer))
                {
                    int nameStart = 0;
                    int nameEnd = 0;
                    for (int index = 0; index < buffer.Length; index++)
                    {
                        if (buffer[index] == '/')
                        {
                            nameStart = index;
                        }
                        else if (index > 0 && buffer[index] == 'f' && buffer[index - 1] == 'T')
                        {
                            nameEnd = index;
                        }
                    }
                    string window = new string(buffer);
                    string fontEntry = window.Substring(nameStart + 1, nameEnd - 1 - nameStart);
                    int spaceIndex = fontEntry.IndexOf(' ');
                    string fontName = fontEntry.Substring(0, spaceIndex);
                    if (!GroupedEntries.ContainsKey(fontName))
                    {
                        fontMapped = false;
                    }
                    else
                    {
                        foreach (KeyValuePair<string, List<string>> entry in GroupedEntries)
                        {
                            if (entry.Key.Equals(fontName))
                            {
                                Items = entry.Value;
                                fontMapped = true;
                            }
                        }
                    }
                }

                if (inTextObject)
                {
                    if (ch == '[' && content[position + 1] == '(' && content[position - 1] == '\n')
                    {
                        inTextArray = true;
                    }
                    if (ch == ']' && content[position - 1] == ')' && content[position + 1] == ' '
                        && content[position + 2] == 'T' && position + 3 < content.Length && content[position + 3] == 'J')
                    {
                        inTextArray = false;
                    }
                    if (ch == 'T' && content[position + 1] == '*'
                        && (content[position + 2] == '[' || content[position + 2] == '('))
                    {
                        text += Environment.NewLine;
                    }

                    if (content[position] == '\'' && content[position - 1] == ')')
                    {
                        if (text.Length > 0 && text[text.Length - 1] != '\n')
                        {
                            text += Environment.NewLine;
                        }
                    }
                    else if (content[position] == 'T' && content[position + 1] == 'D' && content[position - 1] == ' ')
                    {
                        string operand = ReadPrecedingOperand(buffer);
                        if (operand != string.Empty)
                        {
                            if (firstOffset)
                            {
                                lastOffset = Convert.ToSingle(operand);
                                firstOffset = false;
                            }
                            else
                            {
                                float offset = Convert.ToSingle(operand);
                                float difference = lastOffset - offset;
                                if (difference != 0f && offset != 0f)
                                {
                                    text += Environment.NewLine;
                                }
                                lastOffset = offset;
                            }
                        }
                    }
                    else if (content[position] == 'T' && content[position + 1] == 'd' && content[position - 1] == ' ')
                    {
                        string operand = ReadPrecedingOperand(buffer);
                        if (firstOffset)
                        {
                            lastOffset = Convert.ToSingle(operand);
                            firstOffset = false;
                        }
                        else
                        {
                            float offset = Convert.ToSingle(operand);
                            float difference = lastOffset - offset;
                            if (difference != 0f && offset != 0f)
                            {
                                text += Environment.NewLine;
                            }
                            lastOffset = offset;
                        }
                    }
                    else if (MatchesOperator(new string[] { LanvoDex.Actions.PdfNamedAction.b("", 0), LanvoDex.Actions.PdfNamedAction.b("", 0), LanvoDex.Actions.PdfNamedAction.b("", 0) }, buffer))
                    {
                        text += Environment.NewLine;
                    }

                    if (stringState == 0)
                    {
                        if (content[position] == 'T' && content[position + 1] == 'm' && content[position + 2] == '\n'
                            && text.Length > 0 && text[text.Length - 1] == ' ')
                        {
                            text = text.Remove(text.Length - 1, 1);
                        }

                        if (!MatchesOperator(new string[] { LanvoDex.Actions.PdfNamedAction.b("", 0), LanvoDex.Actions.PdfNamedAction.b("", 0) }, buffer))
                        {
                            if (content[position - 1] != '\n')
                            {
                                if (MatchesOperator(new string[] { LanvoDex.Actions.PdfNamedAction.b("", 0), LanvoDex.Actions.PdfNamedAction.b("", 0), LanvoDex.Actions.PdfNamedAction.b("", 0) }, buffer))
                                {
                                    text += Environment.NewLine;
                                }
                            }
                            else if (!text.EndsWith(Environment.NewLine))
                            {
                                if (previousText == null)
                                {
                                    previousText = LanvoDex.Actions.PdfNamedAction.b("", 0);
                                }
                                string currentText = text;
                                if (previousText == LanvoDex.Actions.PdfNamedAction.b("", 0))
                                {
                                    previousText = currentText;
                                }
                                if (previousText.Length != currentText.Length)
                                {
                                    try
                                    {
                                        string addedText = currentText.Substring(previousText.Length, currentText.Length - previousText.Length);
                                        addedText = addedText.Trim('\r');
                                        addedText = addedText.Trim('\n');
                                        addedText = addedText.Trim(' ');
                                        if (addedText == lastAddedText)
                                        {
                                            if (addedText.Length > 0)
                                            {
                                                text = text.Substring(0, text.Length - addedText.Length - 1);
                                            }
                                            if (text.Length > 0 && text[text.Length - 1] != '\n')
                                            {
                                                text += Environment.NewLine;
                                            }
                                            currentText = text;
                                        }
                                        lastAddedText = addedText;
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                                previousText = currentText;
                            }
                        }
                    }

                    if (stringState == 0 && MatchesOperator(new string[] { LanvoDex.Actions.PdfNamedAction.b("", 0) }, buffer))
                    {
                        inTextObject = false;
                        if (!inTextArray)
                        {
                            text += LanvoDex.Actions.PdfNamedAction.b("", 0);
                        }
                    }
                    else if (ch == '<' && stringState == 0 && !escaped)
                    {
                        inHexString = false;
                        bool startsWithDigit = char.IsDigit((char)content[position + 1]);
                        int end = position;
                        while (end < content.Length - 1)
                        {
                            char current = (char)content[end];
                            if (current == '>' && startsWithDigit)
                            {
                                int length = end - position - 1;
                                byte[] hexBytes = new byte[length];
                                for (int index = 0; index < length; index++)
                                {
                                    hexBytes[index] = content[position + 1 + index];
                                }
                                UTF8Encoding encoding = new UTF8Encoding();
                                int digitCount = 0;
                                byte[] group = new byte[4];
                                for (int index = 0; index < length; index++)
                                {
                                    group[digitCount] = hexBytes[index];
                                    if (digitCount != 3)
                                    {
                                        digitCount++;
                                    }
                                    else
                                    {
                                        string hexCode = encoding.GetString(group);
                                        long code = long.Parse(hexCode, NumberStyles.HexNumber);
                                        if (code < 5000L)
                                        {
                                            text += (char)code;
                                        }
                                        digitCount = 0;
                                    }
                                }
                                char[] nextChars = new char[3];
                                Array.Copy(content, end + 1, nextChars, 0, 3);
                                string following = new string(nextChars);
                                if (following.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 0)) != -1
                                    || following.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 0)) != -1)
                                {
                                    inHexString = true;
                                    stringState = 1;
                                }
                                break;
                            }
                            end++;
                        }
                    }
                    else if (ch == '(' && stringState == 0 && !escaped)
                    {
                        stringState = 1;
                        for (int index = position; content[index] != ')'; index++)
                        {
                            byte next = content[position + 1];
                            if ((next < 32 || next > 126) && (next < 128 || next >= 255))
                            {
                                shiftCharacters = true;
                            }
                        }
                    }
                    else if (ch == ')' && stringState == 1 && !escaped)
                    {
                        stringState = 0;
                        shiftCharacters = false;
                    }
                    else if (ch == '>' && stringState == 1 && !escaped && inHexString)
                    {
                        stringState = 0;
                        inHexString = false;
                    }
                    else if (stringState == 1)
                    {
                        if (ch == '\\' && !escaped)
                        {
                            escaped = true;
                        }
                        else
                        {
                            bool printable = (ch >= ' ' && ch <= '~') || (ch >= 128 && ch < 255);
                            if (printable && inHexString)
                            {
                                hexPair += ch.ToString();
                                if (!hexPairStarted)
                                {
                                    hexPairStarted = true;
                                }
                                else
                                {
                                    ulong value = Convert.ToUInt64(hexPair, 16);
                                    char decoded = Convert.ToChar(value);
                                    if (decoded != 0)
                                    {
                                        text += decoded.ToString();
                                    }
                                    hexPairStarted = false;
                                    hexPair = string.Empty;
                                }
                            }
                            else if (fontMapped)
                            {
                                if (ch < Items.Count)
                                {
                                    text += Items[ch];
                                }
                                else if (ch == 'n' && content[position - 1] == '\\')
                                {
                                    text += Items['\n'];
                                }
                                else if (ch == 'r' && content[position - 1] == '\\')
                                {
                                    text += Items['\r'];
                                }
                                else
                                {
                                    text += ch.ToString();
                                }
                            }
                            else if (shiftCharacters)
                            {
                                text += (char)(ch + 29);
                            }
                            else
                            {
                                text += ch.ToString();
                            }
                            escaped = false;
                        }
                    }
                }

                for (int index = 0; index < EntryTotal - 1; index++)
                {
                    buffer[index] = buffer[index + 1];
                }
                buffer[EntryTotal - 1] = ch;
                if (!inTextObject && MatchesOperator(new string[] { LanvoDex.Actions.PdfNamedAction.b("", 0) }, buffer))
                {
                    inTextObject = true;
                }
            }
            result = text;
        }
        catch
        {
            result = LanvoDex.Actions.PdfNamedAction.b("", 0);
        }
        return result;
    }

    private static string ReadPrecedingOperand(char[] buffer)
    {
        string operand = string.Empty;
        string reversed = string.Empty;
        for (int index = buffer.Length - 2; index >= 0; index--)
        {
            char current = buffer[index];
            if (current == ' ')
            {
                for (int k = reversed.Length - 1; k >= 0; k--)
                {
                    operand += reversed[k];
                }
                break;
            }
            reversed += current;
        }
        return operand;
    }
}
