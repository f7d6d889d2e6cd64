/*
 * Rolls the top n stack items by j places: it pops j, then n, takes the next n items into an array
 * with the deepest first, rotates them, and pushes them back.
 */
using System;
using System.Collections.Generic;

  
  internal class RollOperator : InstructionBase, IStackOperation{
    
    public override void __n5feceb66ffc86f38d952786c(Stack<object> operands) {
      object shiftValue = operands.Pop ();
      object countValue = operands.Pop ();
      // Each count may arrive as an int or a double, and the cast truncates doubles.
      int shift = shiftValue is int ? (int)shiftValue : (int)(double)shiftValue;
      int rolls = countValue is int ? (int)countValue : (int)(double)countValue;

      if (operands.Count < rolls) {
        throw new ArgumentException("n=" + operands.Count + ", but -pick requires " + (rolls + 2));
      }

      object[] obj = new object[rolls];
      for (int i2=rolls - 1;i2 >= 0;i2--) {
        obj [i2] = operands.Pop ();
      }

      // Each positive step moves the top item to the bottom, so a b c (c on top) with shift 1
      // becomes c a b.
      if (shift >= 0) {
        while (shift > 0) {
          object lastObject=obj [rolls - 1];
          for (int i2=rolls - 1;i2 >= 1;i2--) {
            obj [i2]=obj [i2 - 1];
          }
          obj [0]=lastObject;
          shift--;
        }
      } else {
        int count=Math.Abs(shift);
        while (count > 0) {
          object firstObject=obj [0];
          for (int i2=0;i2 < rolls - 1;i2++) {
            obj [i2]=obj [i2 + 1];
          }
          obj [rolls - 1]=firstObject;
          count--;
        }
      }

      foreach (object item in obj) {
        operands.Push (item);
      }
    }
  }
