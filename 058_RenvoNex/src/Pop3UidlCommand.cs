/*
 * Sends the POP3 UIDL request on a Pop3Client and turns the reply into pairs of message number and
 * unique id. Both WriteRequest overloads write the keyword in Pop3Protocol.gve and end the line
 * with Pop3Protocol.gvi; the one-argument overload also writes a space and an argument between
 * them. Each returns the fixed handle "UIDL" for the Pop3Protocol.gut reader. GetUidlEntry reads
 * one response through oiw and parses it with ParseOne. GetUidlList reads a multi-line reply
 * through oiy and parses it with ParseAll.
 */
using System;
using RenvoNex.Pop3;
using RenvoNex.Implementation.Pop3;

/// <summary>
/// Implements <c>"UIDL"</c> command.
/// </summary>
internal class Pop3UidlCommand
{
    private const byte SP = 32;

    internal Pop3UidlCommand()
    {
    }

    private static Pop3MessageInfoCollection ParseAll(Pop3Response[] response)
    {
        // Fewer than two lines throws. Exactly two lines, or a first line whose status is not Ok,
        // yields an empty collection rather than an error.
        if ((response == null) || (response.Length < 2))
            throw new Pop3Exception("The server returned an invalid response for the UIDL command.");

        Pop3MessageInfoCollection result = new Pop3MessageInfoCollection();
        if ((response.Length > 2) &&
            (response[0].rny() == Pop3StatusCode.Ok))
        {    // скип первого и последнего

            for (int i = 1; i < response.Length - 1; ++i)
            {
                ListTokenizer items = response[i].rnx();
                string[] pair = new string[2];

                // Lines with fewer than two tokens are skipped; a line "3 abc" becomes entry 3
                // with uid "abc".
                if (items.ReadTokens(2, pair) == 2)
                {
                    long id = 0;
                    string uid = pair[1];

                    try
                    {
                        // A non-numeric id makes long.Parse throw, and the empty catch drops only
                        // that line. In the default unchecked context, the cast to int keeps only
                        // the low 32 bits of a larger value.
                        id = long.Parse(pair[0]);
                        result.Add(new Pop3MessageEntry((int)id, uid));
                    }
                    catch
                    {
                    }
                }
            }
        }

        return result;
    }

    private static Pop3MessageEntry ParseOne(Pop3Response response)
    {
        if (response.rny() != Pop3StatusCode.Ok)
        {
            throw new Pop3Exception(Pop3StatusCode.Error, response.ToString(), true);
        }

        ListTokenizer memory = response.rnx();
        // MoveNext advances past the first token, so the two tokens read next are taken as the
        // number and the uid.
        memory.MoveNext();
        string[] pair = new string[2];
        if (memory.ReadTokens(2, pair) != 2)
        {
            throw new Pop3Exception(Pop3StatusCode.Error, response.ToString(), true);
        }

        long id;
        string uid;
        try
        {
            id = long.Parse(pair[0]);
            uid = pair[1];
            return new Pop3MessageEntry((int)id, uid);
        }
        catch (Exception)
        {
            throw new Pop3Exception("Unexcpected server reply");
        }
    }

    private static string WriteRequest(Pop3Client connection, string msg)
    {
        connection.SendBuffer.sag(Pop3Protocol.gve);
        connection.SendBuffer.sag(SP);
        connection.SendBuffer.sag(msg);
        connection.SendBuffer.sag(Pop3Protocol.gvi);
        return "UIDL";
    }

    private static string WriteRequest(Pop3Client connection)
    {
        connection.SendBuffer.sag(Pop3Protocol.gve);
        connection.SendBuffer.sag(Pop3Protocol.gvi);
        return "UIDL";
    }

    internal Pop3MessageEntry GetUidlEntry(Pop3Client connection, string message)
    {
        string handle = WriteRequest(connection, message);

        return ParseOne(Pop3Protocol.gut.oiw(connection, handle));
    }

    internal Pop3MessageInfoCollection GetUidlList(Pop3Client connection)
    {
        string handle = WriteRequest(connection);
        return ParseAll(Pop3Protocol.gut.oiy(connection, handle));
    }
}
