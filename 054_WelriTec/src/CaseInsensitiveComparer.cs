/*
 * Orders strings without regard to case by comparing UTF-16 code units one by one, using a fast
 * ASCII path and an invariant-culture fallback. One shared instance is exposed through Instance.
 */
using System;
using System.Collections;
using System.Globalization;
internal class CaseInsensitiveComparer:IComparer{public static readonly IComparer Instance;private CaseInsensitiveComparer(){}
public int Compare(object x,object y){
// Reference-equal arguments, two nulls included, compare equal. Otherwise null sorts first, and a
// non-string argument throws on the cast.
if(x==y){return 0;}
if(x==null){return -1;}
if(y==null){return 1;}
string left=(string)x;string right=(string)y;int leftLength=left.Length;
int rightLength=right.Length;int i=0;int j=0;
while((i<leftLength)&&(j<rightLength)){int first=left[i];int second=right[j];
// When both units are ASCII, lowercase letters are folded by flipping bit 32, so 'a' (97) becomes
// 'A' (65).
if((first|second)<=127){
if(first>=97&&first<=122){first=(first^32);}
if(second>=97&&second<=122){second=(second^32);}
if(first!=second){return first-second;}}
else if(first!=second){first=char.ToUpper((char)first,CultureInfo.InvariantCulture);second=
char.ToUpper((char)second,CultureInfo.InvariantCulture);
if(first!=second){first=char.ToLower
((char)first,CultureInfo.InvariantCulture);second=char.ToLower((char)second,CultureInfo.InvariantCulture);
if(first!=second){return first-second;}}}
// If one string is a prefix of the other, the shorter sorts first, so "ab" against "abc" gives -1.
i++;j++;}return leftLength-rightLength;}
static CaseInsensitiveComparer(){Instance=new
CaseInsensitiveComparer();}}
