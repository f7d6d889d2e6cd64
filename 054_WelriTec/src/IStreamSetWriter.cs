/*
 * Writes three streams under a name; the Async-named variant also returns void.
 */
using System.IO;

internal interface IStreamSetWriter
{
    void WriteStreams(Stream first, Stream second, Stream third, string name);

    void WriteStreamsAsync(Stream first, Stream second, Stream third, string name);
}
