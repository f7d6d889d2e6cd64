/*
 * Keeps a lazily created SeriesStyle root, one shared DataLabelDefaults and DataLabel objects
 * keyed by index. Register replaces any label already stored at the same index.
 */
using System.Collections;

namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes
{
	internal class ObjectRegistry
	{
		public SeriesStyle Root()
		{
			if (this.root == null)
			{
				this.root = new SeriesStyle();
			}
			return this.root;
		}

		internal DataLabelDefaults Options()
		{
			return this.options;
		}

		internal void Register(DataLabel A_0)
		{
			this.labels[A_0.GetIndex()] = A_0;
		}

		internal DataLabel GetOrCreate(int A_0)
		{
			// Hashtable returns null for an absent key, so the label is created the first time
			// index A_0 is asked for, and later calls return that same object.
			if (this.labels[A_0] == null)
			{
				DataLabel dataLabel = new DataLabel(this.options);
				dataLabel.SetIndex(A_0);
				this.labels[A_0] = dataLabel;
			}
			return (DataLabel)this.labels[A_0];
		}

		private readonly DataLabelDefaults options = new DataLabelDefaults();

		private SeriesStyle root;

		private readonly Hashtable labels = new Hashtable();
	}
}
