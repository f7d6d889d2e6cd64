/*
 * Holds the event actions of an annotation or field on one dictionary. Each setter stores the new
 * action and writes it under its key with SetProvider, skipping the write when the same instance
 * is set again. The internal constructor wraps an existing dictionary and reads the four script
 * actions back from it, so loading and later edits share one dictionary. GetElement returns that
 * same dictionary.
 */
using System.Text;

namespace LanvoDex.Actions
{
	public class PdfAnnotationActions : IAutomaticFieldCollection
	{
		/// <summary>
		/// Works on the empty dictionary from the field initializer, and no script actions are
		/// loaded.
		/// </summary>
		public PdfAnnotationActions()
		{
		}

		/// <summary>
		/// The given dictionary replaces the one from the field initializer before loading, which
		/// the readonly field allows inside a constructor.
		/// </summary>
		internal PdfAnnotationActions(PdfDictionary dictionary)
		{
			this.dictionary = dictionary;
			this.LoadJavaScriptActions();
		}

		/// <summary>
		/// Each of the four script fields is filled from its key, and a field stays null when the
		/// lookup finds nothing usable.
		/// </summary>
		private void LoadJavaScriptActions()
		{
			this.calculate = this.ReadJavaScriptAction(PdfNamedAction.DecodeString("", 5));
			this.validate = this.ReadJavaScriptAction(PdfNamedAction.DecodeString("", 5));
			this.keyPressed = this.ReadJavaScriptAction(PdfNamedAction.DecodeString("", 5));
			this.format = this.ReadJavaScriptAction(PdfNamedAction.DecodeString("", 5));
		}

		/// <summary>
		/// Follows a reference from the key to an action dictionary, then reads the script entry
		/// inside it. That entry is either a reference to a content stream, a reference to a
		/// string, or a direct string. Returns null when the key is absent, its value is not a
		/// reference, or the target is not a dictionary.
		/// </summary>
		private PdfJavaScriptAction ReadJavaScriptAction(string key)
		{
			PdfJavaScriptAction result = null;
			PdfName name = new PdfName(key);
			if (!this.dictionary.HasKey(name))
			{
				return result;
			}
			// Only indirect values are followed, so a dictionary stored directly under the key
			// yields null.
			PdfReference reference = this.dictionary.GetValue(name) as PdfReference;
			if (!(reference != null))
			{
				return result;
			}
			PdfDictionary actionDictionary = reference.ResolvedObject as PdfDictionary;
			if (actionDictionary == null)
			{
				return result;
			}
			reference = actionDictionary.GetValue(new PdfName(PdfNamedAction.DecodeString("", 13))) as PdfReference;
			if (reference != null)
			{
				ContentStream stream = reference.ResolvedObject as ContentStream;
				if (stream != null)
				{
					// References inside the stream are resolved before its bytes are read.
					stream.ResolveReferences();
					// Each byte becomes one ASCII character, and Encoding.ASCII turns bytes above
					// 127 into '?'.
					result = new PdfJavaScriptAction(Encoding.ASCII.GetString(stream.DataBytes));
				}
				else
				{
					PdfString script = reference.ResolvedObject as PdfString;
					result = new PdfJavaScriptAction(script.ReadText());
				}
			}
			else
			{
				PdfString script = actionDictionary.GetValue(new PdfName(PdfNamedAction.DecodeString("", 13))) as PdfString;
				result = new PdfJavaScriptAction(script.ReadText());
			}
			return result;
		}

		public PdfAction MouseEnter
		{
			get
			{
				return this.mouseEnter;
			}
			set
			{
				// The same-instance check avoids rewriting the entry; a null value is stored and
				// passed on to SetProvider like any other.
				if (this.mouseEnter == value)
				{
					return;
				}
				this.mouseEnter = value;
				this.dictionary.SetProvider(PdfNamedAction.DecodeString("", 13), this.mouseEnter);
			}
		}

		public PdfAction MouseLeave
		{
			get
			{
				return this.mouseLeave;
			}
			set
			{
				if (this.mouseLeave == value)
				{
					return;
				}
				this.mouseLeave = value;
				this.dictionary.SetProvider(PdfNamedAction.DecodeString("", 0), this.mouseLeave);
			}
		}

		public PdfAction MouseDown
		{
			get
			{
				return this.mouseDown;
			}
			set
			{
				if (this.mouseDown == value)
				{
					return;
				}
				this.mouseDown = value;
				this.dictionary.SetProvider(PdfNamedAction.DecodeString("", 0), this.mouseDown);
			}
		}

		public PdfAction MouseUp
		{
			get
			{
				return this.mouseUp;
			}
			set
			{
				if (this.mouseUp == value)
				{
					return;
				}
				this.mouseUp = value;
				this.dictionary.SetProvider(PdfNamedAction.DecodeString("", 18), this.mouseUp);
			}
		}

		public PdfAction GotFocus
		{
			get
			{
				return this.gotFocus;
			}
			set
			{
				if (this.gotFocus == value)
				{
					return;
				}
				this.gotFocus = value;
				this.dictionary.SetProvider(PdfNamedAction.DecodeString("", 10), this.gotFocus);
			}
		}

		public PdfAction LostFocus
		{
			get
			{
				return this.lostFocus;
			}
			set
			{
				if (this.lostFocus == value)
				{
					return;
				}
				this.lostFocus = value;
				this.dictionary.SetProvider(PdfNamedAction.DecodeString("", 13), this.lostFocus);
			}
		}

		/// <summary>
		/// Script setters follow the same pattern as the action setters above but hold
		/// PdfJavaScriptAction values, which the loader can also fill.
		/// </summary>
		public PdfJavaScriptAction Caculate
		{
			get
			{
				return this.calculate;
			}
			set
			{
				if (this.calculate == value)
				{
					return;
				}
				this.calculate = value;
				this.dictionary.SetProvider(PdfNamedAction.DecodeString("", 5), this.calculate);
			}
		}

		public PdfJavaScriptAction Validate
		{
			get
			{
				return this.validate;
			}
			set
			{
				if (this.validate == value)
				{
					return;
				}
				this.validate = value;
				this.dictionary.SetProvider(PdfNamedAction.DecodeString("", 16), this.validate);
			}
		}

		public PdfJavaScriptAction KeyPressed
		{
			get
			{
				return this.keyPressed;
			}
			set
			{
				if (this.keyPressed == value)
				{
					return;
				}
				this.keyPressed = value;
				this.dictionary.SetProvider(PdfNamedAction.DecodeString("", 10), this.keyPressed);
			}
		}

		public PdfJavaScriptAction Format
		{
			get
			{
				return this.format;
			}
			set
			{
				if (this.format == value)
				{
					return;
				}
				this.format = value;
				this.dictionary.SetProvider(PdfNamedAction.DecodeString("", 18), this.format);
			}
		}

		internal PdfDictionary Dictionary
		{
			get
			{
				return this.dictionary;
			}
		}

		/// <summary>
		/// Returns the instance the setters write to, so entries set earlier are already present in
		/// it.
		/// </summary>
		IStatusHolder IAutomaticFieldCollection.GetElement()
		{
			return this.dictionary;
		}

		/// <summary>
		/// Readonly, so after construction the setters and the loader work on one dictionary per
		/// instance.
		/// </summary>
		private readonly PdfDictionary dictionary = new PdfDictionary();

		/// <summary>
		/// Backing fields hold what was last set or loaded; the mouse and focus actions are only
		/// ever set, never read back from a dictionary.
		/// </summary>
		private PdfAction mouseEnter;

		private PdfAction mouseLeave;

		private PdfAction mouseDown;

		private PdfAction mouseUp;

		private PdfAction gotFocus;

		private PdfAction lostFocus;

		private PdfJavaScriptAction calculate;

		private PdfJavaScriptAction validate;

		private PdfJavaScriptAction keyPressed;

		private PdfJavaScriptAction format;
	}
}
