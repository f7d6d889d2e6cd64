/*
 * Issues three-digit command tags from one counter shared by every instance and keeps a
 * per-instance first-in-first-out queue of response strings. The counter is guarded by a static
 * lock and the queue by its own SyncRoot, so tag issuing and queue use do not block each other.
 */
using System.Collections;

internal partial class ResponseTagQueue
{
    private Queue responses;
    private static int tagCounter;
    private char tagPrefix;
    private static object counterLock;

    public ResponseTagQueue()
    {
        responses = new Queue();
        // The first queue starts the shared counter at 1; later queues continue the same sequence.
        lock (ResponseTagQueue.counterLock)
        {
            if (ResponseTagQueue.tagCounter == 0)
            {
                ResponseTagQueue.tagCounter = 1;
            }
        }
        tagPrefix = 'A';
    }

    internal string NextTag()
    {
        lock (ResponseTagQueue.counterLock)
        {
            // Tags run from 001 to 998. After 998 is issued the counter holds 999, which the next
            // call resets to 1, so that call returns 001.
            if (tagCounter == 999)
            {
                ResponseTagQueue.tagCounter = 1;
            }
            return string.Format("{0:000}", ResponseTagQueue.tagCounter++);
        }
    }

    internal string DequeueResponse()
    {
        // Dequeue and Peek throw InvalidOperationException on an empty queue.
        lock (responses.SyncRoot)
        {
            return (string)responses.Dequeue();
        }
    }

    internal void EnqueueResponse(string response)
    {
        lock (responses.SyncRoot)
        {
            responses.Enqueue(response);
        }
    }

    internal string PeekResponse()
    {
        lock (responses.SyncRoot)
        {
            return (string)responses.Peek();
        }
    }

    static ResponseTagQueue()
    {
        ResponseTagQueue.tagCounter = 0;
        ResponseTagQueue.counterLock = new object();
    }
}
