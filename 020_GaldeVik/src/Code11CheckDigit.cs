/*
 * Computes one mod-11 check character from the input's first seven digits, and returns null for
 * null or blank text.
 */
using System;
class Code11CheckDigit : CheckDigitBase
{
private readonly string text;
public Code11CheckDigit(string value)
{
this.text = value;
}
internal override string Compute()
{
if(text == null)
{
return null;
}
if(text.Trim() == "")
{
return null;
}
return Calculate(text);
}
private string Calculate(string value)
{
char digit = '0';
char[] chars = value.ToCharArray();
Array.Reverse(chars);
value = new string(chars);
// Reversing and then keeping the last seven leaves the first seven characters, with the rightmost
// weighted 2: "1234567" sums to 112, 11 minus 112%11 is 9, giving '9'.
value = value.Substring(value.Length - 7, 7);
int sum = 0;
for(int i = 0; i < value.Length; i++)
{
char current = value[i];
int number = int.Parse(current.ToString());
sum += number * (i + 2);
}
int remainder = 11 - sum % 11;
switch(remainder)
{
case 10:
digit = 'X';
break;
case 11:
digit = '0';
break;
default:
digit = (char)(48 + remainder);
break;
}
return digit.ToString();
}
}
