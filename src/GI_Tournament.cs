/*
 * Serializable tournament: a name, its races as int numbers, a credit requirement and a pro-only
 * flag.
 */
using System;

using System.Collections.Generic;

[Serializable]
public class GI_Tournament 
{
	public string Name = string.Empty;
	public List<int> Races = new List<int>();
	public int RequiredCredit = 0;
	public bool IsProOnly = false;
}
