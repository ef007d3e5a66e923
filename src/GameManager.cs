/*
 * Coordinates a round. It is a single shared instance that creates drink orders for the
 * TicketMachine, checks served drinks, keeps score and pushes the input mode to ingredients.
 * Orders come from Drink.RandDrink at the current difficulty. A per-level countdown raises the
 * difficulty as orders are made. ServeDrink and SkipOrder remove the current ticket and ask for a
 * new order when RemoveTicket returns false. In the tutorial, Start does nothing, and tickets come
 * from AddDrinkToOrder.
 */
using System.Collections.Generic;
using UnityEngine;
using Fungus;
using TMPro;
using System.IO;

[System.Serializable]
public struct Score
{
    [SerializeField]
    public int great;
    [SerializeField]
    public int ok;
    [SerializeField]
    public int slow;
    [SerializeField]
    public int total;

    public Score(int g, int o, int s, int t)
    {
        great = g;
        ok = o;
        slow = s;
        total = t;
    }
}

public class GameManager : MonoBehaviour
{
    private static GameManager _instance;

    [SerializeField]
    private int[] drinksPerLevel = new int[3];
    public bool randTest = false;
    public bool tutorial = false;

    [SerializeField]
    private GameObject popupPrefab = null;

    public static GameManager Instance
    {
        get { return _instance; }
    }

    // Ticket Properties
    [SerializeField]
    private TicketMachine ticketMachine = null;
    public TicketMachine TicketMachine
    {
        get { return ticketMachine; }
    }

    public AudioClip[] FX;

    // Stat Counter
    public Score score;
    TextMeshProUGUI scoreText;

    // Drink Array
    public CupArea[] cupAreas;
    public bool cupExists;

    // Clock Reference
    RoundClock clock;

    [SerializeField]
    private int difficultyLevel = 0;

    // Input Properties
    [SerializeField]
    InputMode inputMode;
    public bool draggingIngredient;


    void Awake()
    {
        // A second manager removes only its own component and leaves the first instance in place.
        if (_instance != null && _instance != this)
        {
            Destroy(this);
            return;
        }
        else
            _instance = this;
    }

    public static Color SetAlpha(Color orig, float a)
    {
        orig.a = a;
        return orig;
    }

    // Start is called before the first frame update
    public void Start()
    {
        if (!tutorial)
        {
            // These objects are looked up by the names "Clock" and "Score", so the scene must
            // contain both.
            clock = GameObject.Find("Clock").GetComponent<RoundClock>();
            scoreText = GameObject.Find("Score").GetComponent<TextMeshProUGUI>();

            ticketMachine.Setup(true);
            MakeDrinkOrder();
            ticketMachine.SpawnTicket();

            score = new Score(0, 0, 0, 0);

            clock.StartClock(245);
        }

    }

    public void SkipOrder()
    {
        // A new order is generated only when RemoveTicket returns false. A ticket is spawned
        // either way.
        if (!ticketMachine.RemoveTicket(false))
        {
            MakeDrinkOrder();
        }
        ticketMachine.SpawnTicket();
    }

    public void ChangeDifficulty(int dif)
    {
        // Keeps the level between 0 and 2. For example, level 2 with dif 1 stays at 2.
        if(difficultyLevel + dif >= 0 && difficultyLevel + dif <= 2)
        {
            difficultyLevel += dif;
        }
    }

    // Makes a new drink and updates the ticket
    public void MakeDrinkOrder()
    {

        if (ticketMachine == null)
        {
            // Without an assigned machine, one is added to this GameObject and set up with false.
            ticketMachine = gameObject.AddComponent<TicketMachine>();
            ticketMachine.Setup(false);
        }
        List<Drink> newDrinks = new List<Drink>();

        // Exactly one drink is made unless difficultyLevel is above 2, and then up to four.
        do
        {
            newDrinks.Add(Drink.RandDrink(difficultyLevel));
        } while (difficultyLevel > 2 && newDrinks.Count < 4);

        // Counts down the orders left at this level. For example, a count of 3 becomes -1 on the
        // fourth order, which steps the difficulty up. At level 2 the step is refused and the
        // count keeps falling.
        drinksPerLevel[difficultyLevel]--;

        if(drinksPerLevel[difficultyLevel] < 0)
        {
            ChangeDifficulty(1);
        }

        ticketMachine.SetDrinks(newDrinks);
    }

    public void CreatePopup(string text)
    {
        GameObject newPopup = Instantiate(popupPrefab, GameObject.Find("MainCanvas").transform);
        newPopup.GetComponent<TextMeshProUGUI>().SetText(text);

        // The popup is parented to "MainCanvas" and destroyed after 1.1 seconds.
        Destroy(newPopup, 1.1f);
    }

    public void RecordStat(int nScore, float mult)
    {
        // A multiplier above 1 counts as great, above 0.5 up to 1 as ok, and anything else as
        // slow.
        if (mult > 1)
            score.great++;
        else if (mult > 0.5f)
            score.ok++;
        else
            score.slow++;

        // The total is replaced, not added to, so callers pass the new running total. For example,
        // 450 shows as "0450".
        score.total = nScore;
        scoreText.text = nScore.ToString("0000");
        scoreText.GetComponent<Animator>().SetTrigger("AddScore");
    }

    // Checks if an order is right and updates score
    public bool ServeDrink(Drink drink)
    {

        // Do Check
        if (ticketMachine.CheckOrder(drink))
        {
            CreatePopup("Order\nUp!");
            // The score is taken before the ticket is removed, while the timer still belongs to
            // this order.
            int newScore = score.total + ticketMachine.CalculateScore();
            RecordStat(newScore, ticketMachine.timer.scoreMultiplier);
            
            if (!ticketMachine.RemoveTicket(false))
            { MakeDrinkOrder(); }
            ticketMachine.SpawnTicket();

            // FX[0] plays on success and FX[1] on a wrong drink. Both need an AudioSource on this
            // object.
            GetComponent<AudioSource>().PlayOneShot(FX[0]);
            return true;
        }
        else
        {
            GetComponent<AudioSource>().PlayOneShot(FX[1]);
            return false;
        }
    }

    public void AddDrinkToOrder(Drink newDrink)
    {
        ticketMachine.SetDrinks(new List<Drink>() { newDrink });
        ticketMachine.SpawnTicket();
    }

    public void SaveScore()
    {
        string output = JsonUtility.ToJson(score);
        // Written into the app's persistent data folder, replacing any earlier file.
        File.WriteAllText(Application.persistentDataPath + "/score.json", output);
    }

    public void CircleTicket(IngredientType type, int ing)
    {
        ticketMachine.CircleIngredient(type, ing);
    }

    public void ResetTicketCircle()
    {
        ticketMachine.ResetTicketCircle();
    }

    public void ToggleClickAndDrag()
    {
        if (inputMode == InputMode.HoldToDrag)
            inputMode = InputMode.ClickToDrag;
        else
            inputMode = InputMode.HoldToDrag;

        Debug.Log(inputMode);

        // Set in all ingredients
        foreach (Ingredient i in FindObjectsOfType<Ingredient>())
        {
            i.inputMode = inputMode;
        }
    }

    public void SetInputMode(InputMode mode)
    {
        inputMode = mode;

        // Set in all ingredients
        foreach (Ingredient i in FindObjectsOfType<Ingredient>())
        {
            i.inputMode = inputMode;
        }
    }

    public InputMode GetInputMode()
    {
        return inputMode;
    }
}
