/*
 * Hands out helper objects built on one RenderContext, each created on its first request and
 * cached in a field so later calls return the same instance. The context comes from the
 * constructor and is passed to every helper's constructor. Nothing is built until its accessor
 * runs, so a host never asked for Exporter never constructs one. Logger and Auditor share the type
 * spr1516 and differ only by the flag passed in.
 */
using System.Runtime.CompilerServices;

internal class LazyComponentHost
{
	/// <summary>
	/// Set once in the constructor and shared by every helper this host creates; it is forwarded to
	/// each of them unchecked.
	/// </summary>
	private readonly RenderContext context;

	/// <summary>
	/// Each field below stays null until its accessor first runs, so a null field only means that
	/// helper has not been asked for yet.
	/// </summary>
	private spr5704 primaryWriter;

	private spr5157 reader;

	private spr757 serializer;

	private ReferenceBinder formatter;

	private spr4095 validator;

	private spr258 resolver;

	private ThemedLineStyleTable translator;

	private spr1516 logger;

	private spr1516 auditor;

	private spr7372 router;

	private spr5736 secondaryWriter;

	private spr1407 dispatcher;

	private spr2989 scheduler;

	private spr7617 mapper;

	private spr5147 parser;

	private spr423 encoder;

	private TextStyleTable tokenizer;

	private BackgroundStyleTable loader;

	private spr3891 binder;

	private spr6653 renderer;

	private spr7235 exporter;

	private spr2843 importer;

	/// <summary>
	/// Field initializers run before the constructor body, so this is computed from 5.0 once per
	/// host and does not depend on the context.
	/// </summary>
	internal readonly float Interval = MathUtil.qrx(5.0);

	[SpecialName]
	internal spr5736 SecondaryWriter()
	{
		// Same check-then-create pattern as every accessor below: built on the first call, reused
		// afterwards.
		if (secondaryWriter == null)
		{
			secondaryWriter = new spr5736(context);
		}
		return secondaryWriter;
	}

	[SpecialName]
	internal spr5704 PrimaryWriter()
	{
		if (primaryWriter == null)
		{
			primaryWriter = new spr5704(context);
		}
		return primaryWriter;
	}

	[SpecialName]
	internal spr5157 Reader()
	{
		if (reader == null)
		{
			reader = new spr5157(context);
		}
		return reader;
	}

	[SpecialName]
	internal spr757 Serializer()
	{
		if (serializer == null)
		{
			serializer = new spr757(context);
		}
		return serializer;
	}

	[SpecialName]
	internal ReferenceBinder Formatter()
	{
		if (formatter == null)
		{
			formatter = new ReferenceBinder(context);
		}
		return formatter;
	}

	[SpecialName]
	internal spr4095 Validator()
	{
		if (validator == null)
		{
			validator = new spr4095(context);
		}
		return validator;
	}

	[SpecialName]
	internal spr258 Resolver()
	{
		if (resolver == null)
		{
			resolver = new spr258(context);
		}
		return resolver;
	}

	[SpecialName]
	internal ThemedLineStyleTable Translator()
	{
		if (translator == null)
		{
			translator = new ThemedLineStyleTable(context);
		}
		return translator;
	}

	[SpecialName]
	internal spr1516 Logger()
	{
		if (logger == null)
		{
			// Built with false, while Auditor builds a separate spr1516 with true; the two live in
			// different fields and never share an instance.
			logger = new spr1516(context, false);
		}
		return logger;
	}

	[SpecialName]
	internal spr1516 Auditor()
	{
		if (auditor == null)
		{
			auditor = new spr1516(context, true);
		}
		return auditor;
	}

	[SpecialName]
	internal spr7372 Router()
	{
		if (router == null)
		{
			router = new spr7372(context);
		}
		return router;
	}

	[SpecialName]
	internal spr1407 Dispatcher()
	{
		if (dispatcher == null)
		{
			dispatcher = new spr1407(context);
		}
		return dispatcher;
	}

	[SpecialName]
	internal spr2989 Scheduler()
	{
		if (scheduler == null)
		{
			scheduler = new spr2989(context);
		}
		return scheduler;
	}

	[SpecialName]
	internal spr7617 Mapper()
	{
		if (mapper == null)
		{
			mapper = new spr7617(context);
		}
		return mapper;
	}

	[SpecialName]
	internal spr5147 Parser()
	{
		if (parser == null)
		{
			parser = new spr5147(context);
		}
		return parser;
	}

	[SpecialName]
	internal spr423 Encoder()
	{
		if (encoder == null)
		{
			encoder = new spr423(context);
		}
		return encoder;
	}

	[SpecialName]
	internal TextStyleTable Tokenizer()
	{
		if (tokenizer == null)
		{
			tokenizer = new TextStyleTable(context);
		}
		return tokenizer;
	}

	[SpecialName]
	internal BackgroundStyleTable Loader()
	{
		if (loader == null)
		{
			loader = new BackgroundStyleTable(context);
		}
		return loader;
	}

	[SpecialName]
	internal spr3891 Binder()
	{
		if (binder == null)
		{
			binder = new spr3891(context);
		}
		return binder;
	}

	[SpecialName]
	internal spr6653 Renderer()
	{
		if (renderer == null)
		{
			renderer = new spr6653(context);
		}
		return renderer;
	}

	[SpecialName]
	internal spr7235 Exporter()
	{
		if (exporter == null)
		{
			exporter = new spr7235(context);
		}
		return exporter;
	}

	[SpecialName]
	internal spr2843 Importer()
	{
		if (importer == null)
		{
			importer = new spr2843(context);
		}
		return importer;
	}

	internal LazyComponentHost(RenderContext A_0)
	{
		// Only the context is stored here; no helper is created yet.
		context = A_0;
	}
}
