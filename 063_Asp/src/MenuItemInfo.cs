/*
 * Declares a menu item record whose sequential layout fixes its marshaled field order.
 */
using System.Runtime.InteropServices;
using Spire.PdfViewer.Win32Utilities;
/// <summary>
/// Reordering or retyping fields changes the layout native code sees.
/// </summary>
[StructLayoutAttribute(LayoutKind.Sequential,CharSet=CharSet.Auto)]internal struct MenuItemInfo{public uint Size;public Fmask Mask;public int ItemKind;public int State;public uint Id;public int Submenu;public int Data;}
