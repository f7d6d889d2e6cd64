// Written from its callers (PopClientSession, Pop3Client, Pop3ClientAdapter, ClientSettings): which details a POP3
// message listing fetches (sequence number, UIDL unique id, LIST size, TOP headers).
using System;

[Flags]
internal enum MessageFetchOptions
{
	None = 0,
	SequenceNumber = 1,
	UniqueId = 2,
	Size = 4,
	Headers = 8,
	All = SequenceNumber | UniqueId | Size | Headers,
}
