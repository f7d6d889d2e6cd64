/*
 * Serializes a binary table entry that holds a raw byte payload. When the entry is modified, the
 * payload is written into a fresh stream and framed by WriteEntry; otherwise the base class's
 * WriteEntry produces the output.
 */
using System.IO;
using LanvoDex;

internal class ColorStopRecord : EntryBase
				{
					public const string Tag = "cvt";
					public const string AltTag = "cvt";
					internal byte[] data;
					public ColorStopRecord(ObjectBuilder builder) : base(builder)
					{
					}
					public ColorStopRecord(ObjectContext context, uint tag, uint checksum, uint offset) : base(context, tag, checksum, offset)
					{
					}
					internal override void Serialize(out byte[] buffer, out uint offset, out uint length)
					{
						if(IsModified())
						{
							using(MemoryStream stream = new MemoryStream())
							using(BinaryStreamWriter writer = new BinaryStreamWriter(stream, true))
							{
								// A null payload writes nothing, so the entry is framed with an
								// empty body.
								if(data != null)
								{
									writer.Write(data);
								}
								WriteEntry(writer, stream, out buffer, out offset, out length);
							}
						}
						else
						{
							base.WriteEntry(out buffer, out offset, out length);
						}
					}
				}
