/*
 * Pairs an ingredient category with a slot index that CupArea.AddIngredient uses as a cup size or
 * ingredient slot.
 */
using UnityEngine;

[System.Serializable]
public struct IngredientData
{
    public IngredientType iType;
    public int iValue;

    public IngredientData(IngredientType iType, int iValue)
    {
        this.iType = iType;
        this.iValue = iValue;
    }
}
