/*
 * Marks a spot where a cup can sit and routes ingredient drops to that cup. A CUPS ingredient
 * clears all cups in the scene and creates a fresh one of the chosen size. Any other ingredient
 * goes to the current cup's Drink, and a successful add circles it on the ticket. The members are
 * virtual, so subclasses can change how placing and resetting work.
 */
using UnityEngine;

public class CupArea : MonoBehaviour
{
    [SerializeField]
    protected GameManager manager;
    [SerializeField]
    protected GameObject cupPrefab;
    public Cup cup;
    [SerializeField]
    protected CupView cupView;

    public AudioClip[] FX = new AudioClip[3];

    public bool cupPlaced;

    public virtual bool AddIngredient(IngredientData i)
    {
        bool added = false;

        if(i.iType == IngredientType.CUPS)
        {
            // Only one cup may exist: each area's ResetDrink runs first, which destroys existing
            // cups.
            if (manager.cupExists)
            {
                foreach (CupArea c in FindObjectsOfType<CupArea>())
                    c.ResetDrink();
            }

            // Create new Cup
            GameObject newCup = Instantiate(cupPrefab);
            // Placing the cup comes before Setup, so the cup already has its home and view when
            // its drink is reset and sized.
            PlaceCup(newCup.GetComponent<Cup>());
            manager.cupExists = true;
            cup.Setup(this);
            cup.SetCupSize(i.iValue);
            cup.RefreshUI();

            manager.CircleTicket(i.iType, i.iValue);

            added = true;

            if (manager.tutorial) { Fungus.Flowchart.BroadcastFungusMessage("CheckStage"); }
        }
        else if (cupPlaced)
        {
            // A non-cup ingredient is accepted only while this area holds a cup, and only if Drink
            // validation agrees.
            added = cup.drink.AddIngredient(i.iType, i.iValue);

            if (added)
            {
                cup.RefreshUI();
                manager.CircleTicket(i.iType, i.iValue);
                if (manager.tutorial) { Fungus.Flowchart.BroadcastFungusMessage("CheckStage"); }
            }
        }

        return added;
    }

    public virtual bool PlaceCup(Cup c)
    {
        cup = c;
        cupPlaced = true;
        cup.SetHome(this);
        cup.SetSortingOrder(6, 4);
        return true;
    }

    /// <summary>
    /// Destroys the cup and clears the shared cupExists flag and the ticket circles. It is used for
    /// the trash and for new cups.
    /// </summary>
    public virtual void ResetDrink()
    {
        if (cup != null)
        {
            cup.cupView.Show(false);
            Destroy(cup.gameObject);
        }
        manager.cupExists = false;
        manager.ResetTicketCircle();
        cupPlaced = false;
    }

    /// <summary>
    /// Unlike ResetDrink, the cup object survives. This is used when the cup has moved to another
    /// area.
    /// </summary>
    public virtual void ReleaseDrink()
    {
        cupView.Show(false);
        cupPlaced = false;
        cup = null;
    }
}
