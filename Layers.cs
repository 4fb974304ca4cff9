/*
 * Exposes layer bit masks as plain ints: Nothing has all bits set (-1), Default is zero, and UI is
 * the bit for layer 8.
 */
using UnityEngine;

public class Layers 
{
	private enum Masks
	{
		Nothing = -1,
		Default = 0,
		UI = 1<<8
	}
	
	/// <summary>
	/// ORs all given masks together; with no arguments the result is 0.
	/// </summary>
	public static int Combine(params int[] layers)
	{
		int value = 0;
		
		foreach(int layer in layers)
		{
			value |= layer;
		}
		
		return value;
	}
	
    public static int Nothing {
        get {
            return (int)Masks.Nothing;
        }
    }
    public static int UI {
        get {
            return (int)Masks.UI;
        }
    }
    public static int Default
	{
		get{
			return (int)Masks.Default;
		}
	}
}
