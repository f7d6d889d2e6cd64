/*
 * Action that jumps to a destination, given directly or built from a page. Initialize adds a type
 * entry and a change handler on the dictionary. The handler writes the current destination
 * whenever the dictionary reports a change, so the Destination setter itself writes nothing.
 */
using System;
using LanvoDex.General;

namespace LanvoDex.Actions
{
	public class PdfGoToAction : PdfAction
	{
		public PdfGoToAction(PdfDestination destination)
		{
			if (destination == null)
			{
				throw new ArgumentNullException(PdfNamedAction.DecodeString("", 3));
			}
			this.destination = destination;
		}

		public PdfGoToAction(PdfNewPage page)
		{
			if (page == null)
			{
				throw new ArgumentNullException(PdfNamedAction.DecodeString("", 8));
			}
			this.destination = new PdfDestination((PdfPageBase)page);
		}

		public PdfDestination Destination
		{
			get
			{
				return this.destination;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException(PdfNamedAction.DecodeString("", 10));
				}
				if (value == this.destination)
				{
					return;
				}
				this.destination = value;
			}
		}

		/// <summary>
		/// Runs from the base constructor before this constructor body assigns destination, so the
		/// destination entry is written later by the change handler rather than here.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();
			base.Dictionary.AddChanged(new DocumentEventHandler(this.OnDictionaryChanged));
			base.Dictionary.SetOrRemove(PdfNamedAction.DecodeString("", 2), new PdfName(PdfNamedAction.DecodeString("", 2)));
		}

		private void OnDictionaryChanged(object sender, DocumentEventArgs e)
		{
			// Rewritten on every change, so the dictionary reflects the destination current at
			// that moment.
			base.Dictionary.SetProvider(PdfNamedAction.DecodeString("", 1), this.destination);
		}

		private PdfDestination destination;
	}
}
