/// <summary>
/// Progress flags as bits 0 through 26 of one int, so a single mask holds the whole set. New flags
/// take the next free bit, and the int has 32.
/// </summary>
public enum GameBools01
{
    none,
    gameIntroDone = 1 << 0, foundChessTable = 1 << 1, freeExitFromHomeLevel = 1 << 2, freePathToTheWell = 1 << 3,
    hasGuardianBracelet = 1 << 4, backToLevel00 = 1 << 5, droppedChess = 1 << 6, stolenChessDialogue = 1 << 7,
    foundAnySkin = 1 << 8, defeatBoss01 = 1 << 9, activatedPlatformHome = 1 << 10, truffleCutScene = 1 << 11,
    gotStoreCoin = 1 << 12, defeatBoss02 = 1 << 13, defeatBoss03 = 1 << 14, defeatBoss04 = 1 << 15, defeatBoss05 = 1 << 16, bikeDestroyed = 1 << 17,
    foundAllPumpkins = 1 << 18, pruCrystalIntro = 1 << 19, cauldronPitLvl07 = 1 << 20,
    cauldron_Lvl_01 = 1 << 21, waterPlat_Lvl_02 = 1 << 22, cauldron_lvl_05 = 1 << 23, pruSpeech_lvl_05 = 1 << 24,
    platformStart_lvl_06 = 1 << 25, skinEnablerPopup = 1 << 26,
};
