/*
 * Shows up to four drink orders on one UI ticket and gives per-ingredient feedback on the first
 * drink's row. AttachGameObjects fills the text, image and circle arrays from a fixed child
 * layout, and SetUI writes each drink's ingredient flags into them. EnableCircle, ColourCircle,
 * ColourItem and ResetCircles are called from outside to mark what the player used and whether it
 * matched. On Start the ticket collapses its parent layout height to zero, and Update grows it
 * back along an animation curve.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Ticket : MonoBehaviour
{
    /// <summary>
    /// Indexed by result: ColourCircle uses 0 for a mismatch and 1 for a match, ColourItem uses 0
    /// and 2, and ResetCircles fades index 2 to zero alpha.
    /// </summary>
    [SerializeField]
    protected Color[] colours = new Color[3];

    protected string customerName = "";

    [HideInInspector, SerializeField] protected TextMeshProUGUI cName;

    private static readonly string[] CupSize = { "S", "M", "L" };
    [HideInInspector, SerializeField] protected TextMeshProUGUI[] cupSize = new TextMeshProUGUI[4];

    private static readonly string[] Espresso = { "-", "1", "2" };
    [HideInInspector, SerializeField] protected TextMeshProUGUI[] espresso = new TextMeshProUGUI[4];

    private static readonly string[] Milk = { "-", "Mi", "Cr", "Al" };
    [HideInInspector, SerializeField] protected TextMeshProUGUI[] milk = new TextMeshProUGUI[4];

    private static readonly string[] Foam = { "-", "1", "2" };
    [HideInInspector, SerializeField] protected TextMeshProUGUI[] foam = new TextMeshProUGUI[4];

    /// <summary>
    /// Drink i's syrup j sits at i*5 + j, so drink 2, syrup 3 is index 13; toppings use i*3 + j the
    /// same way.
    /// </summary>
    [HideInInspector, SerializeField] protected Image[] syrup = new Image[20]; //4 drinks, 5 syrups
    [HideInInspector, SerializeField] protected Image[] topping = new Image[12]; //4 drinks, 3 toppings

    /// <summary>
    /// Drink i's circles start at i*4, so indices 0 to 3 are the first drink's.
    /// </summary>
    [HideInInspector, SerializeField] protected Image[] machineCircles = new Image[16]; //4 drinks, cup, espresso, milk, foam
    [HideInInspector, SerializeField] protected Image[] syrupCircles = new Image[20]; //4 drinks, 5 syrups
    [HideInInspector, SerializeField] protected Image[] toppingCircles = new Image[12]; //4 drinks, 3 toppings

    [HideInInspector, SerializeField]
    protected List<Drink> drinkList = new List<Drink>();


    #region Object Population
    /// <summary>
    /// Editor helper run from the context menu. It expects child 0 to hold the name text and
    /// children 1 to 4 to be drink rows, each with text children 0 to 3, syrup images 4 to 8 and
    /// topping images 9 to 11, each carrying its circle Image as its own first child.
    /// </summary>
    [ContextMenu("Attach GameObjects")]
    void AttachGameObjects()
    {
        cName = transform.GetChild(0).GetComponent<TextMeshProUGUI>();
        for (int i = 0; i < 4; i++)
        {
            cupSize[i] = transform.GetChild(i+1).GetChild(0).GetComponent<TextMeshProUGUI>();
            machineCircles[i*4] = cupSize[i].transform.GetChild(0).GetComponent<Image>();

            espresso[i] = transform.GetChild(i+1).GetChild(1).GetComponent<TextMeshProUGUI>();
            machineCircles[i * 4 + 1] = espresso[i].transform.GetChild(0).GetComponent<Image>();

            milk[i] = transform.GetChild(i+1).GetChild(2).GetComponent<TextMeshProUGUI>();
            machineCircles[i * 4 + 2] = milk[i].transform.GetChild(0).GetComponent<Image>();

            foam[i] = transform.GetChild(i+1).GetChild(3).GetComponent<TextMeshProUGUI>();
            machineCircles[i * 4 + 3] = foam[i].transform.GetChild(0).GetComponent<Image>();

            // j runs from 4 to 8, so j - 4 gives syrup slot 0 to 4 within the row.
            for (int j = 4; j < 9; j++)
            {
                Debug.Log(transform.GetChild(i + 1).name + " " + transform.GetChild(i + 1).GetChild(j).name);
                syrup[i * 5 + (j - 4)] = transform.GetChild(i + 1).GetChild(j).GetComponent<Image>();
                syrupCircles[i * 5 + (j - 4)] = syrup[i * 5 + (j - 4)].transform.GetChild(0).GetComponent<Image>();
            }

            for (int j = 9; j < 12; j++)
            {
                Debug.Log(transform.GetChild(i + 1).name + " " + transform.GetChild(i + 1).GetChild(j).name);
                topping[i * 3 + (j - 9)] = transform.GetChild(i + 1).GetChild(j).GetComponent<Image>();
                toppingCircles[i * 3 + (j - 9)] = topping[i * 3 + (j - 9)].transform.GetChild(0).GetComponent<Image>();
            }
        }
    }

    LayoutElement layout;

    /// <summary>
    /// Editor helper that sizes the parent LayoutElement to the full rect of the enclosing
    /// TicketMachine.
    /// </summary>
    [ContextMenu("MaxSize")]
    void MaxSize()
    {
        layout = GetComponentInParent<LayoutElement>();
        Rect rect = GetComponentInParent<TicketMachine>().GetComponent<RectTransform>().rect;
        layout.preferredHeight = rect.height;
        layout.preferredWidth = rect.width;

        Debug.Log(rect.height);
        Debug.Log(rect.width);

    }
    #endregion

    /// <summary>
    /// The name argument always replaces the stored one, so adding a drink without a name clears
    /// the shown name. SetUI fills one row per drink and only four rows exist, so a ticket holds at
    /// most four drinks.
    /// </summary>
    public void AddDrink(Drink nDrink, string nName = "")
    {
        drinkList.Add(nDrink);

        SetName(nName);

        gameObject.name = "Ticket: " + customerName;

        SetUI();
    }

    public void SetName(string nName)
    {
        customerName = nName;

        cName.text = "<b>" + customerName + "</b>";
    }

    public virtual void SetUI()
    {
        if(cName.text != null)
        {
            SetName(customerName);
        }

        for (int i = 0; i < drinkList.Count; i++)
        {
            // The cup flag's index picks S, M or L directly, so one cup entry must be true.
            cupSize[i].text = CupSize[System.Array.IndexOf(drinkList[i].ingArray[IngredientType.CUPS], true)];

            // IndexOf gives -1 when no flag is set; adding 1 maps that to "-", and flags 0 and 1
            // to "1" and "2". Milk and foam use the same shift.
            espresso[i].text = Espresso[System.Array.IndexOf(drinkList[i].ingArray[IngredientType.ESPRESSO], true) + 1];

            milk[i].text = Milk[System.Array.IndexOf(drinkList[i].ingArray[IngredientType.MILK], true) + 1];

            foam[i].text = Foam[System.Array.IndexOf(drinkList[i].ingArray[IngredientType.FOAM], true) + 1];

            for (int j = 0; j < drinkList[i].ingArray[IngredientType.SYRUP].Length; j++)
            { 
                syrup[i*5 + j].enabled = drinkList[i].ingArray[IngredientType.SYRUP][j];
            }

            for (int j = 0; j < drinkList[i].ingArray[IngredientType.TOPPING].Length; j++)
            {
                topping[i*3 + j].enabled = drinkList[i].ingArray[IngredientType.TOPPING][j];
            }
        }
    }

    /// <summary>
    /// Only the first drink's circles are reached: machine types index machineCircles by the enum's
    /// integer value, and syrup or topping use ing directly. Only alpha is raised to 1, so the
    /// circle keeps its current colour.
    /// </summary>
    public void EnableCircle(IngredientType type, int ing) //Indicates to the player the Cup's Used Ingredients.
    {
        if (type <= IngredientType.FOAM)
        {
            machineCircles[(int)type].color = GameManager.SetAlpha(machineCircles[(int)type].color, 1);
        }
        else
        {
            if (type == IngredientType.SYRUP)
            {
                syrupCircles[ing].color = GameManager.SetAlpha(syrupCircles[ing].color, 1);
            }
            else
            {
                toppingCircles[ing].color = GameManager.SetAlpha(toppingCircles[ing].color, 1);
            }
        }
    }

    /// <summary>
    /// Convert.ToInt32 turns false into 0 and true into 1, picking colours[0] or colours[1], alpha
    /// included.
    /// </summary>
    public void ColourCircle(IngredientType type, int ing, bool result)
    {
        if (type <= IngredientType.FOAM)
        {
            machineCircles[(int)type].color = colours[System.Convert.ToInt32(result)];
        }
        else if (type == IngredientType.SYRUP)
        {
            syrupCircles[ing].color = colours[System.Convert.ToInt32(result)];
        }
        else
        {
            toppingCircles[ing].color = colours[System.Convert.ToInt32(result)];
        }
    }

    /// <summary>
    /// Tints the ingredient label or icon itself rather than its circle, with a match giving
    /// colours[2]. Machine types always tint row 0, and types with no case are ignored.
    /// </summary>
    public void ColourItem(IngredientType type, int ing, bool result)
    {
        int resultInt = result ? 2 : 0;

        switch(type)
        {
            default:
                break;

            case IngredientType.CUPS:
                Debug.Log(type + " " + colours[resultInt]);
                cupSize[0].color = colours[resultInt];
                break;
            case IngredientType.ESPRESSO:
                Debug.Log(type + " " + colours[resultInt]);
                espresso[0].color = colours[resultInt];
                break;
            case IngredientType.MILK:
                Debug.Log(type + " " + colours[resultInt]);
                milk[0].color = colours[resultInt];
                break;
            case IngredientType.FOAM:
                Debug.Log(type + " " + colours[resultInt]);
                foam[0].color = colours[resultInt];
                break;
            case IngredientType.SYRUP:
                Debug.Log(type + " " + colours[resultInt]);
                syrup[ing].color = colours[resultInt];
                break;
            case IngredientType.TOPPING:
                Debug.Log(type + " " + colours[resultInt]);
                topping[ing].color = colours[resultInt];
                break;

        }
    }

    public void ResetCircles() //Resets the Circles to be disabled.
    {
        // Only the first drink's circles are reset: the first COUNT - 2 machine circles, five
        // syrup and three topping circles, each set to colours[2] at zero alpha until EnableCircle
        // raises it.
        for (int i = 0; i < (int)IngredientType.COUNT- 2; i++)
        {
            machineCircles[i].color = GameManager.SetAlpha(colours[2], 0);
        }

        for (int i = 0; i < 5; i++)
        {
            syrupCircles[i].color = GameManager.SetAlpha(colours[2], 0);
        }

        for (int i = 0; i < 3; i++)
        {
            toppingCircles[i].color = GameManager.SetAlpha(colours[2], 0);
        }
    }

    bool expand = false;
    float expandTime = 0;
    float expandHeight = 0;
    [SerializeField] AnimationCurve expandSpeed;

    /// <summary>
    /// Fires the parent Animator's TicketDown trigger, then keeps the coroutine running for 40
    /// seconds.
    /// </summary>
    public IEnumerator TicketDown()
    {
        transform.parent.GetComponent<Animator>().SetTrigger("TicketDown");

        yield return new WaitForSeconds(40f);
    }

    /// <summary>
    /// SetUI runs first so the rows are filled before the ticket grows; width is set at once, while
    /// height starts at zero and Update raises it toward the machine's rect height.
    /// </summary>
    public void Start()
    {
        SetUI();

        layout = GetComponentInParent<LayoutElement>();
        layout.preferredHeight = 0;

        expand = true;
        Rect rect = GetComponentInParent<TicketMachine>().GetComponent<RectTransform>().rect;
        expandHeight = rect.height;
        layout.preferredWidth = rect.width;
    }

    void Update()
    {
        if (expand)
        {
            expandTime += Time.deltaTime;

            // The curve is read in seconds, so its time axis sets the animation length.
            float interp = expandSpeed.Evaluate(expandTime);

            layout.preferredHeight = interp * expandHeight;

            // Snaps once within 0.1 units: for a height of 400, a curve value of 0.9998 gives
            // 399.92, a gap of 0.08, so height becomes exactly 400. If the curve never gets that
            // close, expansion continues every frame.
            if (expandHeight - layout.preferredHeight < 0.1f)
            {
                layout.preferredHeight = expandHeight;
                expand = false;
                expandTime = 0;
            }
        }
    }

}
