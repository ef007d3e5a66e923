/*
 * Plays the shift scene through the action script: the opening ticket and clock, building, moving,
 * binning and serving cups, skipped orders and difficulty steps, the round-end save, pause and
 * click-to-drag input. Each test reloads the scene in its constructor, and several read the front
 * drink to build or break its order.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class ShiftTests
{
    public ShiftTests()
    {
        Game.Load("shift");
    }

    [Fact]
    public void ShiftStartsWithTicketTimerAndClock()
    {
        // The cup letter comes from the index of the set cup slot, so index 1 gives "M".
        string cup = "SML"[System.Array.IndexOf(Front().ingArray[IngredientType.CUPS], true)].ToString();
        string screen = Acts("wait 0.5");
        Assert.StartsWith("Ticket [500]: " + cup + " ", screen);
        Assert.Contains("Score: 0000  Clock: 4:03", screen);
        Assert.NotNull(Object.FindObjectOfType<DrinkTimer>());
    }

    [Fact]
    public void IngredientsGoIntoTheCupOnItsArea()
    {
        // Milk dragged onto an area with no cup leaves that area empty.
        Assert.Contains("WorkArea2: -", Acts("drag Milk WorkArea2"));
        // Two espresso drags show as one "Double Espresso" entry, and Cream dragged after Milk is
        // not taken.
        string screen = Acts("drag Medium WorkArea1", "drag Espresso WorkArea1", "drag Espresso WorkArea1", "drag Milk WorkArea1", "drag Cream WorkArea1");
        Assert.Contains("WorkArea1: \"In WorkArea1\" Medium, Double Espresso, Milk\n", screen);
        Assert.Contains("circled: Cup, Espresso, Milk\n", screen);
    }

    [Fact]
    public void CupMovesGlidesHomeAndIsBinned()
    {
        // The cup keeps its "In WorkArea1" name after moving to WorkArea2.
        string screen = Acts("drag Small WorkArea1", "drag Foam WorkArea1", "drag \"In WorkArea1\" WorkArea2");
        Assert.Contains("WorkArea1: -", screen);
        Assert.Contains("WorkArea2: \"In WorkArea1\" Small, Foam", screen);
        // Dropped on the HUD, which does not take a cup, the cup goes back to x 0.
        Acts("drag \"In WorkArea1\" HUD");
        Assert.Equal(0, X("In WorkArea1"));
        screen = Acts("drag \"In WorkArea1\" Trash");
        Assert.Contains("WorkArea2: -", screen);
        Assert.DoesNotContain("circled", screen);
        Assert.Null(GameObject.Find("In WorkArea1"));
    }

    [Fact]
    public void ServingScoresARightDrinkAndMarksAWrongOne()
    {
        Drink order = Front();
        // Picks the next cup size round the three, so index 2 wraps to 0. The cup therefore never
        // matches the order.
        int wrong = (System.Array.IndexOf(order.ingArray[IngredientType.CUPS], true) + 1) % 3;
        string screen = Acts("drag " + Ingredient.labels[0][wrong] + " WorkArea1", "drag \"In WorkArea1\" ServeArea");
        Assert.Contains("circled: Cup red", screen);
        Assert.Contains("Sound: Wrong", screen);
        Assert.Equal(-4, X("In WorkArea1"));

        Acts("drag \"In WorkArea1\" Trash");
        Acts(Build(order, "WorkArea1"));
        screen = Acts("drag \"In WorkArea1\" ServeArea");
        Assert.Contains("Popup: Order Up!", screen);
        // The score shows the order's value padded to four digits, so 150 shows as 0150.
        Assert.Contains("Score: " + order.value.ToString("0000"), screen);
        Assert.Contains("Sound: OrderUp", screen);
        Assert.Equal(1, GameManager.Instance.score.ok);
        Assert.NotSame(order, Front());
        screen = Acts("wait 2");
        Assert.Single(Object.FindObjectsOfType<Ticket>());
        Assert.Contains("WorkArea1: -", screen);
    }

    [Fact]
    public void SkipOrderBringsTheNextTicket()
    {
        Drink first = Front();
        Acts("send GameManager SkipOrder", "wait 2");
        Assert.NotSame(first, Front());
        Assert.Single(GameManager.Instance.TicketMachine.Drinks.list);
        Assert.Single(Object.FindObjectsOfType<Ticket>());
    }

    [Fact]
    public void OrdersGetHarderAfterDrinksPerLevel()
    {
        // Three skips step the difficulty so the order has exactly one of syrup or topping. Six
        // skips bring both.
        Acts("send GameManager SkipOrder", "send GameManager SkipOrder", "send GameManager SkipOrder");
        Assert.NotEqual(Front().ingArray[IngredientType.SYRUP].Contains(true), Front().ingArray[IngredientType.TOPPING].Contains(true));
        Acts("send GameManager SkipOrder", "send GameManager SkipOrder", "send GameManager SkipOrder");
        Assert.True(Front().ingArray[IngredientType.SYRUP].Contains(true) && Front().ingArray[IngredientType.TOPPING].Contains(true));
    }

    [Fact]
    public void RoundEndSavesTheScore()
    {
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        // 246 seconds of waiting run the clock, seen at 4:03 just after the start, down to 0:00.
        // The round end then writes the all-zero score to score.json under the temporary
        // persistent path.
        Assert.Contains("Clock: 0:00", Acts("wait 246"));
        Assert.Equal("{\"great\":0,\"ok\":0,\"slow\":0,\"total\":0}", File.ReadAllText(Application.persistentDataPath + "/score.json"));
    }

    [Fact]
    public void PauseStopsClockAndCupsUntilResumed()
    {
        // Keeps the four characters after "Clock: ", such as 4:03, to compare later.
        string clock = Acts("drag Small WorkArea1", "key Escape").Split("Clock: ")[1].Substring(0, 4);
        // While paused, three seconds pass without the clock changing, and neither the move nor
        // the milk drag is taken.
        string screen = Acts("wait 3", "drag \"In WorkArea1\" WorkArea2", "drag Milk WorkArea1");
        Assert.Contains("Paused", screen);
        Assert.Contains("Clock: " + clock, screen);
        Assert.Contains("WorkArea1: \"In WorkArea1\" Small\n", screen);
        screen = Acts("key Escape", "wait 2", "drag \"In WorkArea1\" WorkArea2");
        Assert.DoesNotContain("Paused", screen);
        Assert.DoesNotContain("Clock: " + clock, screen);
        Assert.Contains("WorkArea2: \"In WorkArea1\" Small", screen);
    }

    [Fact]
    public void ClickToDragPicksUpAndDrops()
    {
        // In click-to-drag mode, one click picks up an item and a later click drops it where the
        // pointer was moved.
        Assert.Contains("Dragging an item", Acts("send GameManager ToggleClickAndDrag", "click Large", "move WorkArea1"));
        Assert.Contains("WorkArea1: \"In WorkArea1\" Large", Acts("click Large"));
        string screen = Acts("click \"In WorkArea1\"", "move WorkArea2", "click \"In WorkArea1\"");
        Assert.Contains("WorkArea2: \"In WorkArea1\" Large", screen);
        Acts("send GameManager SetInputMode HoldToDrag");
        Assert.Equal(InputMode.HoldToDrag, Object.FindObjectOfType<Ingredient>().inputMode);
    }

    [Fact]
    public void CheckOrderColoursMissingAndWrongParts()
    {
        TicketMachine machine = GameManager.Instance.TicketMachine;
        machine.RemoveTicket(true);
        machine.SetDrinks(new List<Drink> { new Drink(2, 1, 1, 0, 0, 1) });
        machine.SpawnTicket();
        Drink cup = new Drink(3, 2, 0, 0, 0, 1);
        Assert.False(machine.CheckOrder(cup));
        string screen = Acts("wait 2");
        // Parts of the ticket that differ from the cup are marked red, and matching parts are
        // marked green.
        Assert.Contains("Ticket [500]: M 1 Mi[red] - | syrups: Vanilla[red] | toppings: -\n  circled: Cup red, Espresso green, Caramel red", screen);
    }

    [Fact]
    public void RemoveTicketKeepsTicketsAndDrinksInStep()
    {
        Drink second = new Drink(1, 0, 0, 0, 0, 1);
        GameManager.Instance.AddDrinkToOrder(second);
        // Skipping brings the appended drink to the front and leaves it alone in the list. A
        // second skip then shows two tickets after two seconds.
        Acts("send GameManager SkipOrder");
        Assert.Same(second, Front());
        Assert.Single(GameManager.Instance.TicketMachine.Drinks.list);
        Acts("send GameManager SkipOrder", "wait 2");
        Assert.NotSame(second, Front());
        Assert.Equal(2, Object.FindObjectsOfType<Ticket>().Length);
    }
}
