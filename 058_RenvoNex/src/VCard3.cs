/*
 * Holds the name, full name, nickname, birthday and photo of a vCard. One constructor reads them
 * from a HeaderList and ToProperties writes them back into one.
 */
using System;
using System.Web.Services;

internal sealed class VCard3 {
  public VCard3() {name = new StructuredName();}

  /// <summary>
  /// Each recognised property is removed from the given list as it is read, so afterwards the list
  /// holds only what this class did not take.
  /// </summary>
  internal VCard3(HeaderList properties) {
    if (properties == null) {throw new ArgumentNullException("properties");}

    if (properties.Contains("N")) {
      name = new StructuredName(properties.GetHeader("N"));
      properties.Remove("N");
    } else {
      name = new StructuredName();
    }
    if (properties.Contains("FN")) {
      fullName = properties.GetHeader("FN").GetValue();
      properties.Remove("FN");
    }

    if (properties.Contains("NICKNAME")) {
      nickname = properties.GetHeader("NICKNAME").GetValue();
      properties.Remove("NICKNAME");
    }

    if (properties.Contains("BDAY")) {
      // The parse result is ignored; birthday takes whatever TryParseDate puts in its out value.
      properties.GetHeader("BDAY").TryParseDate(out birthday);
      properties.Remove("BDAY");
    }

    if (properties.Contains("PHOTO")) {
      photo = new Photo(properties.GetHeader("PHOTO"));
      properties.Remove("PHOTO");
    }
  }

  public StructuredName Name()
  {return name;}

  public void Name(StructuredName value)
  {name = value;}

  public string FullName()
  {return fullName;}

  public void FullName(string value)
  {fullName = value;}

  public string Nickname()
  {return nickname;}

  public void Nickname(string value)
  {nickname = value;}

  public DateTime Birthday()
  {return birthday;}

  public void Birthday(DateTime value)
  {birthday = value;}

  public Photo Photo()
  {return photo;}

  public void Photo(Photo value)
  {photo = value;}

  internal void ToProperties(HeaderList properties) {
    if (properties == null) {throw new ArgumentNullException("properties");}

    // A value is written only when it is set: a non-null name that passes its own check, non-empty
    // strings, a birthday other than DateTime.MinValue, and a non-null photo.
    if (name != null && !name.csn()) {
      properties.__n5feceb66ffc86f38d952786c("N", name.csm());
    }

    if (!string.IsNullOrEmpty(fullName)) {
      VCardProperty property;
      property = new VCardProperty();
      property.SetName("FN");
      property.SetEncodedValue(fullName);

      properties.__n5feceb66ffc86f38d952786c("FN", property);
    }

    if (!string.IsNullOrEmpty(nickname)) {
      VCardProperty property;
      property = new VCardProperty();
      property.SetName("NICKNAME");
      property.SetEncodedValue(nickname);

      properties.__n5feceb66ffc86f38d952786c("NICKNAME", property);
    }

    // DateTime.MinValue marks an unset birthday. A set one is written as eight digits, four for
    // the year and then two each for month and day.
    if (birthday != DateTime.MinValue) {
      VCardProperty property;
      property = new VCardProperty();

      property.SetName("BDAY");
      property.SetEncodedValue(birthday.ToString("yyyyMMdd"));

      properties.__n5feceb66ffc86f38d952786c("BDAY", property);
    }

    if (photo != null) {
      // The photo is added as a MIME entity that Photo builds itself under the PHOTO name, not as
      // a VCardProperty.
      properties.__n5feceb66ffc86f38d952786c("PHOTO", photo.ToMimeEntity("PHOTO"));
    }
  }

  private StructuredName name;
  private string fullName;
  private string nickname;
  private DateTime birthday;
  private Photo photo;
}
