/// <summary>
/// Pairs an ActionTag with an integer depth.
/// </summary>
public struct mContext
{
    public ActionTag mActionTag;
    public int depth;
}
