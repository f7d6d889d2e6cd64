/*
 * Sends a tagged search request with caller-supplied criteria and turns the server's replies into
 * a list of numbers. SendNumberCommand first writes the request through WriteRequest, then passes
 * the new tag to the response reader and hands the replies to Parse.
 */
using System;
using System.Collections.Generic;

internal class ProtocolHelperTwenty
{
    internal ProtocolHelperTwenty()
    {
    }

    /// <summary>
    /// Collects integers from untagged lines, skipping each line's first two tokens. For tokens *,
    /// SEARCH, 2, 5, x, 9 it adds 2, 5 and 9, because non-numeric tokens are skipped. A tagged line
    /// with status Bad or No throws ServerResponseException. An empty array yields an empty list.
    /// </summary>
    private List<int> Parse(ServerResponse[] response, string commandStr, string command)
    {
        List<int> packetNumberList = new List<int>();

        for (int i = 0; i < response.Length; i++)
        {
            ResponseKind kind = response[i].Kind();

            if (kind == ResponseKind.Untagged)
            {
                ResponseTokenEnumerator tokens = response[i].CreateTokenizer();
                tokens.MoveNext();
                tokens.MoveNext();

                while (tokens.MoveNext())
                {
                    int packetNumber;

                    if (!int.TryParse(tokens.CurrentText(), out packetNumber))
                    {
                        continue;
                    }

                    packetNumberList.Add(packetNumber);
                }
            }
            else if (kind == ResponseKind.Tagged)
            {
                if (response[i].Status() == ResponseStatus.Bad || response[i].Status() == ResponseStatus.No)
                {
                    throw new ServerResponseException(response[i].Status(), response[i].LineText());
                }
            }
        }
    
        return packetNumberList;
    }

    private string WriteRequest(MailAuthSession client, string command)
    {
        // This tag is the first thing written and also the return value, so the caller can hand it
        // to the response reader.
        string commandStr = client.ReadBuffer().NextTag();

        client.ClientChannel.WriteByte(commandStr);
        client.ClientChannel.WriteByte((byte)' ');
        client.ClientChannel.WriteByte(ImapCommandBytes.SearchKeyword);
        client.ClientChannel.WriteByte((byte)' ');
        client.ClientChannel.WriteByte(command);
        client.ClientChannel.WriteByte(ImapCommandBytes.CrLfBytes);

        return commandStr;
    }

    internal List<int> SendNumberCommand(MailAuthSession client, string command, int timeout)
    {
        // Surrounding whitespace is trimmed from the criteria before they are written.
        string commandStr = WriteRequest(client, command.Trim());
        return Parse(ImapCommandBytes.ResponseReader.ReadResponses(client, commandStr, timeout), commandStr, command);
    }
}
