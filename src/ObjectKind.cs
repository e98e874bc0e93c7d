/*
 * Object kinds as bit flags with gaps: bits 0 to 10, then 20, then 28 to 30. Because of [Flags],
 * apple | nut (132) prints as "apple, nut", and with no zero member an empty set prints "0".
 */
using System;
[Flags]
public enum ObjectKind
{
    orange          = 1 << 0,
    lemon           = 1 << 1,
    apple           = 1 << 2,
    blueberry       = 1 << 3,
    strawberry      = 1 << 4,
    watermelon      = 1 << 5,
    truffle         = 1 << 6,
    nut             = 1 << 7,
    mushroom        = 1 << 8,
    enemy           = 1 << 9,
    pumpkin         = 1 << 10,
    counterAttack   = 1 << 20,
    crystalBlack    = 1 << 28,
    crystalWhite    = 1 << 29,
    treasureKey     = 1 << 30,
};
