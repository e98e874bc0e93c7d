using UnityEngine;
using static Play;

// Base of the tests of the player, enemies, hazards, bosses, puzzles, platforms and cutscenes: the
// level loaded and its first frames run.
public abstract class WorldTest : GameTest
{
    protected WorldTest()
    {
        LoadLevel();
        Engine.Step(2);
    }
}
