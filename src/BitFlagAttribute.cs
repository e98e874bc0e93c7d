/*
 * Property attribute that stores one Type, given to its constructor, for inspector drawers.
 */
using System;
using UnityEngine;

public class BitFlagAttribute : PropertyAttribute
{
	public Type propType;
	
	public BitFlagAttribute (Type aType)
	{
		propType = aType;
	}
}
