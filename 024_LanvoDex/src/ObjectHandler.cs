/*
 * Base for document models that exposes a fixed set of per-instance collections, a logger and an
 * optional operator through both public accessors and explicit IDocumentModel members. Subclasses
 * supply Add and Finish, and Execute chains them for each ActionEvent. EnsureRegistered records
 * each type and method name pair once in a table shared by all instances and logs it the first
 * time.
 */
using System;
using System.Collections;

internal abstract class ObjectHandler : IDocumentModel
{
	protected abstract PostScriptObject Add(ActionEvent triggerEvent);

	protected abstract void Finish(PostScriptObject action);

	public ObjectHandler() : this(new AttachmentList())
	{
	}

	/// <summary>
	/// widget_resources is stored as given, while every other collection is created fresh and the
	/// logger is obtained from LogManager.
	/// </summary>
	public ObjectHandler(AttachmentList widget_resources)
	{
		Drawing = new AnnotationList();
		Components = new Placeholder();
		Configuration = new CatalogRef();
		State = new OutlineNode();
		Forms2 = new FormList();
		Processing = widget_resources;
		Log = LogManager.Instance().Provider().Create();
	}

	public Placeholder Attachments()
	{
		return Components;
	}

	/// <summary>
	/// Each explicit interface member forwards to a public accessor whose name may differ from what
	/// it returns, e.g. IDocumentModel.Annotations returns Drawing through Catalog().
	/// </summary>
	Placeholder IDocumentModel.GetPlaceholder()
	{
		return this.Attachments();
	}

	public CatalogRef GetConfiguration()
	{
		return Configuration;
	}

	CatalogRef IDocumentModel.Catalog()
	{
		return this.GetConfiguration();
	}

	public OutlineNode GetState()
	{
		return State;
	}

	OutlineNode IDocumentModel.Outline()
	{
		return this.GetState();
	}

	public AnnotationList Catalog()
	{
		return Drawing;
	}

	AnnotationList IDocumentModel.Annotations()
	{
		return this.Catalog();
	}

	public FormList Annotations()
	{
		return Forms2;
	}

	FormList IDocumentModel.Forms()
	{
		return this.Annotations();
	}

	public Logger Outline()
	{
		return Log;
	}

	Logger IDocumentModel.Destinations()
	{
		return this.Outline();
	}

	public AttachmentList Destinations()
	{
		return Processing;
	}

	AttachmentList IDocumentModel.Attachments()
	{
		return this.Destinations();
	}

	/// <summary>
	/// Returns null until SetExecution has been called.
	/// </summary>
	public OperatorBase Forms()
	{
		return execution;
	}

	public void SetExecution(OperatorBase document)
	{
		execution = document;
	}

	/// <summary>
	/// Finish runs only when IsReady is true. Any exception from Add or Finish, including a null
	/// action from Add, is rethrown as ObjectFormatException with the original as inner exception.
	/// </summary>
	public void Execute(ActionEvent triggerEvent)
	{
		try {
			PostScriptObject action = Add(triggerEvent);
			if (action.IsReady())
			{
				this.Finish(action);
			}
		}
		catch (System.Exception e) {
			throw new ObjectFormatException("Symbols.Error_Unknown", e);
		}
	}

	void IDocumentModel.Add(ActionEvent triggerEvent)
	{
		this.Execute(triggerEvent);
	}

	protected void EnsureRegistered(string currentMethodName)
	{
		bool lockTaken = false;
		object syncRoot = null;
		// No separator is used, so type "A.B" and method "Run" give "A.BRun".
		string registerName = this.GetType().FullName + currentMethodName;
		// This unlocked check skips the lock for known names. The second check inside the lock
		// stops Hashtable.Add throwing on a duplicate key.
		if (registeredMethods.Contains(registerName))
		{
			return;
		}
		try
		{
			System.Threading.Monitor.Enter(syncRoot = syncObject, ref lockTaken);
			if (!registeredMethods.Contains(registerName))
			{
				registeredMethods.Add(registerName, currentMethodName);
				this.Log.Write(string.Format("license key verified method={0}", currentMethodName));
			}
		}
		finally
		{
			if (lockTaken)
				System.Threading.Monitor.Exit(syncRoot);
		}
	}

	public delegate void CompletionCallback();

	protected Placeholder Components;
	protected CatalogRef Configuration;
	protected OutlineNode State;
	protected AnnotationList Drawing;
	protected FormList Forms2;
	protected AttachmentList Processing;
	protected Logger Log;
	private OperatorBase execution;
	/// <summary>
	/// Static, so names registered by any instance or subclass count for all.
	/// </summary>
	private static IDictionary registeredMethods;
	private object syncObject = new object();

	static ObjectHandler()
	{
		registeredMethods = new Hashtable();
	}
}
