/*
 * Produces a pair of mod-47 check characters: the first over the text with weights cycling up to
 * 20, the second over the text plus the first character with weights cycling up to 15.
 * ComputeCheckCharacter turns each character into a value by matching it against decoded lookup
 * strings, or turns a three-character sequence starting with '(' into 43 to 46. It then weights
 * and sums those values and maps the result back to a character.
 */
using System;
class Code93Encoder : CheckDigitBase
{
private readonly string text;
public Code93Encoder(string value)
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
string first = ComputeCheckCharacter(text, true);
// The second character is computed over text that includes the first, so the two must be computed
// in this order.
string second = ComputeCheckCharacter(text + first, false);
return first + second;
}
private string ComputeCheckCharacter(string value, bool firstCheck)
{
int key = 16;
int maxWeight = firstCheck ? 20 : 15;
IntList2 values = new IntList2();
string rest = value;
while (rest.Length > 0)
{
char current = rest[0];
if(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key).IndexOf(current.ToString()) > -1)
{
int index = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key).IndexOf(current);
values.Add(index);
rest = rest.Remove(0, 1);
}
else
if(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key).IndexOf(current.ToString()) > -1)
{
// The value is the character's offset from 'A' (code 65), shifted past the entries of the decoded
// lookup string.
int index = current - 65 + GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key).Length;
values.Add(index);
rest = rest.Remove(0, 1);
}
else
if(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key).IndexOf(current.ToString()) > -1)
{
int index = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key).IndexOf(current) + 36;
values.Add(index);
rest = rest.Remove(0, 1);
}
else
if(current == '(')
{
// If fewer than three characters remain, Substring throws; an unrecognised sequence throws sprᤩ.
string sequence = rest.Substring(0, 3);
int code;
if(sequence == GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key))
{
code = 43;
}
else
if(sequence == GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key))
{
code = 44;
}
else
if(sequence == GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key))
{
code = 45;
}
else
if(sequence == GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key))
{
code = 46;
}
else
throw new sprᤩ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key));
values.Add(code);
rest = rest.Remove(0, 3);
}
}
int[] weights = new int[values.Count];
int position = weights.Length - 1;
while (position >= 0)
{
// The last value gets weight 1, and weights count up leftwards and wrap: with maxWeight 20, the
// 22nd value from the end gets weight 2.
int weight = weights.Length - position;
while (weight > maxWeight)
{
weight -= maxWeight;
}
weights[position] = weight;
position--;
}
int sum = 0;
for(int i = 0; i < weights.Length; i++)
{
int number = values.ᜀ(i);
sum += number * weights[i];
}
int check = sum % 47;
if(check < 10)
{
char digit = (char)(48 + check);
return digit.ToString();
}
if(check < 36)
{
// Values 10 to 35 become letters; for example, 12 gives 65+2, which is 'C'.
char letter = (char)(65 + check - 10);
return letter.ToString();
}
if(check < 43)
{
char symbol = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key)[check - 36];
return symbol.ToString();
}
switch(check)
{
case 43:
return GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key);
case 44:
return GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key);
case 45:
return GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key);
case 46:
return GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key);
}
throw new sprᤩ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key));
}
}
