/*
 * Keeps one shared table that chooses a MimeConverter for each message class. A static constructor
 * builds the only instance with two built-in readers, Register adds or replaces entries, and Find
 * falls back to a default handler, created lazily, when the class is null or not registered.
 */
using System.Collections;
using System;

/// <summary>
/// Process-wide map from message class to converter; class names match case-insensitively without
/// regard to culture.
/// </summary>
internal sealed class MessageClassRegistry
{
    private MimeConverter defaultHandler;

    private static MessageClassRegistry instance;

    private Hashtable handlers = new Hashtable(StringComparer.OrdinalIgnoreCase);

    private MessageClassRegistry()
	{
		handlers.Add("IPM.Note.SMIME.MultipartSigned", new SignedMessageReader());
		handlers.Add("IPM.Schedule.Meeting.Request", new MeetingRequestReader());
		// No IPM.Note entry is added above, so this lookup yields null and the first
		// ResolveDefaultHandler call creates a CalendarValueCopy instead.
		defaultHandler = (MimeConverter)handlers["IPM.Note"];
	}

    public MimeConverter ResolveDefaultHandler()
	{
		if (defaultHandler == null)
		{
			defaultHandler = new CalendarValueCopy();
		}
		return defaultHandler.__n5feceb66ffc86f38d952786c();
	}

    public void Register(MimeConverter exchanger, string messageClass)
	{
		if (exchanger == null)
		{
			throw new System.ArgumentNullException("exchanger");
		}
		if (messageClass == null)
		{
			throw new System.ArgumentNullException("messageClass");
		}
		if (messageClass.Length == 0)
		{
			throw new System.ArgumentException("messageClass should not be empty.");
		}
		try
		{
			// Hashtable.Add throws on a duplicate key, and the catch then overwrites it, so the
			// last registration wins; for example, "ipm.note.smime.multipartsigned" replaces the
			// built-in signed reader because keys ignore case.
			handlers.Add(messageClass, exchanger);
		}
		catch
		{
			handlers[messageClass] = exchanger;
		}
	}

    public MimeConverter Find(string messageClass)
	{
		if (messageClass == null)
		{
			return ResolveDefaultHandler();
		}
		MimeConverter handler = (MimeConverter)handlers[messageClass];
		// The Hashtable indexer returns null for an unknown key, which sends unregistered classes
		// to the default.
		if (handler == null)
		{
			handler = ResolveDefaultHandler();
		}
		return handler.__n5feceb66ffc86f38d952786c();
	}

    public static MessageClassRegistry GetInstance()
	{
		return instance;
	}

    static MessageClassRegistry()
	{
		instance = new MessageClassRegistry();
	}

    /// <summary>
    /// Passing null here makes the next ResolveDefaultHandler call create a fresh
    /// CalendarValueCopy.
    /// </summary>
    public void SetDefaultHandler(MimeConverter value)
	{
		defaultHandler = value;
	}
}
