/*
 * Keeps a cell style's fill: an optional color, an integer tint and a lazily built entry store
 * holding a scale value under the Spacing key. FillColor() and EnsureStyleStore() create any
 * missing object, so some reads allocate.
 */
using System;

internal class CellStyleSettings{

private OutlineFormat format;

internal MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor fillColor;

private EntryCollection5 styleStore;

internal int tint;

internal CellStyleSettings(OutlineFormat outline){
format=outline;
}

/// <summary>
/// True even for a color object just created by FillColor() with nothing set on it.
/// </summary>
internal bool HasFill(){
return fillColor!=null || tint!=0;
}

public MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor FillColor(){
if(fillColor==null){
fillColor=new MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor(format.GetOwner());
}
return fillColor;
}

/// <summary>
/// Null is ignored, so only WriteFillColor can clear the color.
/// </summary>
public void FillColor(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor color){
if(color==null){
return;
}
fillColor=color;
}

internal MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor ReadFillColor(){
return fillColor;
}

internal void WriteFillColor(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor color){
fillColor=color;
}

internal EntryCollection5 GetStyleStore(){
return styleStore;
}

internal EntryCollection5 EnsureStyleStore(){
if(styleStore==null){
styleStore=new EntryCollection5();
}
return styleStore;
}

/// <summary>
/// Stored as percent times 1000: an entry of 85000 reads back as 85, and no entry means 100.
/// </summary>
internal int ScalePercent(){
var stored=EnsureStyleStore().GetValue(PropertyKey.Spacing);
if(stored!=null){
return(int)stored/1000;
}
return 100;
}

internal void ScalePercent(int percent){
EnsureStyleStore().Put(PropertyKey.Spacing,percent*1000);
}

internal int RawScale(){
var stored=EnsureStyleStore().GetValue(PropertyKey.Spacing);
if(stored!=null){
return(int)stored;
}
return 100;
}

internal void RawScale(int value){
var entry=EnsureStyleStore().FindEntry(PropertyKey.Spacing);
if(entry==null){
EnsureStyleStore().Put(PropertyKey.Spacing,value);
}
else{
entry.Tag=value;
}
}

/// <summary>
/// The raw value is (1 - factor) * 100000, so 75000 gives 0.25; with no entry the raw default of
/// 100 rounds to 1.0.
/// </summary>
public double ScaleFactor(){
return System.Math.Round(1-RawScale()/100000.0d,2);
}

public void ScaleFactor(double factor){
if(factor>1 || factor<0){
throw new RecordException(ErrorCode.InvalidArgument,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("燍獯慒桧潓敲潓獲汖詴楐敲楍捸敲楐汉敲慒桯牖",14));
}
RawScale((int)((1-factor)*100000));
}

/// <summary>
/// Returns 100000 when there is no color, no effects list or no luminance modulation entry.
/// </summary>
internal int Brightness(){
CacheSlot entry = null;
if (fillColor != null && fillColor.bagm.GetEffects() != null)
{
entry = fillColor.bagm.GetEffects().FindEntry(OptionKind2.LuminanceModulation);
}
return(entry!=null)?entry.Index:100000;
}

internal void Brightness(int value){
FillColor().bagm.Effects.SetValue(OptionKind2.LuminanceModulation,value);
}

public double TintFactor(){
return this.tint/SpreadsheetConstants.EmusPerPoint;
}

public void TintFactor(double value){
tint=(int)(value*SpreadsheetConstants.EmusPerPoint);
}

/// <summary>
/// The copied color is a new object owned by this format's owner; the store is rebuilt entry by
/// entry, and a null source store leaves this one null.
/// </summary>
internal void CopyFrom(CellStyleSettings other){
if(other.fillColor!=null){
fillColor=new MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor(format.GetOwner());
fillColor.bagm=other.fillColor.bagm;
}
tint=other.tint;
if(other.styleStore!=null){
styleStore=new EntryCollection5();
styleStore.CopyFrom(other.styleStore);
}
else{
styleStore=null;
}
}

}
