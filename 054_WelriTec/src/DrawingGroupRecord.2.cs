/*
 * Holds the body of a drawing-group (Dgg) Escher record: a maximum shape id, saved shape and
 * drawing counts, and a list of adz clusters. The two ᜀ overrides read and write the same order,
 * namely max id, cluster count plus one, shape count, drawing count, then each cluster. ᜄ renders
 * the header fields and every cluster as text after the base record's own text.
 */
using System.Text;
using System.IO;
using System.Collections;
using System;

	internal class DrawingGroupRecord : sprᯉ
	{
		internal DrawingGroupRecord() : base(WelriTec.Documents.Converters.BinaryDoc.evnelin.EscherRecordType.Dgg, 0)
		{
		}

		public override string ᜄ()
		{
			int key = 11;
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendFormat(WelriTec.BookmarkStart.b("", key), base.ᜄ());
			stringBuilder.AppendFormat(WelriTec.BookmarkStart.b("", key), new object[]
			{
				this.maxShapeId,
				this.clusters.Count,
				this.savedShapeCount,
				this.savedDrawingCount
			});
			for (int num = 0; num < this.clusters.Count; num++)
			{
				stringBuilder.AppendFormat(WelriTec.BookmarkStart.b("", key), this.clusters[num].ToString());
			}
			return stringBuilder.ToString();
		}

		protected override void ᜀ(BinaryReader A_0)
		{
			this.maxShapeId = A_0.ReadInt32();
			// The stored count is one more than the number of clusters, matching the Count + 1
			// that the writer emits; a stored 3 reads two adz entries, and a stored 0 or 1 reads
			// none.
			int num = A_0.ReadInt32() - 1;
			this.savedShapeCount = A_0.ReadInt32();
			this.savedDrawingCount = A_0.ReadInt32();
			for (int i = 0; i < num; i++)
			{
				adz value = new adz(A_0);
				this.clusters.Add(value);
			}
		}

		protected override void ᜀ(BinaryWriter A_0)
		{
			A_0.Write(this.maxShapeId);
			A_0.Write(this.clusters.Count + 1);
			A_0.Write(this.savedShapeCount);
			A_0.Write(this.savedDrawingCount);
			for (int num = 0; num < this.clusters.Count; num++)
			{
				// The cast throws if anything other than an adz was added through Clusters, since
				// that property exposes a plain ArrayList.
				adz adz = (adz)this.clusters[num];
				adz.ᜀ(A_0);
			}
		}

		internal int MaxShapeId
		{
			get
			{
				return this.maxShapeId;
			}
			set
			{
				this.maxShapeId = value;
			}
		}

		internal int SavedShapeCount
		{
			get
			{
				return this.savedShapeCount;
			}
			set
			{
				this.savedShapeCount = value;
			}
		}

		internal int SavedDrawingCount
		{
			get
			{
				return this.savedDrawingCount;
			}
			set
			{
				this.savedDrawingCount = value;
			}
		}

		internal ArrayList Clusters
		{
			get
			{
				return this.clusters;
			}
		}

		private int maxShapeId;

		private int savedShapeCount;

		private int savedDrawingCount;

		private ArrayList clusters = new ArrayList();
	}
