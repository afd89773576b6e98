using System;

/// <summary>
/// Race and star bits for CardDataBase.GetCards, which keeps a card when both its race bit and
/// its star bit are in the mask. The layout makes 0x0FFF (the avatar list) keep the four
/// kingdoms, gold, food and special cards of every star, and leave out the universal and boss
/// races (hydra, demon).
/// </summary>
[Flags]
public enum CardMask
{
    Race_1 = 0x0001,
    Race_2 = 0x0002,
    Race_3 = 0x0004,
    Race_4 = 0x0008,
    Star_2 = 0x0010,
    Star_3 = 0x0020,
    Star_4 = 0x0040,
    Star_5 = 0x0080,
    Race_95 = 0x0100,
    Race_96 = 0x0200,
    Race_99 = 0x0400,
    Star_1 = 0x0800,
    Race_97 = 0x1000,
    Race_100 = 0x2000,
    Race_98 = 0x4000,
}
