/*
 * Turns the stored source items into action entries, one per item in array order; GetActionItems
 * always returns an empty array.
 */
using System.Collections;
using LanvoDex.Actions;

	internal class NamedActionBuilder : ActionBase2
	{
		private SourceItem[] items;
		public NamedActionBuilder(SourceItem[] A_0)
		{
		    this.items = A_0;
		}
		
		public ActionItem[] GetActionItems()
		{
			return new ActionItem[0];
		}
		
		public ActionEntry[] BuildActions()
		{
			ArrayList entries = new ArrayList();
			foreach (SourceItem item in this.items)
			{
				// Each item must also be an ActionBase2, or this cast throws.
				entries.Add(new ActionEntry(PdfNamedAction.b("", 0), (ActionBase2)item));
			}
			return (ActionEntry[])entries.ToArray(typeof(ActionEntry));
		}
	}
