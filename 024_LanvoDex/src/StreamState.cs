/*
 * Holds mutable position, bounds and counter fields for a stream, plus segment, header and payload
 * objects.
 */
using System;

internal class StreamState
{
	public uint Position;

	public uint Start;

	public uint End;

	public uint Length;

	public bool IsOpen;

	public uint Count;

	public uint Index;

	public uint Capacity;

	public uint Version;

	public uint Checksum;

	public uint Timeout;

	public Segment[] Segments;

	public FileHeader Header;

	public Buffer2 Payload;

	public StreamState()
	{
		// Zeroes all numeric fields and marks the state closed; Segments stays null.
		this.Position = (this.Start = (this.End = (this.Length = 0u)));
		this.IsOpen = false;
		this.Count = 0u;
		this.Index = 0u;
		this.Capacity = 0u;
		this.Version = 0u;
		this.Checksum = 0u;
		this.Timeout = 0u;
	}
}
