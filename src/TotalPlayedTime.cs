/// <summary>
/// Shows the played time in the pause menu as hours, minutes and seconds ("hh:mm:ss").
/// </summary>
public static class TotalPlayedTime
{
    public static string SecondsToTimeDate(float seconds)
    {
        int total = (int)seconds;
        // Hours are not wrapped at a day, so 25 hours show as 25.
        return (total / 3600).ToString("00") + ":" + (total / 60 % 60).ToString("00") + ":" + (total % 60).ToString("00");
    }
}
