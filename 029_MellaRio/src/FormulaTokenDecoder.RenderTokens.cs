/*
 * Rebuilds formula text for one token that takes a counted number of operands, by editing the
 * shared formulaText buffer in place. RenderTokens reads an operand count byte at offset and a
 * 16-bit code right after it. Code 255 goes to WriteArrayRows. Any other code gets commas inserted
 * between its already-written operands, a text chosen by code inserted before the first operand,
 * and a closing text appended. The positions list holds text offsets where earlier operands start;
 * the method uses up the entries for its operands and leaves one entry marking where the whole
 * expression begins, so callers must push operand starts before it runs.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaTokenDecoder {
    /// <summary>
    /// tokens[offset] is the operand count and the next two bytes are the code, so tokens needs at
    /// least offset + 3 bytes. For a count c of 1 or more, positions must hold at least c entries,
    /// or the ArrayList indexer throws ArgumentOutOfRangeException.
    /// </summary>
    private void RenderTokens(byte[] tokens, int offset, ArrayList positions) {
        // The same key goes with every RecordTableEnumerator.b call below, including the default
        // case and the closing text.
        int stringKey = 14;
        // BitConverter reads the two bytes in the machine's byte order, so on little-endian hosts
        // tokens[offset + 1] is the low byte.
        ushort code = BitConverter.ToUInt16(tokens, offset + 1);
        // Code 255 skips all of the comma, positions and closing-text handling here;
        // WriteArrayRows gets the same arguments and does its own work.
        if (code == 255) {
            WriteArrayRows(tokens, offset, positions);
            return;
        }
        // A count of c needs c - 1 commas. Entries are taken from the end of positions backward,
        // so when they ascend each insert lands after every offset still to be used and does not
        // shift it. Example: count 3 with five entries inserts at positions[4], then at
        // positions[3].
        for (int index = 1; index < tokens[offset]; index++) {
            int separatorAt = (int)positions[positions.Count - index];
            // Each comma goes right before an operand's start, so the entries after the first
            // operand's entry now point at commas; they are removed below.
            formulaText.Insert(separatorAt, ',');
        }
        // Index of the first operand's entry. With count 3 and five entries, first is 2.
        int first = positions.Count - tokens[offset];
        int position;
        // Only a count of 0 reaches this branch, since the count is a byte. The text then goes at
        // the current end, and that end is recorded as a new entry so the expression still leaves
        // one position marking its start.
        if (first >= positions.Count) {
            position = formulaText.Length;
            positions.Add(position);
        }
        else {
            // With count 1 this is the last entry, and nothing is removed later.
            position = (int)positions[first];
        }
        // Each listed code inserts a fixed text at position as one string, ahead of the operands
        // and their commas; a code with no case goes to the lookup in default.
        switch (code) {
        case 0:
            formulaText.Insert(position, RecordTableEnumerator.b("\uec1c囙鲦泟", stringKey));
            break;
        case 1:
            // Codes 1, 4 and 115 pass identical arguments, so they insert the same text.
            formulaText.Insert(position, RecordTableEnumerator.b("\uec1c囙鲦྅諯", stringKey));
            break;
        case 4:
            formulaText.Insert(position, RecordTableEnumerator.b("\uec1c囙鲦྅諯", stringKey));
            break;
        case 5:
            // Code 272 passes the same arguments as this case.
            formulaText.Insert(position, RecordTableEnumerator.b("\uec1e靘鲰", stringKey));
            break;
        case 6:
            formulaText.Insert(position, RecordTableEnumerator.b("\uec1a靘鲮", stringKey));
            break;
        case 7:
            formulaText.Insert(position, RecordTableEnumerator.b("\uec1c囙鲨࿒贉梤뾳\u1aa7󳎫\u2b6f", stringKey));
            break;
        case 8:
            // Codes 8 and 109 share this text.
            formulaText.Insert(position, RecordTableEnumerator.b("\uec1c余鲰", stringKey));
            break;
        case 9:
            formulaText.Insert(position, RecordTableEnumerator.b("\uec1c囙鲦ݐࢭ", stringKey));
            break;
        case 11:
            formulaText.Insert(position, RecordTableEnumerator.b("\uec1c余鲧", stringKey));
            break;
        case 12:
            // Codes 12, 116 and 345 pass identical arguments and insert the same text.
            formulaText.Insert(position, RecordTableEnumerator.b("\uec1e囙鲨ၐ", stringKey));
            break;
        case 13:
            formulaText.Insert(position, RecordTableEnumerator.b("\uec1c囙鲧࿁貔榾능᜵󲴠ꀱฯ콐䩬穯\u146b", stringKey));
            break;
        case 14:
            formulaText.Insert(position, RecordTableEnumerator.b("\uec1e囙鲺", stringKey));
            break;
        case 28:
            formulaText.Insert(position, RecordTableEnumerator.b("\uec1c囙鲨ྈ脖", stringKey));
            break;
        case 29:
            formulaText.Insert(position, RecordTableEnumerator.b("\uec1c囙鲨࿒贉梤뾳\u1aa7󳎫\u2b63", stringKey));
            break;
        case 36:
            formulaText.Insert(position, RecordTableEnumerator.b("\uec1c囙鲨࿒贉梤뾳\u1aa7󳎫ꂿ฽콐䩬穯\u146b죹ຸ级礪ᾶ飖ྸἸ븶ಱ뷴", stringKey));
            break;
        case 37:
            formulaText.Insert(position, RecordTableEnumerator.b("\uec1c囙鲺", stringKey));
            break;
        case 46:
            formulaText.Insert(position, RecordTableEnumerator.b("\uec1c囙鲨ྈᬙ", stringKey));
            break;
        case 49:
            formulaText.Insert(position, RecordTableEnumerator.b("\uec1c囙鲿땀噦駹뢵휬蹀俵煦灵順\uf52c레䮩綱ㅾ\udae7\uecb0흫℡\uf84c㠉볂᯸낌鋇苮蟢곧䣋䮣댐딞隨沚\ue2d1뵮", stringKey));
            break;
        case 50:
            formulaText.Insert(position, RecordTableEnumerator.b("\uec1c囙鲨࿒贉梤뾳\u1aa7󳎫ꂿ฽콐䩬穯\u146b죹ຸ⥪缰癓♼饃草띭ྙ䴕", stringKey));
            break;
        case 51:
            formulaText.Insert(position, RecordTableEnumerator.b("\uec1c囙鲨ྈᬙ融", stringKey));
            break;
        case 52:
            formulaText.Insert(position, RecordTableEnumerator.b("\uec1c囙鲨࿒贉梤뾳\u1aa7󳎫\u2b61ாज़ẕᦽ⼔䰁处⩋룏ࢾ혪ಷ㧏鵘ᾰ⼾㑯", stringKey));
            break;
        case 56:
            formulaText.Insert(position, RecordTableEnumerator.b("\uec1c囙鲿땃噲駼뢳휩蹂俦煢烎頍\uf51a레䭫絸ㅶ\udae4\ueca9흞\u2ff3\uf83d㟈볌ᮍ낂鋍苠蟬곴䣽䮭댘떥雭沿똋어", stringKey));
            break;
        case 57:
            // Code 183 passes the same arguments as this case.
            formulaText.Insert(position, RecordTableEnumerator.b("\uec1c囙鲨࿒贉梤뾳\u1aa7\ud8e3", stringKey));
            break;
        case 59:
            formulaText.Insert(position, RecordTableEnumerator.b("\uec1c囙鲨࿒贉梤뾳\u1aa7󳎫\ua142ហ䩪穳\u146d죻ຽ望₰餱Ᾰ꫋䕸븼", stringKey));
            break;
        case 62:
            formulaText.Insert(position, RecordTableEnumerator.b("\uec1c囙鲦๠࿗責檳낻譱≫榥", stringKey));
            break;
        case 64:
            formulaText.Insert(position, RecordTableEnumerator.b("松\uebd4囙鲨೛赛有\u1abe󱎢ꃥ\u0db3쿌䨲蛿\u1475쨪\u0e22⥨缰癓₼飀Ᾱ꫊䕲븶", stringKey));
            break;
        case 70:
            formulaText.Insert(position, RecordTableEnumerator.b("\uec1c囙鲨࿒贉梤뾳\u1aa7󳎫ꂿ฽콐䩬穯\u146b죹ຸ⥪缰癬₺饅", stringKey));
            break;
        case 78:
            formulaText.Insert(position, RecordTableEnumerator.b("\uec1c囙鲿྅頏榴능᜾\u1c3c꾵ํྊ㍷䗤⮈磞", stringKey));
            break;
        case 82:
            formulaText.Insert(position, RecordTableEnumerator.b("松\uebd2裘鲾ค貑榲뾸᜴ྭಬ쿌䨲蛿\u1475쨪\u0e22⥨缰癓₼飖ྸἸ븶ಱ뷴", stringKey));
            break;
        case 100:
            formulaText.Insert(position, RecordTableEnumerator.b("\uec1c囙鲨࿒貌榱능᜿\u1c32", stringKey));
            break;
        case 101:
            formulaText.Insert(position, RecordTableEnumerator.b("\uec1c囙鲨࿒贉梤뾳\u1aa7󳎫ꂿฝ\u0d6c䩪穳\u146d죻ຽ望₰餱ᾴꫂ䕸븼", stringKey));
            break;
        case 102:
            formulaText.Insert(position, RecordTableEnumerator.b("\uec1c囙鲨࿒贉梤뾳\u1aa7", stringKey));
            break;
        case 109:
            formulaText.Insert(position, RecordTableEnumerator.b("\uec1c余鲰", stringKey));
            break;
        case 115:
            formulaText.Insert(position, RecordTableEnumerator.b("\uec1c囙鲦྅諯", stringKey));
            break;
        case 116:
            formulaText.Insert(position, RecordTableEnumerator.b("\uec1e囙鲨ၐ", stringKey));
            break;
        case 120:
            formulaText.Insert(position, RecordTableEnumerator.b("\uec1c囙鲨࿀蔸", stringKey));
            break;
        case 124:
            formulaText.Insert(position, RecordTableEnumerator.b("\uec1c囙鲨࿒貌榱능᜿", stringKey));
            break;
        case 125:
            formulaText.Insert(position, RecordTableEnumerator.b("\uec1c囙鲮྅頏", stringKey));
            break;
        case 144:
            formulaText.Insert(position, RecordTableEnumerator.b("\uec1c余鲵", stringKey));
            break;
        case 148:
            formulaText.Insert(position, RecordTableEnumerator.b("\uec1c囙鲨࿒贉梤뾳\u1aa7σ䪨穯\u146b죹ຸ⥪缰癬₺饬翆艐쎯脃", stringKey));
            break;
        case 169:
            formulaText.Insert(position, RecordTableEnumerator.b("松\uebd2衑鲾ග貑榲뾸᜴󲼠ꀳิ쿌䨲蛿\u1475쨪\u0e22⥨缰癓₼饐Ᾱ꫐䕲븶", stringKey));
            break;
        case 183:
            // Same arguments as code 57.
            formulaText.Insert(position, RecordTableEnumerator.b("\uec1c囙鲨࿒贉梤뾳\u1aa7\ud8e3", stringKey));
            break;
        case 193:
            formulaText.Insert(position, RecordTableEnumerator.b("여ꁃ\uebb6ഠ닚\uebb2꺲ູフ牏\u0e16뉳\u1471쫨\u0e19ࠬ漯ఱ罎\u1abbꮞ\uff43餉ῠ꫏䔽븠倣᰹ເࢼꔱ጗뉲뵴擓", stringKey));
            break;
        case 194:
            formulaText.Insert(position, RecordTableEnumerator.b("\uec1e囙鲱", stringKey));
            break;
        case 197:
            formulaText.Insert(position, RecordTableEnumerator.b("\uec1c囙鲨࿒贉梤뾳\u1aa7σ䪨穯\u146b죹ˁⲻË뿃⣫愫횧㦽刿檷", stringKey));
            break;
        case 204:
            formulaText.Insert(position, RecordTableEnumerator.b("\uec1c囙鲨࿒貌榱능᜿\u1c32꾱ࢋ третка햓⮀䝱楻횒⽽\u1b5f", stringKey));
            break;
        case 216:
            formulaText.Insert(position, RecordTableEnumerator.b("\uec1c囙鲦եଯ쿌䨲蛿\u1475쨪\u0e22⥨缰癬", stringKey));
            break;
        case 219:
            formulaText.Insert(position, RecordTableEnumerator.b("\uec1c囙鲩࿗貅榬능\u1c37", stringKey));
            break;
        case 220:
            formulaText.Insert(position, RecordTableEnumerator.b("\uec1c囙鲾࿍責榳뾺ᜳ󲻠ꀴ฻쿍䨲蛿\u1475쨪\u0e22⥨缰癓₼飖ྸἸ븶ಱ뷴", stringKey));
            break;
        case 227:
            formulaText.Insert(position, RecordTableEnumerator.b("\uec1e兀鲰", stringKey));
            break;
        case 228:
            formulaText.Insert(position, RecordTableEnumerator.b("\uec1c囙鲨࿒贉梤뾳\u1aa7󳎫\u2b60ாज़ẕᦽ⼔䰁处⩋룏ࢾ혪ಷ㧜鵘ᾶ⼴㑯", stringKey));
            break;
        case 269:
            formulaText.Insert(position, RecordTableEnumerator.b("\uec1c囙鲟྅頛榴.ಳ뾼᜿", stringKey));
            break;
        case 270:
            formulaText.Insert(position, RecordTableEnumerator.b("\uec1c囙鲧࿗貅榬능᜻󳏠ꁿฬ\uf8f7䨲蛿\u1475쨪\u0e22⥻纪", stringKey));
            break;
        case 272:
            // Same arguments as code 5.
            formulaText.Insert(position, RecordTableEnumerator.b("\uec1e靘鲰", stringKey));
            break;
        case 317:
            formulaText.Insert(position, RecordTableEnumerator.b("\uec1c囙鲨࿒贉梤뾳\u1aa7󳎫ꂿ฽콐䩬穯\u146b죹ຸ望₰餱Ᾰ꫋䕸븼", stringKey));
            break;
        case 318:
            formulaText.Insert(position, RecordTableEnumerator.b("\uec1c囙鲨࿒貌榱능᜿\u1c32꾱ࢋ調丽᣹榷胥ヶ໎몷", stringKey));
            break;
        case 319:
            formulaText.Insert(position, RecordTableEnumerator.b("\uec1c四鲥࿒贉梤뾳\u1aa7󳎫ꂿ฽콐䩬穯\u146b죹ຸ⥪罳♜餰ṻ", stringKey));
            break;
        case 320:
            formulaText.Insert(position, RecordTableEnumerator.b("\uec1c袙鲨ྈᬙ룳\uddda뵷荼\ue722智᧘腰姟ா", stringKey));
            break;
        case 321:
            formulaText.Insert(position, RecordTableEnumerator.b("\uec1c囙鲨࿒貌榠ᜯ󳸠ꁿี콐䩬穯\u146b죹", stringKey));
            break;
        case 322:
            formulaText.Insert(position, RecordTableEnumerator.b("\uec1c囙鲨࿒贉梤뾳\u1aa7󳎫ꂿ฽콐䩬穯", stringKey));
            break;
        case 323:
            formulaText.Insert(position, RecordTableEnumerator.b("\uec1c囙鲨࿒贖榰\u0eefᜳ󲬠\ua6c2ิ콐䩬穯\u146b죹ຸ⥪罳♜饆ྲ띭", stringKey));
            break;
        case 324:
            formulaText.Insert(position, RecordTableEnumerator.b("\uec1c囙鲨࿒貌榱능᜿\u1c32꾱ࢋ调两᣹楴没ヴ໎몷", stringKey));
            break;
        case 329:
            formulaText.Insert(position, RecordTableEnumerator.b("\uec1c囙鲿྅頏榴능᜾\u1c3c꾱ࢋ夝诪永긿걍", stringKey));
            break;
        case 330:
            formulaText.Insert(position, RecordTableEnumerator.b("\uec1c袘鲥຾", stringKey));
            break;
        case 336:
            formulaText.Insert(position, RecordTableEnumerator.b("\uec1e余鲮", stringKey));
            break;
        case 344:
            formulaText.Insert(position, RecordTableEnumerator.b("\uec1c囙鲨࿒贉梤뾳\u1aa7σ䪨穱\u146e쀷", stringKey));
            break;
        case 345:
            formulaText.Insert(position, RecordTableEnumerator.b("\uec1e囙鲨ၐ", stringKey));
            break;
        case 354:
            formulaText.Insert(position, RecordTableEnumerator.b("\uec1e誠鲨࿒贉梤뾳\u1aa7", stringKey));
            break;
        case 358:
            formulaText.Insert(position, RecordTableEnumerator.b("\uec1a衘鲠฼負梤뾳\u1aa7󳎫ꂿ฽콐䩬穯\u146b죹ຸ级礪ᾶ飀Ᾱ꫊䕲븶", stringKey));
            break;
        case 359:
            formulaText.Insert(position, RecordTableEnumerator.b("\uec1c囙鲨࿒贉梤뾳\u1aa7󳎫ꂿ฽콐䩬穯\u146b죹ຸ级礪ᾶ飑", stringKey));
            break;
        case 361:
            formulaText.Insert(position, RecordTableEnumerator.b("\uec1c囙鲿\u061b焸", stringKey));
            break;
        case 363:
            formulaText.Insert(position, RecordTableEnumerator.b("\uec1c囙鲿྅頏榴.", stringKey));
            break;
        case 364:
            formulaText.Insert(position, RecordTableEnumerator.b("\uec1c囙鲿՚กొ牐롙韍", stringKey));
            break;
        case 366:
            formulaText.Insert(position, RecordTableEnumerator.b("\uec1c囙鲪࿁卦撐落\u1c2f⢱吲虢扭吧샫鷲뀬柵ओ扻佦骑쫧ஹ\u0e2b", stringKey));
            break;
        case 367:
            formulaText.Insert(position, RecordTableEnumerator.b("\uec1c囙鲨࿒貌榱능᜿\u1c32꾱ࢋ調丽᣹榷행", stringKey));
            break;
        default:
            // Codes without a case are looked up through RecordDefinition.FindRecordByCode, and
            // the definition's Name is used in place of a fixed text.
            RecordDefinition definition = RecordDefinition.FindRecordByCode(code);
            // An unknown code returns here. Commas added above stay in formulaText, positions is
            // not trimmed and no closing text is appended; with count 0, the end offset added
            // above also stays.
            if (definition == null) {
                return;
            }
            // Name and the text returned for the one-character argument are joined first, so both
            // go in with a single insert at position.
            formulaText.Insert(position, definition.Name + RecordTableEnumerator.b("뷆", stringKey));
            break;
        }
        // Only counts of 2 or more leave extra entries; counts 0 and 1 leave positions as they
        // are.
        if (tokens[offset] - 1 > 0) {
            // Removes the c - 1 entries after first, keeping positions[first] as the start of the
            // whole expression for a token that encloses it. Example: count 3 with five entries
            // removes indices 3 and 4, leaving three entries with index 2 last.
            positions.RemoveRange(positions.Count - tokens[offset] + 1, tokens[offset] - 1);
        }
        // The closing text is appended at the end of formulaText, after the last operand, not at a
        // recorded position.
        formulaText.Append(RecordTableEnumerator.b("\uec10", stringKey));
    }
}
