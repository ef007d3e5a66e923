/*
 * Stores a drink as six bool arrays, one per ingredient category, where true marks a chosen slot.
 * Drinks are built at random for orders, from counts or arrays, or step by step as the player adds
 * ingredients. AddIngredient works on a copy of the category array and lets ValidateDrink decide
 * the rule for that category. CompareDrinks checks for an exact match. CompareDrinkStages checks
 * that everything in one drink is also in another.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Assertions;

[Serializable]
public struct IngArray
{
    [SerializeField]
    private bool[] cup;
    [SerializeField]
    private bool[] espresso;
    [SerializeField]
    private bool[] milk;
    [SerializeField]
    private bool[] foam;
    [SerializeField]
    private bool[] syrup;
    [SerializeField]
    private bool[] topping;

    /// <summary>
    /// Not serialized, so deserialized instances read false here, and SetDrinkTicket then
    /// reallocates their arrays.
    /// </summary>
    [NonSerialized]
    public bool init;

    /// <summary>
    /// The bool argument is not used. The array sizes are cup 3, espresso 2, milk 3, foam 2, syrup
    /// 5, topping 3.
    /// </summary>
    public IngArray(bool i = true)
    {
        cup = new bool[3];
        espresso = new bool[2];
        milk = new bool[3];
        foam = new bool[2];
        syrup = new bool[5];
        topping = new bool[3];

        init = true;
    }

    public IngArray(IngArray p)
    {
        // Only the array references are copied, so both structs share the same arrays.
        cup = p.cup;
        espresso = p.espresso;
        milk = p.milk;
        foam = p.foam;
        syrup = p.syrup;
        topping = p.topping;

        init = true;
    }

    public bool[] this[IngredientType key]
    {
        get { return this[(int)key]; }
        set { this[(int)key] = value; }
    }

    /// <summary>
    /// Indexes 0 to 5 map to cup, espresso, milk, foam, syrup, topping. Any other index reads null
    /// and ignores writes.
    /// </summary>
    public bool[] this[int key]
    {
        get
        {
            switch (key)
            {
                case 0:
                    return cup;
                case 1:
                    return espresso;
                case 2:
                    return milk;
                case 3:
                    return foam;
                case 4:
                    return syrup;
                case 5:
                    return topping;
                default:
                    return null;
            }
        }
        set
        {
            switch (key)
            {
                case 0:
                    cup = value;
                    break;
                case 1:
                    espresso = value;
                    break;
                case 2:
                    milk = value;
                    break;
                case 3:
                    foam = value;
                    break;
                case 4:
                    syrup = value;
                    break;
                case 5:
                    topping = value;
                    break;
                default:
                    break;
            }

        }
    }
}

[Serializable]
public class Drink
{
    // Ingredient Properties
    [SerializeField]
    public IngArray ingArray;

    // Ticket Properties
    public int value = -1;

    public static Drink RandDrink(int diff = 0)
    {
        Drink newDrink = new Drink(IngArraySetup());
        int r;

        // The integer Range excludes its upper bound, so the cup index is 1 or 2.
        newDrink.AddIngredient(IngredientType.CUPS, UnityEngine.Random.Range(1, 3));

        // r is 0 to 3. Espresso is added unless r is 0, and milk unless r is 3. So r 1 or 2 gives
        // both, 0 gives milk only, and 3 gives espresso only.
        if (( r = UnityEngine.Random.Range(0, 4)) != 0)
            newDrink.AddIngredient(IngredientType.ESPRESSO, UnityEngine.Random.Range(0, 2));
        if (r != 3)
            newDrink.AddIngredient(IngredientType.MILK, UnityEngine.Random.Range(0, 3));
        // Foam is offered only when milk was chosen.
        if (Array.Exists(newDrink.ingArray[IngredientType.MILK], x => x))
            newDrink.AddIngredient(IngredientType.FOAM, UnityEngine.Random.Range(0, 2));


        if (diff > 0) 
        { 
            const int HARD = 2;
            int level = diff;
            int index;
            // Difficulty 1 randomly picks syrup (level 0) or topping (level 1). Difficulty 2 adds
            // both.
            if (diff < HARD)
            {
                level = UnityEngine.Random.Range(0, 2);
            }

            if (level == 0 || level == HARD)
            {
                index = UnityEngine.Random.Range(0, newDrink.ingArray[IngredientType.SYRUP].Length);
                newDrink.AddIngredient(IngredientType.SYRUP, index);
                


                // A chance to add another, but it can't be the same one;
                if (UnityEngine.Random.Range(0, 2) > 0)
                {
                    // The second pick is drawn from 0 to 3. If it equals the first, it moves up
                    // one and wraps below 4. For example, index 2 and i2 2 give i2 3.
                    int i2 = UnityEngine.Random.Range(0, newDrink.ingArray[IngredientType.SYRUP].Length - 1);
                    if (index == i2) i2 = (i2 + 1) % (newDrink.ingArray[IngredientType.SYRUP].Length - 1);
                    newDrink.AddIngredient(IngredientType.SYRUP, i2);
                }
            }
            if (level == 1 || level == HARD)
            {
                index = UnityEngine.Random.Range(0, newDrink.ingArray[IngredientType.TOPPING].Length);
                newDrink.AddIngredient(IngredientType.TOPPING, index);

                // A chance to add another, but it can't be the same one;
                if (UnityEngine.Random.Range(0, 2) > 0)
                {
                    int i2 = UnityEngine.Random.Range(0, newDrink.ingArray[IngredientType.TOPPING].Length - 1);
                    if (index == i2) i2 = (i2 + 1) % (newDrink.ingArray[IngredientType.TOPPING].Length - 1);
                    newDrink.AddIngredient(IngredientType.TOPPING, i2);
                }
            }
        }

        // Replaces any computed value: difficulty 0 gives 150 and difficulty 2 gives 450.
        newDrink.value = (diff + 1) * 150;
        return newDrink;
    }

    /// <summary>
    /// These counts are 1-based, and 0 means none. For example, nEsp 2 sets espresso slot 1. nSize
    /// must be at least 1.
    /// </summary>
    public Drink(int nSize, int nSyrup, int nMilk, int nTop, int nFoam, int nEsp)
    {
        Debug.Log(nSize + " - " + nSyrup + " - " + nMilk + " - " + nTop + " - " + nFoam + " - " + nEsp);
        ingArray = IngArraySetup();
        ingArray[IngredientType.CUPS][nSize - 1] = true;

        if (nEsp > 0)
            ingArray[IngredientType.ESPRESSO][nEsp - 1] = true;

        if (nMilk > 0)
            ingArray[IngredientType.MILK][nMilk - 1] = true;

        if (nFoam > 0)
            ingArray[IngredientType.FOAM][nFoam - 1] = true;


        if (nSyrup > 0)
            ingArray[IngredientType.SYRUP][nSyrup - 1] = true;
        
        if (nTop > 0)
            ingArray[IngredientType.TOPPING][nTop - 1] = true;

        value = CalculateValue(ingArray);
    }

    public Drink(bool[] nSize, bool[] nSyrup, bool[] nMilk, bool[] nTop, bool[] nFoam, bool[] nEsp)
    {
        Debug.Log(nSize + " - " + nSyrup + " - " + nMilk + " - " + nTop + " - " + nFoam + " - " + nEsp);
        ingArray = IngArraySetup();

        // The arrays passed in are stored as they are, not copied.
        ingArray[IngredientType.CUPS] = nSize;
        ingArray[IngredientType.ESPRESSO] = nEsp;
        ingArray[IngredientType.MILK] = nMilk;
        ingArray[IngredientType.FOAM] = nFoam;
        ingArray[IngredientType.SYRUP] = nSyrup;
        ingArray[IngredientType.TOPPING] = nTop;

        value = CalculateValue(ingArray);
    }

    public Drink(IngArray nProps)
    {
        ingArray = new IngArray(nProps);
        value = CalculateValue(ingArray);
    }

    public Drink()
    {
        ingArray = IngArraySetup();
        value = 0;
    }

    public void SetDrinkTicket(int nSize, int nEsp, int nMilk, int nFoam, int nSyrup, int nTop, string nName = "")
    {
        if (!ingArray.init)
        {
            ingArray = IngArraySetup();
        }

        // Unlike the counting constructor, these indexes are 0-based and every category gets one
        // slot set.
        ingArray[IngredientType.CUPS][nSize] = true;
        ingArray[IngredientType.ESPRESSO][nEsp] = true;
        ingArray[IngredientType.MILK][nMilk] = true;
        ingArray[IngredientType.FOAM][nFoam] = true;
        ingArray[IngredientType.SYRUP][nSyrup] = true;
        ingArray[IngredientType.TOPPING][nTop] = true;
    }

    public void SetDrinkTicket(Drink ticket)
    {
        if (!ingArray.init)
        {
            ingArray = IngArraySetup();
        }

        // Array references are shared with ticket, so later changes to either drink show in both.
        ingArray[IngredientType.CUPS] = ticket.ingArray[IngredientType.CUPS];
        ingArray[IngredientType.ESPRESSO] = ticket.ingArray[IngredientType.ESPRESSO];
        ingArray[IngredientType.MILK] = ticket.ingArray[IngredientType.MILK];
        ingArray[IngredientType.FOAM] = ticket.ingArray[IngredientType.FOAM];
        ingArray[IngredientType.SYRUP] = ticket.ingArray[IngredientType.SYRUP];
        ingArray[IngredientType.TOPPING] = ticket.ingArray[IngredientType.TOPPING];
    }

    public static IngArray IngArraySetup()
    {
        var props = new IngArray
        {
            [IngredientType.CUPS] = new bool[3],
            [IngredientType.ESPRESSO] = new bool[2],
            [IngredientType.MILK] = new bool[3],
            [IngredientType.FOAM] = new bool[2],
            [IngredientType.SYRUP] = new bool[5],
            [IngredientType.TOPPING] = new bool[3]
        };
        return props;
    }

    public void ResetDrink()
    {
        ingArray = IngArraySetup();
    }

    /// <summary>
    /// Scores 10 per set flag across all categories. For example, cup, espresso and milk give 30.
    /// </summary>
    public static int CalculateValue(IngArray nProps)
    {
        int value = 0;
        for (int i = 0; i < (int)IngredientType.COUNT; i++)
        {
            foreach (bool ing in nProps[i])
                if (ing)
                    value++;
        }

        return value * 10;
    }

    public bool HasFoam()
    {
        return ingArray[IngredientType.FOAM].Contains(true);
    }

    public bool AddIngredient(IngredientType type, int value)
    {
        // An out-of-range slot returns false without changing anything.
        if(value >= 0 && value < ingArray[type].Length)
        {
            // Validation runs on a copy, so a rejected add leaves the real array untouched.
            List<bool> newBool = new List<bool>();
            newBool.AddRange(ingArray[type]);

            if (UnityEngine.Object.FindObjectOfType<GameManager>().tutorial)
            {
                if (type == IngredientType.ESPRESSO || type == IngredientType.FOAM)
                {
                    // In the tutorial, asking for slot 1 when slot 0 is set becomes a request for
                    // 0, which ValidateDrink turns into an upgrade from 0 to 1.
                    if (value == 1 && ingArray[type][0])
                    {
                        value = 0;
                    }
                }
            }

            if (ValidateDrink(type, newBool.ToArray(), ref value))
            {
                ingArray[type][value] = true;
                return true;
            }
        }

        return false;
    }

    public bool ValidateDrink(IngredientType type, bool[] test, ref int value)
    {
        // Cup and milk allow one slot, added once. Adding a set slot or a second slot fails.
        if (type == IngredientType.CUPS || type == IngredientType.MILK)
        {
            if (!test[value])
            {
                test[value] = true;
                if (test.Where(x => x).Count() > 1)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        } else if(type == IngredientType.ESPRESSO || type == IngredientType.FOAM)
        {
            // A second add of slot 0 clears slot 0 in the real array and sets slot 1. Otherwise at
            // most one slot may be set. Re-adding slot 1 when it is already set passes.
            if(test[0] && value == 0)
            {
                ingArray[type][0] = false;
                value = 1;
            }
            else
            {
                test[value] = true;
                if (test.Where(x => x).Count() > 1)
                {
                    return false;
                }
            }
        }

        // Syrup and topping always pass, so they allow any mix, and re-adding the same slot is
        // accepted.
        return true;
    }

    public static bool CompareDrinks(Drink a, Drink b)
    {
        bool result = true;
        for (int i = 0; i < (int)IngredientType.COUNT; i++)
        {
            // Every category is checked without stopping early, so each mismatch is logged.
            bool res = a.ingArray[i].SequenceEqual(b.ingArray[i]);
            if (!res)
                Debug.Log((IngredientType)i + " == " + res);
            result &= res;
        }

        return result;
    }

    /// <summary>
    /// True when every flag set in a is also set in b, so b may hold more. For example, a with milk
    /// 0 against b with milk 0 and foam 1 gives true.
    /// </summary>
    public static bool CompareDrinkStages(Drink a, Drink b)
    {
        bool ret = true;

        for (int i = 0; i < (int)IngredientType.COUNT; i++)
        {
            bool res = true;
            for (int j = 0; j < a.ingArray[i].Length; j++)
            {
                if (a.ingArray[i][j] && !b.ingArray[i][j])
                {
                    res = false;
                    break;
                }
            }

            ret &= res;
        }

        return ret;
    }
}
