/*
 * Data-free PropertyAttribute that only tags the fields it is applied to.
 */
using UnityEngine;

public class LargeSprite : PropertyAttribute {}
