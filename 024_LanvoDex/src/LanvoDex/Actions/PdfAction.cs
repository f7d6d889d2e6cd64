/*
 * Abstract base for actions. Each action owns a dictionary that the base and derived Initialize
 * methods fill with entries. NextAction chains another action into that dictionary by reference,
 * and GetElement hands the same dictionary out.
 */
using System;

namespace LanvoDex.Actions
{
	public abstract class PdfAction : IAutomaticFieldCollection
	{
		/// <summary>
		/// Field initializers of this class and of subclasses run before this body, but subclass
		/// constructor bodies do not, so an Initialize override sees subclass fields at their
		/// initializer values.
		/// </summary>
		protected PdfAction()
		{
			this.Initialize();
		}

		public PdfAction NextAction
		{
			get
			{
				return this.nextAction;
			}
			set
			{
				// Null is rejected, and assigning the same instance leaves the dictionary
				// untouched. Otherwise the entry is rewritten as a one-element array referencing
				// the action.
				if (value == null)
				{
					throw new ArgumentNullException(PdfNamedAction.DecodeString("", 11));
				}
				if (this.nextAction == value)
				{
					return;
				}
				this.nextAction = value;
				this.Dictionary.SetArray(PdfNamedAction.DecodeString("", 11), new IStatusHolder[] { new PdfReference(this.nextAction) });
			}
		}

		internal PdfDictionary Dictionary
		{
			get
			{
				return this.dictionary;
			}
		}

		protected virtual void Initialize()
		{
			this.Dictionary.SetOrRemove(PdfNamedAction.DecodeString("", 3), new PdfName(PdfNamedAction.DecodeString("", 3)));
		}

		IStatusHolder IAutomaticFieldCollection.GetElement()
		{
			return this.dictionary;
		}

		private PdfAction nextAction;

		private PdfDictionary dictionary = new PdfDictionary();
	}
}
