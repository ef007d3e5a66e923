/*
 * Shows a drink's ingredients by turning child objects on and off, one per slot in the drink's
 * bool arrays. SetDrink keeps a reference to the Drink, so later changes show up on the next SetUI
 * call. Show hides or shows the whole view.
 */
using UnityEngine;

public class CupView : MonoBehaviour
{
    public GameObject content;
    public GameObject background;

    /// <summary>
    /// Starts as an empty drink, so Start hides every ingredient until SetDrink runs.
    /// </summary>
    [SerializeField]
    protected Drink drink = new Drink();

    public GameObject[] espresso;

    public GameObject[] milk;

    public GameObject[] foam;

    public GameObject[] syrup;

    public GameObject[] topping;

    public void SetDrink(Drink nDrink)
    {
        drink = nDrink; SetUI();
    }

    public void SetUI()
    {
        // Each object array must have at least as many entries as the matching bool array
        // (espresso 2, milk 3, foam 2, syrup 5, topping 3). Cup size is not shown here.
        for (int i = 0; i < drink.ingArray[IngredientType.ESPRESSO].Length; i++)
        {
            espresso[i].SetActive(drink.ingArray[IngredientType.ESPRESSO][i]);
        }
        for (int i = 0; i < drink.ingArray[IngredientType.MILK].Length; i++)
        {
            milk[i].SetActive(drink.ingArray[IngredientType.MILK][i]);
        }
        for (int i = 0; i < drink.ingArray[IngredientType.FOAM].Length; i++)
        {
            foam[i].SetActive(drink.ingArray[IngredientType.FOAM][i]);
        }
        for (int i = 0; i < drink.ingArray[IngredientType.SYRUP].Length; i++)
        {
            syrup[i].SetActive(drink.ingArray[IngredientType.SYRUP][i]);
        }
        for (int i = 0; i < drink.ingArray[IngredientType.TOPPING].Length; i++)
        {
            topping[i].SetActive(drink.ingArray[IngredientType.TOPPING][i]);
        }
    }

    public void Show(bool show)
    {
        content.SetActive(show);
        background.SetActive(show);
    }

    public void Start()
    {
        SetUI();
    }
}
