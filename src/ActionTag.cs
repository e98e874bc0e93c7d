/// <summary>
/// Fifteen action tags numbered in declaration order, with none as 0.
/// </summary>
public enum ActionTag
{
    none,

    toGrab,
    toDrop,
    toThrow,
    toPlace,
    toTalk,
    toSwim,
    toDive,
    toSink,
    toRise,
    toHarvest,
    toExamine,
    toBack,
    toOpen,
    toChange
}
