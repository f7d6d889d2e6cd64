/*
 * Runs one tagged IMAP command whose text is the trimmed query, then collects every integer from
 * the untagged replies. It uses the tag obtained from NextTag to read responses up to the timeout.
 * A tagged BAD or NO reply raises ImapException, so no partial list is returned. Other tagged
 * replies are ignored.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal class NumberListParser
{
    internal NumberListParser()
    {
    }

    private List<int> ParseNumbers(ImapResponse[] responses, string tag, string query)
    {
        List<int> list = new List<int>();
        for (int i = 0; i < responses.Length; i++)
        {
            switch (responses[i].Origin())
            {
                case LoadStage.Untagged:
                {
                    TokenEnumerator tokens = responses[i].Tokenize();
                    // The first two tokens of an untagged line are skipped. For example, tokens
                    // "*", "X", "4", "abc", "9" give 4 and 9.
                    tokens.MoveNext();
                    tokens.MoveNext();
                    while (tokens.MoveNext())
                    {
                        int num2;
                        // Non-numeric tokens and numbers outside the int range are skipped rather
                        // than failing the parse.
                        if (int.TryParse(tokens.CurrentToken(), out num2))
                        {
                            list.Add(num2);
                        }
                    }
                    break;
                }
                case LoadStage.Tagged:
                    if (responses[i].Kind() == ServiceOperation.Bad || responses[i].Kind() == ServiceOperation.No)
                    {
                        throw new ImapException(responses[i].Kind(), responses[i].Keyword());
                    }
                    continue;

                default:
                    continue;
            }
        }
        return list;
    }

    private string SendQuery(MailConnection connection, string query)
    {
        // The tag written here is returned and must be the one passed to ReadResponses so that the
        // right completion is matched.
        string uid = connection.GetResponseBuffer().NextTag();
        connection.GetWriteBuffer().Write(uid);
        connection.GetWriteBuffer().Write((byte)' ');
        connection.GetWriteBuffer().Write(ReservedWordTables.ReservedWordBytes26);
        connection.GetWriteBuffer().Write((byte)' ');
        connection.GetWriteBuffer().Write(query);
        connection.GetWriteBuffer().Write(ReservedWordTables.ReservedWordBytes21);
        return uid;
    }

    internal List<int> RunNumberQuery(MailConnection connection, string query, int timeout)
    {
        string str = this.SendQuery(connection, query.Trim());
        ImapResponse[] responses = ReservedWordTables.SharedInstance14.ReadResponses(connection, str, timeout);
        return this.ParseNumbers(responses, str, query);
    }
}
