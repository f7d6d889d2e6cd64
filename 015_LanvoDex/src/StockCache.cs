/*
 * Hands out integer keys for stored objects and also resolves a shared set of stock brushes, pens
 * and fonts. Instance keys live in a per-instance table, and released keys are reused first, in
 * the order they were freed. Keys with the top bit set bypass that table and index the static
 * stock table instead. Both instance collections are created lazily on first use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;

using LanvoDex.Native;

    internal partial class StockCache {
        /************************************************************************************************************************/
// Fields

  private const uint MASK                      = 0x80000000;
  /// <summary>
  /// Clears bit 31 so a stock key maps back to its STOCK number; for example, 0x80000004 gives 4.
  /// </summary>
  private const int  INDEX_MASK                = 0x7FFFFFFF;

  /// <summary>
  /// Shared by all instances and filled once by the static constructor; each entry is a clone, so
  /// the library's own brush, pen and font objects are never handed out.
  /// </summary>
  private static Hashtable stockData;
  
  private Hashtable commonData;
  private ArrayList freeKeys;


  // -------------------------------------------------------------------------------------------------
  // constructors etc.

  static StockCache() {
  stockData=new Hashtable();
  stockData.Add((int)STOCK.WhiteBrush    ,Brushes.White.Clone()    as Brush);
  stockData.Add((int)STOCK.LightGrayBrush,Brushes.LightGray.Clone()as Brush);
  stockData.Add((int)STOCK.GrayBrush     ,Brushes.Gray.Clone()     as Brush);
  stockData.Add((int)STOCK.DarkGrayBrush ,Brushes.DarkGray.Clone() as Brush);
  stockData.Add((int)STOCK.BlackBrush    ,Brushes.Black.Clone()    as Brush);
  stockData.Add((int)STOCK.NullBrush     ,Brushes.Transparent.Clone()as Brush);
  stockData.Add((int)STOCK.WhitePen      ,Pens.White.Clone()       as Pen);
  stockData.Add((int)STOCK.Blackpen      ,Pens.Black.Clone()       as Pen);
  stockData.Add((int)STOCK.NullPen       ,Pens.Transparent.Clone() as Pen);
  stockData.Add((int)STOCK.OemFixedFont  ,Control.DefaultFont.Clone()as Font);
  stockData.Add((int)STOCK.AnsiFixedFont ,Control.DefaultFont.Clone()as Font);
  stockData.Add((int)STOCK.AnsiVarFont   ,Control.DefaultFont.Clone()as Font);
  stockData.Add((int)STOCK.SystemFont    ,Control.DefaultFont.Clone()as Font);
  stockData.Add((int)STOCK.DeviceDefaultFont    ,Control.DefaultFont.Clone()as Font);
  stockData.Add((int)STOCK.DefaultPalette,Control.DefaultFont.Clone()as Font);
  stockData.Add((int)STOCK.SystemFixedFont      ,Control.DefaultFont.Clone()as Font);
  stockData.Add((int)STOCK.DefaultGuiFont       ,Control.DefaultFont.Clone()as Font);
  stockData.Add((int)STOCK.DCBrush       ,Brushes.White.Clone() as Brush);
  stockData.Add((int)STOCK.DCPen         ,Pens.Black.Clone()    as Pen);
  }

  // -------------------------------------------------------------------------------------------------
  // properties
  protected internal Hashtable ItemTable {
  get {
  if (commonData==null) commonData=new Hashtable();
  return commonData;
  }
  }
  
  private ArrayList FreeKeys {
  get {
  if (freeKeys==null) freeKeys=new ArrayList();
  return freeKeys;
  }
  }


  // -------------------------------------------------------------------------------------------------
  // methods
  public void SetItem(object val,int key) {
  if (val==null) throw new ArgumentNullException("val");
  ItemTable[key]=val;
  }
  /// <summary>
  /// Example: adding A and B gives keys 0 and 1. Releasing 0 queues it, so C gets 0 and D gets 2,
  /// because released slots stay in the table and still count.
  /// </summary>
  public void AddItem(object val) {
  int key;
  if (val==null) throw new ArgumentNullException("val");
  if (FreeKeys.Count>0) {
  key=(int)FreeKeys[0];
  FreeKeys.RemoveAt(0);
  } else key=ItemTable.Count;
  SetItem(val,key);
  }
  /// <summary>
  /// A stock key returns the stock object without touching the instance table. Any other key is
  /// removed from the free list, so reading a released key stops AddItem from reusing it.
  /// </summary>
  public object GetItem(int key) {
  object result=null;
  if (IsStockKey(key)) {
  result=GetStockByKey(key);
  } else {
  if (FreeKeys.Contains(key)) FreeKeys.Remove(key);
  result=ItemTable[key];
  }
  return result;
  }
  /// <summary>
  /// The key stays in the table with a null value instead of being removed, so ItemTable.Count does
  /// not shrink. A key is queued at most once, even if released twice.
  /// </summary>
  public object ReleaseItem(int key) {
  object result;
  result=ItemTable[key];
  ItemTable[key]=null;
  if (!FreeKeys.Contains(key)) FreeKeys.Add(key);
  return result;
  }
  /// <summary>
  /// Resets only this instance's items and free keys; the static stock table is left unchanged.
  /// </summary>
  public void Clear() {
  if (commonData!=null) commonData.Clear();
  if (freeKeys!=null) freeKeys.Clear();
  }
  public bool IsStockValue(object obj){
  if (obj==null) throw new ArgumentNullException("obj");
  return stockData.ContainsValue(obj);
  }

  // -----------------------------------------------------------------------
  // stock elements related methods
  public object GetStock(STOCK obj) {
  return stockData[(int)obj];
  }
  #region utility methods
  /// <summary>
  /// MASK is a uint, so the AND is done in long; a negative key keeps bit 31 after sign extension
  /// and counts as stock.
  /// </summary>
  private bool IsStockKey(int key) {
  return !((key & MASK)==0);
  }
  private object GetStockByKey(int key) {
  key&=INDEX_MASK;
  return stockData[key];
  }
  #endregion
    }
