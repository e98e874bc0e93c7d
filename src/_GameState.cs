/// <summary>
/// Ten states numbered 0 to 9, sequential rather than bit flags.
/// </summary>
public enum _GameState
{
    play = 0, pause = 1, gameover = 2, dialogue = 3, 
    cutscene = 4, finished = 5, sceneTransition = 6, skinChanger = 7,
    secPlayer = 8, options = 9,
};
