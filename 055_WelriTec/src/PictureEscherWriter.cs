using System;
using System.IO;
using WelriTec.Core.DataStreamParser.Escher;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

/// <summary>
/// The Escher part for image.
/// </summary>
internal class PictureEscherWriter
{
    #region fields
    private const int HeaderSize = 68;

    MemoryStream _stream;
    FieldData _blipStoreEntry = new FieldData();
    #endregion

    #region ctor
    internal PictureEscherWriter(MemoryStream stream)
    {
        this._stream = stream;
    }

    #endregion

    #region attrs
    /// <summary>
    /// Gets the stream.
    /// </summary>
    /// <value>The stream.</value>
    internal MemoryStream DataStream
    {
        get { return _stream; }
    }
    /// <summary>
    /// Gets the picture header.
    /// </summary>
    /// <value>The picture header.</value>
    internal FieldData Header
    {
        get { return _blipStoreEntry; }
    }
    #endregion

    #region methods
    /// <summary>
    /// Serializes <see cref="DocPicture"/> shape to the Escher part.
    /// </summary>
    /// <param name="docPic">The DocPicture shape.</param>
    /// <param name="height">The picture height.</param>
    /// <param name="width">The picture width.</param>
    /// <returns>
    ///  The position in the stream after the written data.
    /// </returns>
    internal int WritePicture(DocPicture docPic, int height, int width)
    {
        if (!docPic.PictureShape.PictureData.ImageData.IsEmpty)
        {
            _blipStoreEntry = docPic.PictureShape.PictureData.Header;
        }

        _blipStoreEntry.SetExtents(height, width, docPic.HeightScale, docPic.WidthScale);
        _blipStoreEntry.Reserved = 0;
        _blipStoreEntry.MappingMode = 100;
        _blipStoreEntry.Kind = 8;

        EscherContainer container = new EscherContainer(docPic.Document);
        container.AddPicture(docPic);

        long startOffset = DataStream.Position;
        DataStream.Position += HeaderSize;

        container.Write(DataStream);

        int endOffset = (int)DataStream.Position;
        _blipStoreEntry.DataLength = (int)(endOffset - startOffset);
        _blipStoreEntry.HeaderLength = HeaderSize;

        DataStream.Position = startOffset;

        _blipStoreEntry.Write(DataStream);
        //set ms to the end of stream
        DataStream.Position = (long)endOffset;

        return endOffset;
    }

    /// <summary>
    /// Writes a stored picture record to the Escher part.
    /// </summary>
    /// <param name="record">The picture record.</param>
    /// <returns>The position in the stream after the written data.</returns>
    internal int WriteShapeRecord(PictureRecord record)
    {
        EscherContainer container = record.Container;
        if (container != null)
        {
            if (record.Header.HeaderLength != HeaderSize)
            {
                record.Header.Write(DataStream);
                container.Write(DataStream);
            }
            else
            {
                long startOffset = DataStream.Position;
                DataStream.Position += HeaderSize;

                container.Write(DataStream);

                int endOffset = (int)DataStream.Position;
                record.Header.DataLength = (int)(endOffset - startOffset);
                record.Header.HeaderLength = HeaderSize;
                DataStream.Position = startOffset;

                record.Header.Write(DataStream);
                DataStream.Position = (long)endOffset;
            }
        }
        else if (record.Header != null && record.Data != null)
        {
            long startOffset = DataStream.Position;
            DataStream.Position += HeaderSize;

            BinaryWriter writer = new BinaryWriter(DataStream);
            writer.Write(record.Data);

            int endOffset = (int)DataStream.Position;
            record.Header.DataLength = (int)(endOffset - startOffset);
            record.Header.HeaderLength = HeaderSize;
            DataStream.Position = startOffset;

            record.Header.Write(DataStream);
            DataStream.Position = (long)endOffset;
        }

        return (int)DataStream.Position;
    }

    internal int WriteShape(ShapeObject shape, WordWriterBase writer)
    {
        //Inline Escher for 'StandardToDummy' hasn't changed the default behavior, this is for Word2Pdf.
        if (shape.IsNeedDummyWhenInline)
        {
            return CreateInlineEscherAutoShapeForShapeToDummy(shape, writer);
        }
        else
        {
            return CreateInlineEscherAutoShapeForShape(shape, writer);
        }
    }

    private int CreateInlineEscherAutoShapeForShape(ShapeObject shape, WordWriterBase writer)
    {
        _blipStoreEntry = new FieldData(shape);

        EscherContainer spContainer = writer.CreateShapeContainer(shape, EscherShapeKind.InlineReal);

        //write the EscherContainerRecord to the stream
        long startOffset = DataStream.Position;
        DataStream.Position += HeaderSize;

        spContainer.Write(DataStream);

        int endOffset = (int)DataStream.Position;
        _blipStoreEntry.DataLength = (int)(endOffset - startOffset);
        _blipStoreEntry.HeaderLength = HeaderSize;
        DataStream.Position = startOffset;

        _blipStoreEntry.Write(DataStream);
        DataStream.Position = (long)endOffset;

        return endOffset;
    }

    /// <summary>
    /// generate Escher for Inline SpContainer
    /// </summary>
    /// <param name="shape">The shape.</param>
    /// <param name="writer">The document writer.</param>
    /// <returns>The position in the stream after the written data.</returns>
    private int CreateInlineEscherAutoShapeForShapeToDummy(ShapeObject shape, WordWriterBase writer)
    {
        _blipStoreEntry = new FieldData(shape);
        EscherContainer spContainer = new EscherContainer(shape.Document);
        EscherShape sp = new EscherShape(shape.Document);

        sp.ShapeId = shape.Id;
        sp.ShapeType = EscherShapeType.msosptPictureFrame;
        sp.IsBackGroundShape = true;
        sp.IsHaveAnchor = true;
        spContainer.Children.Add(sp);

        PropertyTable fOPT = new PropertyTable(shape.Document);
        SecondaryPropertyTable secondaryOPT = new SecondaryPropertyTable(shape.Document);

        //copy FOPT properties except for shape type
        shape.SetFOPT(fOPT.Properties, secondaryOPT.Properties, sp.ShapeType);

        //for ShapeToDummy Escher
        if (!fOPT.Properties.ContainsKey(127))
        {
            EscherProperty lockProperty = new EscherProperty(127, false, 20971840u);
            fOPT.Properties.Add(lockProperty);
        }
        if (!secondaryOPT.Properties.ContainsKey(1343))
        {
            EscherProperty groupProperty = new EscherProperty(1343, false, 65537u);
            secondaryOPT.Properties.Add(groupProperty);
        }

        if (fOPT.Properties.Count > 0)
        {
            spContainer.Children.Add(fOPT);
        }
        if (secondaryOPT.Properties.Count > 0)
        {
            spContainer.Children.Add(secondaryOPT);
        }

        ClientAnchor2 childAnchor = new ClientAnchor2(shape.Document);
        childAnchor.SetRect(writer.GetShapeRect(shape, true));
        childAnchor.SetFlags(EscherClientAnchorFlags.Inline);
        spContainer.Children.Add(childAnchor);

        //write the EscherContainerRecord to the stream
        long startOffset = DataStream.Position;
        DataStream.Position += HeaderSize;//reserve the space for the picture header

        spContainer.Write(DataStream);

        int endOffset = (int)DataStream.Position;//the end of spContainer
        _blipStoreEntry.DataLength = (int)(endOffset - startOffset);
        _blipStoreEntry.HeaderLength = HeaderSize;
        DataStream.Position = startOffset;//set the position to the start of container record

        _blipStoreEntry.Write(DataStream);
        DataStream.Position = (long)endOffset;

        return endOffset;
    }

    
    /// <summary>
    /// generate Escher for text box.
    /// </summary>
    /// <param name="fmt">TextBoxFormat</param>
    /// <returns>The position in the stream after the written data.</returns>
    internal int WriteTextBox(TextBoxFormat fmt)
    {
        EscherContainer spContainer = new EscherContainer(fmt.Document);
        spContainer.AddTextBox();

        int height = (int)Math.Round((double)(fmt.Height * 20f));
        int width = (int)Math.Round((double)(fmt.Width * 20f));
        _blipStoreEntry.SetExtents(height, width, 100F, 100F);
        //write the EscherContainerRecord to the stream
        long startOffset = (int)DataStream.Position;
        DataStream.Position += HeaderSize;

        spContainer.Write(DataStream);

        long endOffset = (int)DataStream.Position;
        _blipStoreEntry.DataLength = (int)(endOffset - startOffset);
        _blipStoreEntry.HeaderLength = HeaderSize;
        _blipStoreEntry.MappingMode = 100;
        _blipStoreEntry.Kind = 2;
        DataStream.Position = startOffset;

        _blipStoreEntry.Write(DataStream);
        DataStream.Position = endOffset;

        return (int)DataStream.Position;
    }

    #endregion
    
}
