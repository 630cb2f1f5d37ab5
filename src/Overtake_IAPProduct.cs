/*
 * Serializable pair of a store product id and its Unity Purchasing type.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

[Serializable]
public class Overtake_IAPProduct
{
    public string ProductId;
    public ProductType Type;
}
