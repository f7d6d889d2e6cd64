/*
 * Keeps DateTime values in an ArrayList and reads or writes them by index; the copy constructor
 * starts from another list's items.
 */
using System;
using System.Collections;

/// <summary> Type safe ArrayList of DateTime objects. </summary>
[System.Reflection.DefaultMember("Item")]
internal class DateTimeList : ArrayList
{
 internal DateTimeList()
 {
 }

 internal DateTimeList(DateTimeList values)
  : base(values)
 {
 }

 [System.Runtime.CompilerServices.SpecialName]
 public DateTime GetDate(int index)
 {
  // Unboxes the stored item, so an item that is not a DateTime throws InvalidCastException.
  return (DateTime)base[index];
 }

 [System.Runtime.CompilerServices.SpecialName]
 public void SetDate(int index, DateTime value)
 {
  base[index] = value;
 }
}
