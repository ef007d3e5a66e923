/*
 * Checks Drink on its own, with the shift scene loaded by the constructor: its value and
 * comparison calls, the rules AddIngredient keeps when mixing, and what RandDrink produces at
 * difficulties 0 and 2.
 */
using System.Linq;
using Xunit;

public class DrinkTests
{
    public DrinkTests()
    {
        Game.Load("shift");
    }

    [Fact]
    public void PublicCallsBuildValueAndCompareDrinks()
    {
        Drink order = new Drink(2, 1, 1, 0, 0, 1);
        Assert.Equal(40, order.value);
        Assert.Equal(40, Drink.CalculateValue(order.ingArray));
        Assert.False(order.HasFoam());

        Drink copy = new Drink();
        copy.SetDrinkTicket(order);
        Assert.True(Drink.CompareDrinks(order, copy));
        Drink other = new Drink();
        other.SetDrinkTicket(1, 0, 0, 1, 0, 2);
        Assert.True(other.HasFoam());
        Assert.False(Drink.CompareDrinks(order, other));

        Drink stage = new Drink();
        stage.AddIngredient(IngredientType.CUPS, 1);
        stage.AddIngredient(IngredientType.MILK, 0);
        // A partial drink matches a fuller order as a stage, but a fuller drink does not match a
        // partial one.
        Assert.True(Drink.CompareDrinkStages(stage, order));
        Assert.False(Drink.CompareDrinkStages(order, stage));
        Assert.False(Drink.CompareDrinkStages(other, order));
    }

    [Fact]
    public void AddIngredientKeepsTheMixRules()
    {
        Drink d = new Drink();
        Assert.True(d.AddIngredient(IngredientType.CUPS, 1));
        // A second cup is refused, whatever its size.
        Assert.False(d.AddIngredient(IngredientType.CUPS, 2));
        Assert.False(d.AddIngredient(IngredientType.CUPS, 1));
        Assert.True(d.AddIngredient(IngredientType.MILK, 0));
        Assert.False(d.AddIngredient(IngredientType.MILK, 2));
        Assert.True(d.AddIngredient(IngredientType.ESPRESSO, 0));
        // Two single shots are accepted and merge, leaving the espresso row with index 1 set and
        // index 0 clear. A third shot is refused.
        Assert.True(d.AddIngredient(IngredientType.ESPRESSO, 0));
        Assert.False(d.AddIngredient(IngredientType.ESPRESSO, 0));
        // Indexes out of range, above or below, are refused rather than throwing.
        Assert.False(d.AddIngredient(IngredientType.SYRUP, 5));
        Assert.False(d.AddIngredient(IngredientType.TOPPING, -1));
        Assert.Equal(new[] { false, true, false }, d.ingArray[IngredientType.CUPS]);
        Assert.Equal(new[] { true, false, false }, d.ingArray[IngredientType.MILK]);
        Assert.Equal(new[] { false, true }, d.ingArray[IngredientType.ESPRESSO]);
    }

    [Fact]
    public void RandDrinkFollowsItsDifficulty()
    {
        for (int n = 0; n < 100; n++)
        {
            foreach (int diff in new[] { 0, 2 })
            {
                Drink d = Drink.RandDrink(diff);
                bool milk = d.ingArray[IngredientType.MILK].Contains(true);
                // Every random drink has milk or espresso, and it has foam only when it has milk.
                Assert.True(milk || d.ingArray[IngredientType.ESPRESSO].Contains(true));
                Assert.True(milk || !d.HasFoam());
                Assert.Equal(diff == 2, d.ingArray[IngredientType.SYRUP].Contains(true));
                Assert.Equal(diff == 2, d.ingArray[IngredientType.TOPPING].Contains(true));
                // The value is 150 at difficulty 0 and 450 at difficulty 2.
                Assert.Equal((diff + 1) * 150, d.value);
            }
        }
    }
}
