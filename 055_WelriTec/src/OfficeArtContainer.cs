/*
 * Keeps a document's drawing data: shapes keyed by id in one table for the main text and one for
 * headers, blip store entries keyed by Guid, and an optional background shape. Load reads a
 * drawing group container from a stream region, registers the blips that carry data, then reads
 * drawing records and turns their shapes into the tables. Save discards the loaded records,
 * rebuilds a container and drawing list from the tables, renumbers shape ids into clusters and
 * writes everything back. Each drawing gets its own ShapeConverter and ShapeFactory for conversion
 * in either direction.
 */
using System;
using System.Collections;
using System.IO;
using WelriTec;
using WelriTec.Documents.Converters.BinaryDoc.evnelin;
using WelriTec.Fields;
using WelriTec.Fields.Shape;

internal class OfficeArtContainer
{
	/// <summary>
	/// Shape ids are handed out in blocks of this size, and each drawing's first id is a multiple
	/// of it.
	/// </summary>
	const int EscherStreamMaxChunkSize = 1024;

	internal static bool IsInitialized;

	readonly Document m_doc;
	readonly Hashtable m_mainShapes = new Hashtable();
	readonly Hashtable m_headerShapes = new Hashtable();
	readonly Hashtable m_blipStoreEntryById = new Hashtable();
	readonly EscherContext m_sctx;

	OfficeArtDggContainer m_dgg;
	DrawingRecordList m_drawings;
	ShapeObject m_shapeBg;


	internal OfficeArtContainer( Document doc, EscherContext sctx )
	{
		m_doc = doc;
		m_sctx = sctx;
	}

	internal ShapeBase GetShape( int spid, EscherDrawingType drawingType )
	{
		// Any drawing type other than Main or Header makes GetShapesByType throw; a missing spid
		// yields null from the Hashtable indexer.
		Hashtable shapes = GetShapesByType( drawingType );
		return (ShapeBase)shapes[ spid ];
	}

	internal void RemoveShape( int id, EscherDrawingType drawingType )
	{
		Hashtable shapes = GetShapesByType( drawingType );
		shapes.Remove( id );
	}

	internal void AddShape( ShapeBase shape, EscherDrawingType drawingType )
	{
		Hashtable shapes = GetShapesByType( drawingType );
		// Hashtable.Add throws if a shape with the same Id is already stored.
		shapes.Add( shape.Id, shape );
	}

	internal void Load( BinaryReader reader, int escherDelayStmPos, int escherDelayStmLen,
		BinaryReader reader2 )
	{
		// A zero length means there is no drawing data, so the tables stay empty and m_dgg stays
		// null.
		if( escherDelayStmLen == 0x00 )
			return;

		reader.BaseStream.Position = escherDelayStmPos;
		int containerRecordEndPostion = escherDelayStmPos + escherDelayStmLen;

		m_dgg = (OfficeArtDggContainer)RecordReader.Read( reader, m_sctx );
		// The delay stream is read from the second reader only after the container itself has been
		// read.
		m_dgg.ReadDelayStream( reader2 );

		if( m_dgg.BStoreContainer != null )
		{
			// The cast in foreach requires every store child to be a BitmapBlipRecord; entries
			// without a blip are skipped because AddRecord keys on Blip.Uid.
			foreach( BitmapBlipRecord child in m_dgg.BStoreContainer.Children )
			{
				if( child.Blip != null )
					AddRecord( child );
			}
		}

		m_drawings = new DrawingRecordList();

		// Each drawing record is preceded by one byte giving its drawing type, and the loop runs
		// to the end of the region given by position plus length.
		while( reader.BaseStream.Position < containerRecordEndPostion )
		{
			byte drawingTypeByte = reader.ReadByte();
			EscherDrawingType drawingType = (EscherDrawingType)drawingTypeByte;

			OfficeArtContent content = (OfficeArtContent)RecordReader.Read( reader, m_sctx );
			content.DrawingType = drawingType;
			m_drawings.Add( content );
		}

		// Shapes are converted only after every drawing record has been read.
		foreach( OfficeArtContent content in m_drawings )
			ReadFrom( content );
	}

	internal void AddRecord( BitmapBlipRecord child )
	{
		// A later entry with the same Uid replaces the earlier one.
		m_blipStoreEntryById[ child.Blip.Uid ] = child;
	}

	internal BitmapBlipRecord GetRecord( Guid id )
	{
		return (BitmapBlipRecord) m_blipStoreEntryById[ id ];
	}

	internal int Save( BinaryWriter writer, BinaryWriter writer2, bool hasHeaders )
	{
		// With no shapes and no background nothing is written, 0 is returned, and the previously
		// loaded records are kept.
		if( IsNeedWrite == false )
			return 0x00;

		m_dgg = OfficeArtDggContainer.Create();
		m_drawings = new DrawingRecordList();

		WriteShapes( EscherDrawingType.Main );

		if( hasHeaders )
			WriteShapes( EscherDrawingType.Header );

		m_dgg.WriteDelayStream( writer2 );
		m_dgg.ComputeSize();
		// Must run after all drawings are built, because it assigns the shape ids and clusters
		// that WriteAllRecords then writes.
		UpdateClusters();

		return WriteAllRecords( writer );
	}

	void WriteShapes( EscherDrawingType drawingType )
	{
		OfficeArtContent content = OfficeArtContent.Create( drawingType );
		ShapeList2 shapeList = new ShapeList2();

		ShapeConverter converter = new ShapeConverter( m_doc, m_dgg.BStoreContainer, shapeList, m_sctx );
		ShapeFactory factory = new ShapeFactory( converter );
		Hashtable shapes = GetShapesByType( drawingType );

		ShapeBase[] arrShapes = Sort( shapes );

		GroupContainerRecord group = content.GroupContainer;

		for( int i = 0; i < arrShapes.Length; i++ )
			group.Children.Add( factory.Write( arrShapes[ i ], EscherShapeKind.Top ) );

		// The background goes only into the main drawing, as a container beside the group rather
		// than inside it.
		if( drawingType == EscherDrawingType.Main && m_shapeBg != null )
		{
			ShapeContainerRecord bgContainer = factory.WriteContainer( m_shapeBg,
				EscherShapeKind.Background );
			content.Children.Add( bgContainer );
		}

		// The converter fills shapeList while shapes are written, and it is added only when
		// non-empty.
		if( shapeList.Count > 0 )
			content.Children.Add( shapeList );

		m_drawings.Add( content );
	}

	static ShapeBase[] Sort( Hashtable shapeList )
	{
		int i = 0;
		ShapeBase[] shapes = new ShapeBase[shapeList.Count];
		foreach( ShapeBase shape in shapeList.Values )
			shapes[ i++ ] = shape;

		Array.Sort( shapes, new ShapeZOrderComparer() );
		return shapes;
	}

	void UpdateClusters()
	{
		DrawingGroupRecord drawingGroup = m_dgg.DrawingGroup;

		drawingGroup.Clusters.Clear();

		int savedShapes = 0x00;
		foreach( OfficeArtContent content in m_drawings )
		{
			// For example, the first drawing starts at 1024; if its last id is 1030, idCount is 7
			// and one cluster of 7 is added, so the next drawing starts at 2048. A drawing
			// spanning 1500 ids gets clusters of 1024 and 476.
			content.GroupContainer.Group.ShapeId = ( drawingGroup.Clusters.Count + 1 ) * EscherStreamMaxChunkSize;
			content.UpdateShapeIds();

			int idCount = content.Dg.LastShapeId - content.GroupContainer.Group.ShapeId + 1;
			while( idCount > 0 )
			{
				int clusterSize = Math.Min( idCount, EscherStreamMaxChunkSize );
				drawingGroup.Clusters.Add( new DrawingBlock( content.Dg.DrawingId, clusterSize ) );
				idCount -= clusterSize;
			}

			savedShapes += content.Dg.ShapeCount;
			drawingGroup.DrawingsSaved++;
		}

		drawingGroup.ShapesSaved = savedShapes;
		drawingGroup.MaxShapeId = ( drawingGroup.Clusters.Count + 1 ) * EscherStreamMaxChunkSize + 2;
	}

	int WriteAllRecords( BinaryWriter writer )
	{
		// The return value is the byte count written from this starting position.
		int size = (int)writer.BaseStream.Position;
		m_dgg.Write( writer );
		foreach( OfficeArtContent content in m_drawings )
		{
			writer.Write( (byte)content.DrawingType );
			content.Write( writer );
		}
		return (int)writer.BaseStream.Position - size;
	}

	void ReadFrom( OfficeArtContent content )
	{
		ShapeConverter converter = new ShapeConverter( m_doc, m_dgg.BStoreContainer, content.ShapeList, m_sctx );
		ShapeFactory factory = new ShapeFactory( converter );
		Hashtable shapeById = GetShapesByType( content.DrawingType );

		for( int i = 0; i < content.ChildCount; i++ )
		{
			EscherRecord child = content.GetChild( i );
			EscherRecordType recordType = child.Header.Type;

			switch( recordType )
			{
				case EscherRecordType.ShapeGroupContainer:
					GroupContainerRecord group = (GroupContainerRecord)child;
					// Only a non-deleted patriarch group contributes shapes; other record types
					// not listed below throw.
					if( group.Group.IsPatriarch && !group.Group.IsDeleted )
						ReadGroup( group, factory, shapeById );
					break;
				case EscherRecordType.ShapeContainer:
					ShapeContainerRecord shapeContainer = (ShapeContainerRecord)child;
					if( shapeContainer.ShapeRecord.IsBackground && !shapeContainer.ShapeRecord.IsDeleted )
						m_shapeBg = factory.Read( shapeContainer );
					break;
				case EscherRecordType.SolverContainer:
				case EscherRecordType.Dg:
				case EscherRecordType.RegroupItems:
					break;
				default:
					throw new InvalidOperationException();
			}
		}
	}

	static void ReadGroup( GroupContainerRecord group, ShapeFactory factory, Hashtable shapeById )
	{
		// Child 0 is skipped, so the first shape read gets ZOrder 0, and a repeated id overwrites
		// the earlier shape.
		for( int i = 1; i < group.ChildCount; i++ )
		{
			EscherRecord2 child = (EscherRecord2)group.GetChild( i );
			ShapeBase shape = factory.Read( (EscherRecord)child );
			shape.ZOrder = i - 1;
			shapeById[ shape.Id ] = shape;
		}
	}


	private Hashtable GetShapesByType( EscherDrawingType type )
	{
		switch( type )
		{
			case EscherDrawingType.Main:
				return m_mainShapes;
			case EscherDrawingType.Header:
				return m_headerShapes;
			default:
				throw new InvalidOperationException();
		}
	}

	internal ShapeObject BackgroundShape
	{
		get { return m_shapeBg; }
		set { m_shapeBg = value; }
	}


	internal Document Document
	{
		get { return m_doc; }
	}

	internal OfficeArtDggContainer Container
	{
		get { return m_dgg; }
	}


	bool IsNeedWrite
	{
		get
		{
			return m_shapeBg != null ||
				m_mainShapes.Count > 0 ||
				m_headerShapes.Count > 0;
		}
	}
}
