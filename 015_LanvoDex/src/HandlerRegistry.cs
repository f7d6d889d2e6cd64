/*
 * Maps integer codes to Spacing2 handlers held in a Hashtable, keyed by each handler's Left value.
 * A lookup that misses builds a list of candidate keys by passing it through the resolvers chosen
 * at construction, then returns the first candidate that has a handler. GetOrDefault and FindById
 * fall back to the Fallback handler, then to the handler found for code 32, and throw only when
 * both are absent.
 */
using System;
using System.Collections;

internal partial class HandlerRegistry {
	private readonly ArrayList resolvers;

	private readonly Hashtable handlers = new Hashtable();

	private Spacing2 fallback;

	/// <summary>
	/// Resolver order is fixed here: BaseHandler always runs first, SymbolCodeMap is added only
	/// when the flag is set, and SymbolToUnicodeEncoding is added only on Unix.
	/// </summary>
	public HandlerRegistry(bool useSymbolCodes) {
		resolvers = new ArrayList();
		resolvers.Add(new BaseHandler());
		if (useSymbolCodes) {
			resolvers.Add(new SymbolCodeMap());
		}
		if (EnvironmentHelper.IsUnix()) {
			resolvers.Add(new SymbolToUnicodeEncoding());
		}
	}

	public Spacing2 this[int code] {
		get {
			Spacing2 handler = (Spacing2)handlers[code];
			if (handler == null) {
				// The candidate list starts with the code that just missed, so the first probe
				// repeats it; keys the resolvers add to the list are then tried in list order.
				foreach (int key in GetCandidateKeys(code)) {
					handler = (Spacing2)handlers[key];
					if (handler != null) {
						return handler;
					}
				}
				return null;
			}
			return handler;
		}
		set {
			handlers[code] = value;
		}
	}

	public int Count {
		get { return handlers.Count; }
	}

	public Spacing2 Fallback {
		get { return fallback; }
		set { fallback = value; }
	}

	public ICollection Values {
		get { return handlers.Values; }
	}

	private ArrayList GetCandidateKeys(int code) {
		ArrayList keys = new ArrayList();
		keys.Add(code);
		foreach (KeyResolver resolver in resolvers) {
			resolver.Resolve(keys);
		}
		return keys;
	}

	public void Register(Spacing2 handler) {
		// A second handler with the same Left replaces the first.
		handlers[handler.Left] = handler;
	}

	public Spacing2 GetOrDefault(int code) {
		Spacing2 handler = this[code];
		return handler ?? GetDefault();
	}

	public Spacing2 FindById(int id) {
		Spacing2 found = null;
		// Hashtable enumeration order is unspecified, so if several handlers share a Top, which
		// one is returned is not determined.
		foreach (Spacing2 value in handlers.Values) {
			if (value.Top == id) {
				found = value;
				break;
			}
		}
		return found ?? GetDefault();
	}

	private Spacing2 GetDefault() {
		Spacing2 handler = fallback;
		if (handler == null) {
			// Goes through the indexer, so a miss on 32 still tries the resolver candidates before
			// throwing.
			handler = this[32];
			return handler ?? throw new InvalidOperationException(Resources.RecursionNotSupported);
		}
		return handler;
	}
}
