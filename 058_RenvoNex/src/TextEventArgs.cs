using System;

/// <summary> Event arguments carrying a text value. </summary>
internal class TextEventArgs : EventArgs
{
 private string text;

 /// <summary>
 /// The argument is named name but is stored as the text value.
 /// </summary>
 public TextEventArgs(string name)
 {
  this.text = name;
 }

 /// <summary> Gets the text value. </summary>
 public string Text()
 {
  return this.text;
 }
}
