/// <summary>
/// Five quests as bits 0 to 4, which combine into one mask.
/// </summary>
public enum QuestID
{
    none,
    pumpkins01 = 1 << 0, pumpkins02 = 1 << 1, lateCheff = 1 << 2,
    saveRudolph = 1<<3, froggedKing = 1<<4,
}
