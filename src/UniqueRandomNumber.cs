/*
 * Draws integers from min (inclusive) to max (exclusive) with no repeats, until Clear resets the
 * history.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class UniqueRandomNumber
{
    public int min;
    public int max;

    private int nextNumber;

    private List<int> generatedNumbers = new List<int>();

    private int iCounter;

    public void Clear()
    {
        generatedNumbers.Clear();
    }

    public int GenerateNexNumber()
    {
        nextNumber = UnityEngine.Random.Range(min, max);


        // Redraws until an unused value appears. Once all max minus min values are used, this loop
        // never exits, so call Clear before that happens.
        while (IsExist())
        {
            nextNumber = UnityEngine.Random.Range(min, max);
        }
        generatedNumbers.Add(nextNumber);
        return nextNumber;
    }

    private bool IsExist()
    {
        for (iCounter = 0; iCounter < generatedNumbers.Count; iCounter++)
        {
            if (nextNumber == generatedNumbers[iCounter])
            {
                return true;
            }
        }

        return false;
    }
}
