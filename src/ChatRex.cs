// Character classes the name and chat filters mask with "*" (CreatLegion names the groups): characters the game's
// fonts lack and look-alike forms used to slip past the word table. Plain letters, digits and punctuation of the
// game's languages (EN, ES, RU, JP, ZH_CN) and the chat's own HTML markup match none of them.
public static class ChatRex
{
    // Han radicals, compatibility ideographs and vertical forms standing in for ordinary characters.
    public const string reg_en1 = @"[\u2e80-\u2fff\uf900-\ufaff\ufe30-\ufe4f]";
    // Control, invisible and combining characters slipped in between letters.
    public const string reg_en2 = @"[\u0000-\u0008\u000b\u000c\u000e-\u001f\u007f-\u009f\u0300-\u036f\u1ab0-\u1aff\u1dc0-\u1dff\u200b-\u200f\u202a-\u202e\u2060-\u206f\u20d0-\u20ff\ufe00-\ufe0f\ufe20-\ufe2f\ufeff\ufff9-\ufffd]";
    // Latin look-alikes: IPA letters, small capitals, circled, full-width and mathematical letters and digits.
    public const string reg_en3 = @"[\u0250-\u02af\u1d00-\u1dbf\u2460-\u24ff\uff10-\uff19\uff21-\uff3a\uff41-\uff5a]|\ud835[\udc00-\udfff]|\ud83c[\udd00-\uddff]";
    // Half-width, circled and squared katakana and the katakana extensions.
    public const string reg_en4 = @"[\u31f0-\u31ff\u32d0-\u32fe\u3300-\u3357\uff61-\uff9f]";
    // Historic and extended Cyrillic beyond the Russian alphabet.
    public const string reg_en5 = @"[\u0460-\u0489\u0500-\u052f\u1c80-\u1c8f\u2de0-\u2dff\ua640-\ua69f]";
    // Hangul jamo forms and parenthesized or circled Hangul.
    public const string reg_en6 = @"[\u3131-\u318e\u3200-\u321e\u3260-\u327f\uffa0-\uffdc]";
    // Hangul jamo and syllables.
    public const string reg_en7 = @"[\u1100-\u11ff\ua960-\ua97f\uac00-\ud7ff]";
    // Enclosed CJK signs, hexagrams, pictographs and emoji.
    public const string reg_en8 = @"[\u3220-\u325f\u3280-\u33ff\u4dc0-\u4dff\u2600-\u27bf]|\ud83c[\udc00-\udcff\ude00-\udfff]|\ud83d[\udc00-\udfff]|\ud83e[\udd00-\udfff]";
    // Symbols: Latin-1 signs (not the Spanish and Russian ¡ ¿ ª º « »), super- and subscripts, currency,
    // letter-like symbols (not the Ohm, Kelvin and Angstrom signs, which match ω, k and å when case is ignored),
    // number forms, arrows, mathematical and technical signs.
    public const string reg_en9 = @"[\u00a2-\u00a9\u00ac-\u00b9\u00bc-\u00be\u00d7\u00f7\u2070-\u209f\u20a0-\u20cf\u2100-\u2125\u2127-\u2129\u212c-\u23ff]";
}
