/// <summary>
/// The serving area: a cup dropped here is served, and only a right drink stays.
/// </summary>
public class ServeArea : CupArea
{
    public override bool PlaceCup(Cup c)
    {
        if (!manager.ServeDrink(c.drink))
            return false;

        c.home.ReleaseDrink();
        manager.cupExists = false;
        c.StartCoroutine(c.HoldCup());
        return true;
    }
}
