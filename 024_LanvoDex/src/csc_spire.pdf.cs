/*
 * Processes the entries of a collection stored in ghk under one key in two passes, first with
 * isFirstPass true and then false, and handles every sprᡠ in ggq between the passes, all while the
 * thread culture is invariant. The per-entry routine resolves each entry and its values through
 * sprᝑ wrappers, reads type, bounds, flags and appearance dictionaries, and passes matching
 * visible entries to other overloads. Disposal follows the standard pattern with giq as its flag,
 * and ᜐ drops the same two collections without disposing their items.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Threading;
using LanvoDex.Actions;
#pragma warning disable
internal partial class spr᷑ : spr᱐, IDisposable {
internal void ᜀ(bool enabled) {
CultureInfo culture = Thread.CurrentThread.CurrentCulture;
// Calls made before the culture is restored format and parse numbers in a culture-independent way,
// whatever culture the calling thread had.
Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
gio = enabled;
if ((ghk != null) && ghk.ᜁ(PdfNamedAction.b("", 6))) {
cbf firstFields = ghk.ᜂ(PdfNamedAction.b("", 6)) as cbf;
if ((firstFields != null)) {
this.ᜀ(firstFields, true);
}
}
if ((ggq != null)) {
foreach (sprᡠ item in ggq) {
this.ᜀ(item);
}
}
// The key is read again for the second pass and then removed from ghk, so a later call finds no
// entries and skips both passes.
if ((ghk != null) && ghk.ᜁ(PdfNamedAction.b("", 6))) {
cbf secondFields = ghk.ᜂ(PdfNamedAction.b("", 6)) as cbf;
ghk.ᜀ(PdfNamedAction.b("", 6));
if ((secondFields != null)) {
this.ᜀ(secondFields, false);
}
}
Thread.CurrentThread.CurrentCulture = culture;
}
public void Dispose() {
this.ᜆ(true);
GC.SuppressFinalize(this);
}
/// <summary>
/// Managed members are released only when disposing is true, but giq is set on both paths, so the
/// finalizer's call only marks the object as done.
/// </summary>
protected void ᜆ(bool disposing) {
if (!(giq)) {
if (disposing) {
if ((ghk != null)) {
ghk.ᜀ().Clear();
ghk = null;
}
if ((ggq != null)) {
foreach (sprᡠ item in ggq) {
item.Dispose();
}
ggq.ᜂ();
ggq = null;
}
if ((ggx != null)) {
ggx.Dispose();
ggx = null;
}
if ((null != ggu)) {
ggu.Dispose();
ggu = null;
}
}
}
giq = true;
}
~spr᷑() {
this.ᜆ(false);
}
/// <summary>
/// Unlike disposal, this clears ghk's collection and empties ggq without calling Dispose on its
/// items and leaves giq unchanged.
/// </summary>
internal void ᜐ() {
if ((null != ghk)) {
ghk.ᜀ().Clear();
ghk = null;
}
if ((ggq != null)) {
ggq.ᜂ();
ggq = null;
}
}
/// <summary>
/// Returns 0 when gig is null or its rotation is none of the three listed angles.
/// </summary>
private int ᜆ() {
int rotation = 0;
if ((gig != null)) {
if ((gig.ᜂ() == LanvoDex.PdfPageRotateAngle.RotateAngle90)) {
rotation = 90;
} else {
if ((gig.ᜂ() == LanvoDex.PdfPageRotateAngle.RotateAngle180)) {
rotation = 180;
} else {
if ((gig.ᜂ() == LanvoDex.PdfPageRotateAngle.RotateAngle270)) {
rotation = 270;
}
}
}
}
return rotation;
}
private void ᜀ(cbf fields, bool isFirstPass) {
RectangleF bounds = default(RectangleF);
cbf kids = new cbf();
for (int index = 0; index < fields.ᜊ(); index++) {
sprᶠ field = null;
// An entry held in an sprᝑ wrapper is resolved by calling ᜅ() on it before being treated as an
// sprᶠ.
if ((fields.ᜂ(index) is sprᝑ)) {
field = (fields.ᜂ(index) as sprᝑ).ᜅ() as sprᶠ;
} else {
field = fields.ᜂ(index) as sprᶠ;
}
string typeName = string.Empty;
string kindName = "";
if (field.ᜆ(PdfNamedAction.b("", 7))) {
azy kindValue = field.ᜈ(PdfNamedAction.b("", 7)) as azy;
if (azy.ᜀ(kindValue, (azy)null)) {
kindName = kindValue.ᜅ();
}
}
if (field.ᜆ(PdfNamedAction.b("", 7))) {
azy typeValue = field.ᜈ(PdfNamedAction.b("", 7)) as azy;
if (azy.ᜁ(typeValue, (azy)null)) {
typeValue = (field.ᜈ(PdfNamedAction.b("", 7)) as sprᝑ).ᜅ() as azy;
}
typeName = typeValue.ᜅ();
}
if (field.ᜆ(PdfNamedAction.b("", 7))) {
sprᶠ childDictionary = field.ᜈ(PdfNamedAction.b("", 7)) as sprᶠ;
if ((childDictionary == null)) {
childDictionary = (field.ᜈ(PdfNamedAction.b("", 7)) as sprᝑ).ᜅ() as sprᶠ;
}
if (childDictionary.ᜆ(PdfNamedAction.b("", 7))) {
if ((childDictionary.ᜈ(PdfNamedAction.b("", 7)) is oo)) {
(childDictionary.ᜈ(PdfNamedAction.b("", 7)) as oo).ᜆ();
} else {
if ((childDictionary.ᜈ(PdfNamedAction.b("", 7)) is sprᝑ)) {
((childDictionary.ᜈ(PdfNamedAction.b("", 7)) as sprᝑ).ᜅ() as oo).ᜆ();
}
}
}
}
// bounds is declared outside the loop, so an entry without this key keeps the bounds of the
// previous entry.
if (field.ᜆ(PdfNamedAction.b("", 7))) {
cbf rectangle = field.ᜈ(PdfNamedAction.b("", 7)) as cbf;
if ((rectangle == null)) {
rectangle = (field.ᜈ(PdfNamedAction.b("", 7)) as sprᝑ).ᜅ() as cbf;
}
bounds = rectangle.ᜄ();
}
if (field.ᜆ(PdfNamedAction.b("", 7))) {
kids = field.ᜈ(PdfNamedAction.b("", 7)) as cbf;
if ((kids == null) && (field.ᜈ(PdfNamedAction.b("", 7)) is sprᝑ)) {
kids = (field.ᜈ(PdfNamedAction.b("", 7)) as sprᝑ).ᜅ() as cbf;
}
}
if (field.ᜆ(PdfNamedAction.b("", 7))) {
ij entry = field.ᜈ(PdfNamedAction.b("", 7));
if ((entry is sprᝑ)) {
entry = (entry as sprᝑ).ᜅ();
}
if ((entry is sprᶠ)) {
sprᶠ entryDictionary = entry as sprᶠ;
if (entryDictionary.ᜆ(PdfNamedAction.b("", 7))) {
(entryDictionary.ᜈ(PdfNamedAction.b("", 7)) as azx).ᜂ();
}
}
}
bool isVisible = true;
if (field.ᜆ(PdfNamedAction.b("", 7))) {
int flags = (field.ᜈ(PdfNamedAction.b("", 7)) as azx).ᜀ();
// When bit value 2 is set in the flags, the entry counts as not visible and is skipped below.
if (((flags & 2) > 0)) {
isVisible = false;
}
}
// The first pass accepts one pair of type names and the second pass the other, so each entry is
// handled in at most one of the two passes.
bool matchesPass = (((typeName == PdfNamedAction.b("", 7)) || (typeName == PdfNamedAction.b("", 7))) && !isFirstPass)
|| (((typeName == PdfNamedAction.b("", 7)) || (typeName == PdfNamedAction.b("", 7))) && isFirstPass);
if (!matchesPass || !isVisible) {
continue;
}
if (field.ᜆ(PdfNamedAction.b("", 7))) {
sprᶠ appearance = null;
if ((field.ᜈ(PdfNamedAction.b("", 7)) is sprᝑ)) {
appearance = (field.ᜈ(PdfNamedAction.b("", 7)) as sprᝑ).ᜅ() as sprᶠ;
} else {
appearance = field.ᜈ(PdfNamedAction.b("", 7)) as sprᶠ;
}
// An entry whose appearance value is missing or lacks this key is skipped entirely.
if ((appearance == null) || !appearance.ᜆ(PdfNamedAction.b("", 7))) {
continue;
}
sprᶠ normalState = null;
if (appearance.ᜆ(PdfNamedAction.b("", 7))) {
if ((appearance.ᜈ(PdfNamedAction.b("", 7)) is sprᝑ)) {
normalState = (appearance.ᜈ(PdfNamedAction.b("", 7)) as sprᝑ).ᜅ() as sprᶠ;
} else {
normalState = appearance.ᜈ(PdfNamedAction.b("", 7)) as sprᶠ;
}
}
sprᶠ downState = null;
if (appearance.ᜆ(PdfNamedAction.b("", 7))) {
if ((appearance.ᜈ(PdfNamedAction.b("", 7)) is sprᝑ)) {
downState = (appearance.ᜈ(PdfNamedAction.b("", 7)) as sprᝑ).ᜅ() as sprᶠ;
} else {
downState = appearance.ᜈ(PdfNamedAction.b("", 7)) as sprᶠ;
}
}
ᜂ();
int rotation = 0;
if ((typeName == PdfNamedAction.b("", 7)) && field.ᜆ(PdfNamedAction.b("", 7))) {
sprᶠ characteristics = null;
if ((field.ᜈ(PdfNamedAction.b("", 7)) is sprᝑ)) {
characteristics = (field.ᜈ(PdfNamedAction.b("", 7)) as sprᝑ).ᜅ() as sprᶠ;
} else {
characteristics = field.ᜈ(PdfNamedAction.b("", 7)) as sprᶠ;
}
if (characteristics.ᜆ(PdfNamedAction.b("", 7))) {
azx widgetRotation = characteristics.ᜈ(PdfNamedAction.b("", 7)) as azx;
if ((widgetRotation != null)) {
// The page rotation and the widget rotation are added as they are; for example 270 and 180 give
// 450, since no wrapping at 360 is done here.
rotation = ᜆ() + widgetRotation.ᜀ();
}
}
}
// When the normal-state dictionary lacks this key, it is added with typeName as its value.
if ((normalState != null) && !normalState.ᜆ(PdfNamedAction.b("", 7))) {
normalState.ᜀ(new azy(PdfNamedAction.b("", 7)), ((ij)(new azy(typeName))));
}
// When bounds is empty, the four-argument call is skipped, but ᜃ() still runs after the earlier
// ᜂ().
if ((bounds != RectangleF.Empty)) {
this.ᜀ(normalState, downState, bounds, rotation);
}
ᜃ();
} else {
// Entries without an appearance key go to the four-argument overload with null states and rotation
// 0 only for one type and kind pair; otherwise they reach the two-argument overload only when both
// keys exist.
if ((typeName == PdfNamedAction.b("", 7)) && (kindName == PdfNamedAction.b("", 7))) {
ᜂ();
this.ᜀ(null, null, bounds, 0);
ᜃ();
} else {
if (field.ᜆ(PdfNamedAction.b("", 7)) && field.ᜆ(PdfNamedAction.b("", 7))) {
this.ᜀ(field, bounds);
}
}
}
}
}
}
