/*
 * Base loader that owns the stacks, tables and log sink a parse shares, and drives the parse
 * itself. LoadObject asks the subclass for a reader over the buffer, then passes the reader to
 * ProcessObject after each successful advance. Any exception from reading or processing is
 * rethrown as an ObjectFormatException that carries the original as its inner exception.
 * RegisterName logs each name once per loader type through a table shared by the whole process.
 */
using System;
using System.Security.Policy;
using System.Windows.Markup;
using System.Windows;
using System.Windows.Controls;
using System.IO.IsolatedStorage;
using System.Windows.Media;
using System.Security.Cryptography;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Resources;
using System.Windows.Automation;
using System.Collections;

internal abstract class ObjectLoaderBase : IObjectModel
{
	public delegate void Notifier();

	protected EmptyTable stringPool;

	protected UnusedPlaceholder dictionaryStack;

	protected ResourceHolder2 glyphMap;

	protected PostScriptStack numberStack;

	protected ReservedHolder charStrings;

	protected ResourceList2 dataSource;

	protected IStringSink logSink;

	private DelegatingWrapper currentTarget;

	/// <summary>
	/// Shared by all instances and subclasses; each key joins the loader's full type name with the
	/// registered name.
	/// </summary>
	private static Hashtable registeredNames;

	private object syncRoot = new object();

	protected abstract ByteReader CreateObject(SegmentedByteBuffer buffer);

	protected abstract void ProcessObject(ByteReader reader);

	public ObjectLoaderBase()
		: this(new ResourceList2())
	{
	}

	public ObjectLoaderBase(ResourceList2 source)
	{
		numberStack = new PostScriptStack();
		stringPool = new EmptyTable();
		dictionaryStack = new UnusedPlaceholder();
		glyphMap = new ResourceHolder2();
		charStrings = new ReservedHolder();
		dataSource = source;
		// Created once per loader; RegisterName writes to it, and subclasses reach it through Log.
		logSink = LoggerFactory.kip().kiq().CreateSink();
	}

	public EmptyTable StringPool()
	{
		return stringPool;
	}

	public UnusedPlaceholder Children()
	{
		return dictionaryStack;
	}

	public ResourceHolder2 Bounds()
	{
		return glyphMap;
	}

	public PostScriptStack Style()
	{
		return numberStack;
	}

	public ReservedHolder Geometry()
	{
		return charStrings;
	}

	public IStringSink Log()
	{
		return logSink;
	}

	public ResourceList2 Transform()
	{
		return dataSource;
	}

	public DelegatingWrapper CurrentTarget()
	{
		return currentTarget;
	}

	public void SetCurrentTarget(DelegatingWrapper target)
	{
		currentTarget = target;
	}

	public void LoadObject(SegmentedByteBuffer buffer)
	{
		try
		{
			ByteReader reader = CreateObject(buffer);
			// ProcessObject runs once after each MoveNext that returns true.
			while (reader.MoveNext())
			{
				ProcessObject(reader);
			}
		}
		catch (Exception innerException)
		{
			throw new ObjectFormatException(LanvoDex.Actions.PdfNamedAction.b("", 11), innerException);
		}
	}

	protected void RegisterName(string name)
	{
		string text = GetType().FullName + name;
		// The first check skips the lock for names already recorded. The second check, inside the
		// lock, stops callers that share that lock from adding the same key twice, which
		// Hashtable.Add would reject with an exception.
		if (registeredNames.ContainsKey(text))
		{
			return;
		}
		lock (syncRoot)
		{
			if (registeredNames.ContainsKey(text))
			{
				return;
			}
			registeredNames.Add(text, name);
			logSink.__n5feceb66ffc86f38d952786c(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 10), name));
		}
	}

	static ObjectLoaderBase()
	{
		registeredNames = new Hashtable();
	}
}
