/*
 * Keeps a credit balance and returns it after each addition.
 */
using UnityEngine;

[System.Serializable]
public class VirtualCurrency 
{
    public int Credit;

	/// <summary>
	/// Integer division truncates first: weight 100, time 3 and position 2 add 33 * 2 = 66.
	/// timeInMin 0 throws DivideByZeroException.
	/// </summary>
	public int Add(int weight, int timeInMin, short position)
    {
        Credit += weight / timeInMin * position;
        return Credit;
    }

    public int Add(int credit)
    {
        Credit += credit;
        return Credit;
    }
}
