/*
 * Drawing group record holding a version, a shape count, a drawing count and a list of ID
 * clusters. These are read and written in that order as 32-bit integers, followed by each cluster.
 * A new record starts with no clusters and a shape count of 1.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using WelriTec;
using WelriTec.Core.Escher;

internal partial class DrawingGroupRecord : EscherRecord
	{
		[SpecialName]
		internal int DrawingCount()
		{
			return this.drawingCount;
		}

		[SpecialName]
		internal void DrawingCount(int value)
		{
			this.drawingCount = value;
		}

		[SpecialName]
		internal List<IdCluster> IdClusters()
		{
			return this.idClusters;
		}

		[SpecialName]
		internal int ShapeCount()
		{
			return this.shapeCount;
		}

		[SpecialName]
		internal void ShapeCount(int value)
		{
			this.shapeCount = value;
		}

		[SpecialName]
		internal int Version()
		{
			return this.version;
		}

		[SpecialName]
		internal void Version(int value)
		{
			this.version = value;
		}

		internal DrawingGroupRecord(Document document)
			: base(MSOFBT.msofbtDgg, 0, document)
		{
			this.idClusters = new List<IdCluster>();
			this.shapeCount = 1;
		}

		protected override void ReadBody(Stream stream)
		{
			this.version = BinaryStreamHelper.ReadInt32(stream);
			// The stored count is one more than the clusters that follow; for example, a stored 4
			// means three clusters, and a stored 0 or 1 reads none.
			int clusterCount = BinaryStreamHelper.ReadInt32(stream) - 1;
			this.shapeCount = BinaryStreamHelper.ReadInt32(stream);
			this.drawingCount = BinaryStreamHelper.ReadInt32(stream);
			for (int i = 0; i < clusterCount; i++)
			{
				this.idClusters.Add(new IdCluster(stream));
			}
		}

		protected override void WriteBody(Stream stream)
		{
			BinaryStreamHelper.WriteInt32(stream, this.version);
			// One is added back so that ReadBody's subtraction restores the cluster count, e.g.
			// three clusters are written as 4.
			BinaryStreamHelper.WriteInt32(stream, this.idClusters.Count + 1);
			BinaryStreamHelper.WriteInt32(stream, this.shapeCount);
			BinaryStreamHelper.WriteInt32(stream, this.drawingCount);
			for (int i = 0; i < this.idClusters.Count; i++)
			{
				IdCluster cluster = this.idClusters[i];
				cluster.Write(stream);
			}
		}

		internal override EscherRecord Duplicate()
		{
			DrawingGroupRecord copy = (DrawingGroupRecord)base.MemberwiseClone();
			// A fresh list keeps later adds or removes off the original, though its elements are
			// the same IdCluster values.
			copy.idClusters = new List<IdCluster>(this.idClusters.Count);
			for (int i = 0; i < this.idClusters.Count; i++)
			{
				copy.idClusters.Add(this.idClusters[i]);
			}
			copy.document = this.document;
			return copy;
		}
	}
