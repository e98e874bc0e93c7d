/*
 * Property attribute that can record an optional name string for an enum field.
 */
using UnityEngine;

public class EnumFlagAttribute : PropertyAttribute
{
	public string enumName;
	
	public EnumFlagAttribute() {}
	
	public EnumFlagAttribute(string name)
	{
		enumName = name;
	}
}
