// Stand-in for NGUI 2.x atlases and fonts (UIAtlas, UIFont, BMFont, BMGlyph): no atlas or font data.
using System;
using UnityEngine;

// In NGUI 2 an atlas is a MonoBehaviour on its own prefab; only its inherited name is read.
public class UIAtlas : MonoBehaviour
{
}

public class UIFont : MonoBehaviour
{
    [SerializeField] BMFont mFont = new BMFont();

    public BMFont bmFont
    {
        get { return mFont; }
    }
}

[Serializable]
public class BMFont
{
    // No font data is loaded, so every character is missing from the font: null, as NGUI returns for an unknown glyph.
    public BMGlyph GetGlyph(int index)
    {
        return null;
    }
}

[Serializable]
public class BMGlyph
{
}
