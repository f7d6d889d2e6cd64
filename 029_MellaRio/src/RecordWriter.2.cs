internal class RecordWriter: BiffRecord{
  private System.Collections.ArrayList records;
  internal RecordWriter(){recordId=507;}
#if MELLARIO_SHEETSHAPE_UNUSED // writes the cell format SheetShape (out, reached by nothing built); called by no file
  internal void WriteRecords(SheetShape shape,bool setHeaderFlag,Workbook3 workbook){
    FontFormat font;
    LineFormat line;
    StyleEntry entry;
    ShapeBorders frames;
    ShapeBorderEdge format;
    int size,offset,rotation,level,placement;
    records=new System.Collections.ArrayList();
    size=6;
    if(shape.ExistingChildShapes()!=null&&shape.HasChange(NodeFlag.Font)){
      font=shape.ChildShapes();
      if(shape.HasChange(NodeFlag.FontColor))records.Add(BuildRecord(5,font.formatData,font.MeasuredWidth(),false,workbook));
      if(shape.HasChange(NodeFlag.FontName)&&font.FontName()!=null)records.Add(BuildRecord(24,font.FontName()));
      if(shape.HasChange(NodeFlag.FontWeight))records.Add(BuildRecord(25,(ushort)font.Weight));
      if(shape.HasChange(NodeFlag.FontFamily))records.Add(BuildRecord(26,(ushort)ByteCodec.ToCode(font.UnderlineKind())));
      if(shape.HasChange(NodeFlag.FontScript))records.Add(BuildRecord(27,(ushort)font.ScriptDirection));
      if(shape.ChildShapes().StyleName!=null)records.Add(BuildRecord(37,ByteCodec.ToCode(shape.ChildShapes().StyleName)));
      if(shape.HasChange(NodeFlag.FontItalic))records.Add(BuildRecord(28,font.IsItalic()));
      if(shape.HasChange(NodeFlag.FontOutline))records.Add(BuildRecord(29,font.IsStrikeout()));
      if(shape.HasChange(NodeFlag.FontPitch))records.Add(BuildRecord(35,font.FontFamily));
      if(shape.HasChange(NodeFlag.FontSize))records.Add(BuildRecord(36,font.HeightTwips));
    }
    if(shape.HasChange(NodeFlag.Text)){
      level=shape.Level();
      records.Add(BuildRecord(38,shape.Text()));
      records.Add(BuildRecord(41,(ushort)level));
    }
    if(shape.HasChange(NodeFlag.Placement)||shape.HasChange(NodeFlag.Background)||shape.HasChange(NodeFlag.Foreground)||shape.IsMirrored()){
      if(shape.IsMirrored()){
        entry=StyleEntry.FromCell(shape);
        line=entry.Key;
        records.Add(BuildRecord(3,line));
        if(line.Positions!=null){
          int count=line.Positions.Length;
          for(int i=0;i<count;i++)records.Add(BuildRecord(4,line.Positions[i],line.Ends()[i],workbook));
        }
      }else{
        placement=ByteCodec.ToCode(shape.Placement());
        if(shape.HasChange(NodeFlag.Placement))records.Add(BuildRecord(0,(byte)placement));
        if(shape.HasChange(NodeFlag.Background))records.Add(BuildRecord(1,shape.BackgroundFill,shape.GetBackgroundCode(),false,workbook));
        if(shape.HasChange(NodeFlag.Foreground))records.Add(BuildRecord(2,shape.ForegroundFill,shape.GetPlacementCode(),false,workbook));
      }
    }
    if(shape.HasChange(NodeFlag.Geometry)){
      records.Add(BuildRecord(15,(byte)ByteCodec.ToCode(shape.Category())));
      records.Add(BuildRecord(16,(byte)ByteCodec.ToKindCode(shape.Kind())));
      rotation=shape.Rotation();
      if(rotation<0)rotation=90-rotation;
      records.Add(BuildRecord(17,(byte)rotation));
      records.Add(BuildRecord(18,(ushort)shape.Transparency()));
      if(shape.Mode()==BorderStyle6.Single)records.Add(BuildRecord(19,(byte)1));
      else if(shape.Mode()==BorderStyle6.Double)records.Add(BuildRecord(19,(byte)2));
      records.Add(BuildRecord(20,shape.HasShadow()));
      records.Add(BuildRecord(22,shape.IsLinked()));
    }
    if(shape.HasChange(NodeFlag.Borders)&&shape.ExistingTextFrame()!=null){
      frames=shape.ExistingTextFrame();
      format=frames[BorderEdge.Top];
      if(shape.HasChange(NodeFlag.TopBorder))records.Add(BuildRecord(6,BorderEdge.Top,format,shape,false,workbook));
      format=frames[BorderEdge.Bottom];
      if(shape.HasChange(NodeFlag.BottomBorder))records.Add(BuildRecord(7,BorderEdge.Bottom,format,shape,false,workbook));
      format=frames[BorderEdge.Left];
      if(shape.HasChange(NodeFlag.LeftBorder))records.Add(BuildRecord(8,BorderEdge.Left,format,shape,false,workbook));
      format=frames[BorderEdge.Right];
      if(shape.HasChange(NodeFlag.RightBorder))records.Add(BuildRecord(9,BorderEdge.Right,format,shape,false,workbook));
      format=frames[BorderEdge.DiagonalUp];
      if(shape.HasChange(NodeFlag.DiagonalUpBorder))records.Add(BuildRecord(13,BorderEdge.DiagonalUp,format,shape,false,workbook));
      format=frames[BorderEdge.DiagonalDown];
      if(shape.HasChange(NodeFlag.DiagonalDownBorder))records.Add(BuildRecord(14,BorderEdge.DiagonalDown,format,shape,false,workbook));
    }
    if(shape.HasChange(NodeFlag.Protection)){
      records.Add(BuildRecord(43,shape.IsEditable()));
      records.Add(BuildRecord(44,shape.IsEnabled()));
    }
    foreach(byte[] record in records)size+=record.Length;
    payload=new byte[size];
    if(setHeaderFlag)payload[0]=64;
    offset=2;
    if(!shape.IsAutoSized())payload[1]=128;
    offset+=2;
    System.Array.Copy((System.Array)System.BitConverter.GetBytes(records.Count),0,(System.Array)payload,offset,2);
    offset+=2;
    foreach(byte[] record in records){
      System.Array.Copy((System.Array)record,0,(System.Array)payload,offset,record.Length);
      offset+=record.Length;
    }
  }
#endif
  private byte[]BuildRecord(int code,double value,ColorValue2 color,Workbook3 workbook)
  {
    byte[]a=new byte[22];
    System.Array.Copy((System.Array)System.BitConverter.GetBytes((ushort)code),0,(System.Array)a,0,2);
    a[2]=22;
    System.Array.Copy((System.Array)System.BitConverter.GetBytes((double)value),0,(System.Array)a,6,8);
    WriteCellValue(a,14,color,64,workbook);
    return a;
  }
#if MELLARIO_SHEETSHAPE_UNUSED // its one caller RecordWriter.WriteRecords (the writer of the cell format SheetShape, out) is under #if
  private byte[]BuildRecord(int code,LineFormat line)
  {
    int key=6;
    byte[]a=new byte[48];
    System.Array.Copy((System.Array)System.BitConverter.GetBytes((ushort)code),0,(System.Array)a,0,2);
    a[2]=(byte)48;
    if(line.Key==MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",key))
      System.Array.Copy((System.Array)System.BitConverter.GetBytes(1),0,(System.Array)a,4,4);
    System.Array.Copy((System.Array)System.BitConverter.GetBytes((double)line.Angle),0,(System.Array)a,8,8);
    System.Array.Copy((System.Array)System.BitConverter.GetBytes((double)line.StartOffset),0,(System.Array)a,16,8);
    System.Array.Copy((System.Array)System.BitConverter.GetBytes((double)line.EndOffset),0,(System.Array)a,24,8);
    System.Array.Copy((System.Array)System.BitConverter.GetBytes((double)line.HorizontalScale),0,(System.Array)a,32,8);
    System.Array.Copy((System.Array)System.BitConverter.GetBytes((double)line.VerticalScale),0,(System.Array)a,40,8);
    return a;
  }
#endif
  private byte[]BuildRecord(int code,bool value)
  {
    int c=code;int d;
    if(!value)d=0;else d=1;
    return BuildRecord(c,(byte)d);
  }
  private byte[]BuildRecord(int code,byte value)
  {
    byte[]a=new byte[5];
    System.Array.Copy((System.Array)System.BitConverter.GetBytes((ushort)code),0,(System.Array)a,0,2);
    a[2]=5;
    a[4]=value;
    return a;
  }
  private byte[]BuildRecord(int code,ushort value)
  {
    byte[]a=new byte[6];
    System.Array.Copy((System.Array)System.BitConverter.GetBytes((ushort)code),0,(System.Array)a,0,2);
    a[2]=6;
    System.Array.Copy((System.Array)System.BitConverter.GetBytes((ushort)value),0,(System.Array)a,4,2);
    return a;
  }
  private byte[]BuildRecord(int code,int value)
  {
    byte[]a=new byte[8];
    System.Array.Copy((System.Array)System.BitConverter.GetBytes((ushort)code),0,(System.Array)a,0,2);
    a[2]=8;
    System.Array.Copy((System.Array)System.BitConverter.GetBytes((int)value),0,(System.Array)a,4,4);
    return a;
  }
  private byte[]BuildRecord(int code,ColorValue2 color,int colorIndex,bool useDefault,Workbook3 workbook)
  {
    payload=new byte[12];
    System.Array.Copy((System.Array)System.BitConverter.GetBytes((ushort)code),0,(System.Array)payload,0,2);
    payload[2]=12;
    if(useDefault){
      payload[4]=4;
      return payload;
    }
    WriteCellValue(payload,4,color,64,workbook);
    return payload;
  }
  private byte[]BuildRecord(int code,string value)
  {
    byte[]a=new byte[6+value.Length*2];
    System.Array.Copy((System.Array)System.BitConverter.GetBytes((ushort)code),0,(System.Array)a,0,2);
    System.Array.Copy((System.Array)System.BitConverter.GetBytes((ushort)a.Length),0,(System.Array)a,2,2);
    System.Array.Copy((System.Array)System.BitConverter.GetBytes((ushort)value.Length),0,(System.Array)a,4,2);
    byte[]b=System.Text.Encoding.Unicode.GetBytes(value);
    System.Array.Copy((System.Array)b,0,(System.Array)a,6,b.Length);
    return a;
  }
#if MELLARIO_SHEETSHAPE_UNUSED // reads the cell format SheetShape (out, reached by nothing built); its one caller WriteRecords is under #if
  private byte[]BuildRecord(int code,BorderEdge edge,ShapeBorderEdge format,SheetShape shape,bool useDefault,Workbook3 workbook)
  {
    int pattern;
    payload=new byte[14];
    System.Array.Copy((System.Array)System.BitConverter.GetBytes((ushort)code),0,(System.Array)payload,0,2);
    payload[2]=(byte)14;
    if(!useDefault)WriteCellValue(payload,4,format.ColorValue,64,workbook);
    else payload[4]=4;
    pattern=ByteCodec.ToCode(format.Pattern());
    System.Array.Copy((System.Array)System.BitConverter.GetBytes((ushort)pattern),0,(System.Array)payload,12,2);
    return payload;
  }
#endif
}
