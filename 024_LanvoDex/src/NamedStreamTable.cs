/*
 * Sorted table mapping names to in-memory streams or to nested tables of the same kind, tagged
 * with a Guid. Plain lookups return null and required lookups throw InvalidOperationException.
 */
using System;
using System.Collections;
using System.IO;

internal class NamedStreamTable : SortedList
				{
					private Guid id = Guid.Empty;
					public NamedStreamTable() : this(Guid.Empty)
					{
					}
					public NamedStreamTable(Guid id) : base(new KeyComparer())
					{
						this.id = id;
					}
					public Guid Id
					{
						get
						{
							return id;
						}
						set
						{
							id = value;
						}
					}
					public void Add(string name, MemoryStream stream)
					{
						base.Add(name, stream);
					}
					public void Add(string name, NamedStreamTable group)
					{
						base.Add(name, group);
					}
					public MemoryStream GetStream(string name)
					{
						// The as cast yields null both for a missing name and for a name that
						// holds a nested table.
						MemoryStream stream = this[name] as MemoryStream;
						if(stream != null)
						{
							// Rewinding lets each caller read the stream from its start.
							stream.Position = 0;
						}
						return stream;
					}
					public MemoryStream GetRequiredStream(string name)
					{
						MemoryStream stream = GetStream(name);
						if(stream == null)
						{
							throw new InvalidOperationException(string.Format("", name));
						}
						return stream;
					}
					public NamedStreamTable GetGroup(string name)
					{
						// Direct cast: a name holding a stream throws InvalidCastException instead
						// of returning null.
						return (NamedStreamTable)this[name];
					}
					public NamedStreamTable GetRequiredGroup(string name)
					{
						NamedStreamTable group = GetGroup(name);
						if(group == null)
						{
							throw new InvalidOperationException(string.Format("", name));
						}
						return group;
					}
				}
