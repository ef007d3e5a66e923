using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays a scene through the example's actions.
/// </summary>
public static class Play
{
    public static string Acts(params string[] actions)
    {
        string screen = Game.Screen();
        foreach (string action in actions)
            screen = Game.Act(action);
        return screen;
    }

    public static Drink Front()
    {
        return GameManager.Instance.TicketMachine.Drinks[0];
    }

    /// <summary>
    /// The drags that build the drink in an area, cup first.
    /// </summary>
    public static string[] Build(Drink d, string area)
    {
        return Enumerable.Range(0, 6).SelectMany(t => Enumerable.Range(0, d.ingArray[t].Length).Where(i => d.ingArray[t][i])
            .Select(i => "drag \"" + Ingredient.labels[t][i] + "\" " + area)).ToArray();
    }

    public static float X(string name)
    {
        return GameObject.Find(name).transform.position.x;
    }
}
