/*
 * Holds mutable state for one tree entry: start and end positions, code, capacity, index and size
 * values, left and right neighbour entries, and attached details. Each field is read and written
 * through a paired get and set method. No method checks or relates the fields to one another, so
 * callers must keep any consistency between them.
 */
using System;

/// <summary> Tree node with left and right neighbours.</summary>
internal class TreeNode
{
 /// <summary>
 /// Set to -1 until Start(value) is called, so an unset start differs from a real position 0.
 /// </summary>
 private long start = -1;

 private ulong code;

 private ulong capacity;

 private ulong index;

 /// <summary>
 /// Also -1 until set, while the other numeric fields start at 0.
 /// </summary>
 private long end = -1;

 private ulong size;

 /// <summary>
 /// Left and right start null, and setting them here does not link the neighbours back to this
 /// node.
 /// </summary>
 private BlockEntry left;

 private BlockEntry right;

 private EntryDetails details;
 [System.Runtime.CompilerServices.SpecialName]
 public EntryDetails Details()
 {
  return this.details;
 }

 [System.Runtime.CompilerServices.SpecialName]
 public void Details(EntryDetails value)
 {
  this.details = value;
 }

 [System.Runtime.CompilerServices.SpecialName]
 public long Start()
 {
  return this.start;
 }

 [System.Runtime.CompilerServices.SpecialName]
 public void Start(long value)
 {
  this.start = value;
 }

 [System.Runtime.CompilerServices.SpecialName]
 public BlockEntry Right()
 {
  return this.right;
 }

 [System.Runtime.CompilerServices.SpecialName]
 public void Right(BlockEntry value)
 {
  this.right = value;
 }

 [System.Runtime.CompilerServices.SpecialName]
 public BlockEntry Left()
 {
  return this.left;
 }

 [System.Runtime.CompilerServices.SpecialName]
 public void Left(BlockEntry value)
 {
  this.left = value;
 }

 [System.Runtime.CompilerServices.SpecialName]
 public ulong Size()
 {
  return this.size;
 }

 [System.Runtime.CompilerServices.SpecialName]
 public void Size(ulong value)
 {
  this.size = value;
 }

 [System.Runtime.CompilerServices.SpecialName]
 public ulong Index()
 {
  return this.index;
 }

 [System.Runtime.CompilerServices.SpecialName]
 public void Index(ulong value)
 {
  this.index = value;
 }

 [System.Runtime.CompilerServices.SpecialName]
 public long End()
 {
  return end;
 }

 [System.Runtime.CompilerServices.SpecialName]
 public void End(long value)
 {
  this.end = value;
 }

 [System.Runtime.CompilerServices.SpecialName]
 public ulong Capacity()
 {
  return this.capacity;
 }

 [System.Runtime.CompilerServices.SpecialName]
 public void Capacity(ulong value)
 {
  this.capacity = value;
 }

 [System.Runtime.CompilerServices.SpecialName]
 public ulong Code()
 {
  return this.code;
 }
 [System.Runtime.CompilerServices.SpecialName]
 public void Code(ulong value)
 {
  this.code = value;
 }
}
