/// <summary>
/// Sequential values 0 to 8, so inserting a name renumbers the ones after it.
/// </summary>
public enum CustomEvent
{
    none,
    lv00_found_page_01,
    lv00_enemy_01_intro,
    lv00_got_table,
    lv00_puzzle_01_done,
    lv00_break_rock,
    lv00_death_byFalling,
    lv00_death_byEnemy,
    lv00_death_byDrowning,
}
