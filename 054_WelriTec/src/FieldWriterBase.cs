/// <summary>
/// Writes one field, then its group and the group's items, through an attribute writer taken from
/// the document element. Subclasses supply the name, value, key and group content through the
/// abstract hooks. WriteField stores the field and element in instance fields that WriteGroupBlock
/// and WriteItem read later, so those helpers only work during a WriteField call. At each level a
/// jhn call is paired with a closing jho. The group block runs before the field's own jho, so its
/// output comes before the field is closed. The element's IsEnabled result is passed to every
/// formatter call that takes a flag.
/// </summary>
internal abstract class FieldWriterBase
{
    /// <summary>
    /// Set by WriteField before the nested writes read it, so one instance handles one field at a
    /// time.
    /// </summary>
    private FieldInfo2 field;

    private IDocumentElement element;

    protected abstract void WriteName(string name);

    protected abstract void WriteValue(string value);

    protected abstract void WriteKey(string key);

    protected abstract void WriteGroup(GroupInfo group);

    protected abstract void WriteGroupItems(GroupInfo group);

    protected void WriteField(FieldInfo2 fieldInfo, IDocumentElement documentElement)
    {
        AttributeSink writer = default(AttributeSink);
        // When kff() is true, nothing is written and the stored field and element keep their
        // earlier values.
        if (fieldInfo.kff())
        {
            return;
        }
        field = fieldInfo;
        element = documentElement;
        writer = element.__n6b86b273ff34fce19d6b804e();
        writer.jhn(WelriTec.BookmarkStart.b("תNP2P", 5));
        writer.pvo(WelriTec.BookmarkStart.b("쫮\uf25e쿪703\ue0aa\ue0aa\ue09c", 5), CodeTable.FormatDimension(field.kfw(), documentElement.IsEnabled()));
        writer.pvm(WelriTec.BookmarkStart.b("྄\u0f56\udc18ʄ滮먰폲됨뺀\ued58", 5), field.kft());
        writer.pvo(WelriTec.BookmarkStart.b("혤胦\ude38\udbfaꑌ엎ꗰꖢ\ue1da뒔", 5), CodeTable.FormatToggleState(field.kfp(), documentElement.IsEnabled()));
        writer.pvn(WelriTec.BookmarkStart.b("\uf29a를\uf17e\uf7e0풢\ude00읈땊", 5), field.kfm());
        writer.pvm(WelriTec.BookmarkStart.b("\ue288큪\uf80cꃎ\udc20鳮\udda2䊴矶⌸栺ォ그", 5), field.kfs());
        // The subclass hooks run between attribute writes, so their output falls at this point in
        // the attribute order.
        WriteName(field.kfj());
        WriteValue(field.kfr());
        writer.pvm(WelriTec.BookmarkStart.b("紴聶诸쳺", 5), field.kfo());
        writer.pvm(WelriTec.BookmarkStart.b("\ueabc쪾쟀퀂쒄⣆喈㿊", 5), CodeTable.FormatResultCode(field.kfq(), documentElement.IsEnabled()));
        writer.pvm(WelriTec.BookmarkStart.b("㣐厒啔亖っㅘ㫚\u0b9c", 5), field.kfk());
        writer.pvm(WelriTec.BookmarkStart.b("陠", 5), field.kfv());
        writer.pvm(WelriTec.BookmarkStart.b("蓤慦灨番ㅬ洮湰眲絴≶⻸㕺ダ", 5), field.kfu());
        writer.pvm(WelriTec.BookmarkStart.b("障防键刚", 5), field.kfn());
        writer.pvl(WelriTec.BookmarkStart.b("藞褠秢", 5), field.kfi(), 0);
        writer.pvl(WelriTec.BookmarkStart.b("萮裰套ݲߴࡶ़ࣺࣸ", 5), (int)field.kfl(), 2);
        WriteGroupBlock();
        writer.jho();
    }

    private void WriteGroupBlock()
    {
        AttributeSink writer = element.__n6b86b273ff34fce19d6b804e();
        writer.jhn(WelriTec.BookmarkStart.b("捤ၦ㉨垪慬ޮ", 5));
        GroupInfo group = field.kfx();
        writer.pvm(WelriTec.BookmarkStart.b("\udcd6", 5), group.aczt());
        writer.pvm(WelriTec.BookmarkStart.b("\u0af1ෳ\u0d75ཷၹ", 5), group.aczr());
        WriteKey(group.aczo());
        // WriteGroupItems runs before the item loop below, so a subclass's item output comes ahead
        // of the items written here, and WriteGroup runs after them.
        int count = group.aczn();
        writer.pvl(WelriTec.BookmarkStart.b("ㅲ鄴뉶䵸", 5), count, 0);
        WriteGroupItems(group);
        foreach (ItemInfo item in group.aczu())
        {
            WriteItem(item, writer);
        }
        WriteGroup(group);
        writer.jho();
    }

    private void WriteItem(ItemInfo item, AttributeSink writer)
    {
        writer.jhn(WelriTec.BookmarkStart.b("\u0e42㕄焆散愊⑌䙎憐㙒㱔湖", 10));
        writer.pvm(WelriTec.BookmarkStart.b("昨䣪㳬氮⃰劲勴㝶崸㯺姼奾紀佂灄睆瞈㯊", 10), CodeTable.FormatItemKind(item.fao(), element.IsEnabled()));
        writer.pvm(WelriTec.BookmarkStart.b("摦⻨䨪㞬㓮兰ㇲ䓴⟶⳸", 10), item.fak());
        writer.pvm(WelriTec.BookmarkStart.b("唠㷢㣤徦牨桪昬䳮㣰㗲", 10), item.fan());
        // A second write under the same attribute name happens through pvk only when the element
        // is disabled or fak has text. An enabled element with an empty fak gets only the pvm
        // write.
        if (!element.IsEnabled() || SupportUtils.HasText(item.fak()))
        {
            writer.pvk(WelriTec.BookmarkStart.b("唠㷢㣤徦牨桪昬䳮㣰㗲", 10), item.faj());
        }
        writer.pvm(WelriTec.BookmarkStart.b("司㝓㧕a溙晛慝䳟㕡㝣⻥㽧㧩ላ栭敯眱㵳⳵⳷㧍", 10), AttributeConverter.wxv((int)item.fam(), element.IsEnabled()));
        writer.pvm(WelriTec.BookmarkStart.b("隚䋜呞婠转ᵢ᳤㱦", 10), item.fal());
        writer.jho();
    }
}
