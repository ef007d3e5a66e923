/*
 * Keeps a queue of drink orders and the tickets that show them, treating index 0 of both as the
 * current order. Orders arrive through SetDrinks or the JSON loaders; SpawnTicket makes a ticket
 * for the front drink and can start a DrinkTimer. CheckOrder compares a cup with the front drink
 * and colours its ticket, and RemoveTicket pops both queues.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System;
using UnityEngine;

/// <summary>
/// Serializable wrapper so JsonUtility can read and write a named drink list; the indexer forwards
/// to the inner list.
/// </summary>
[Serializable]
public struct DrinkList
{
    [SerializeField] public string listName;

    [SerializeField] public List<Drink> list;

    public DrinkList(string name = "")
    {
        list = new List<Drink>();
        listName = name;
    }

    public DrinkList(Drink d, string name = "")
    {
        list = new List<Drink>() { d };
        listName = name;
    }

    public DrinkList(List<Drink> d, string name = "")
    {
        list = d;
        listName = name;
    }

    public Drink this[int key]
    {
        get { return list[key]; }
        set { list[key] = value; }
    }
}

public class TicketMachine : MonoBehaviour
{
    [SerializeField]
    private DrinkList drinks;

    [SerializeField] List<Ticket> tickets;

    public DrinkList Drinks { get { return drinks; } }

    public DrinkTimer timer;
    [SerializeField] GameObject timerPrefab;
    [SerializeField] GameObject ticketPrefab;
    [SerializeField] Transform spawnPoint;

    PauseMenu pauseMenu;

    /// <summary>
    /// Without spawnTimer, a timer from an earlier call is kept.
    /// </summary>
    public void Setup(bool spawnTimer = false)
    {
        drinks.list = new List<Drink>();

        tickets = new List<Ticket>();

        if (spawnTimer)
        {
            timer = Instantiate(timerPrefab).GetComponent<DrinkTimer>();
        }

        pauseMenu = FindObjectOfType<PauseMenu>();
    }

    /// <summary>
    /// Calls Setup when the list is null, so this works before Setup has run.
    /// </summary>
    public void SetDrinks(List<Drink> inDrinks)
    {
        if(drinks.list == null)
        {
            Setup();
        }

        drinks.list.AddRange(inDrinks);

        if (tickets == null)
        {
            tickets = new List<Ticket>();
        }
    }

    public static List<Drink> LoadOrdersFromJSON(string path)
    {
        // Returns null when the file does not exist.
        string filePath = Application.persistentDataPath + "/" + path;

        if (File.Exists(filePath))
        {
            string json = File.ReadAllText(filePath);

            return JsonUtility.FromJson<DrinkList>(json).list;
        }

        return null;
    }

    public static DrinkList LoadOrdersFromJSON(TextAsset file)
    {
        if (file.text != null)
        {
            // Every whitespace character is removed before parsing, including any inside string
            // values such as listName.
            return JsonUtility.FromJson<DrinkList>(new string (file.text.ToCharArray().Where(c => !Char.IsWhiteSpace(c)).ToArray()));
        }

        return new DrinkList("Empty List");
    }

    public static void SaveOrderToJSON(string path, TicketMachine order)
    {
        string json = JsonUtility.ToJson(order.drinks);

        File.WriteAllText(Application.persistentDataPath + "/" + path, json);
    }

    /// <summary>
    /// The ticket always gets the front drink; the timer gets 40 seconds and that drink's value,
    /// and its animator goes to the pause menu.
    /// </summary>
    public void SpawnTicket()
    {
        GameObject inst = Instantiate(ticketPrefab, spawnPoint);

        Ticket t = inst.GetComponentInChildren<Ticket>();

        if(drinks.list == null)
        {
            return;
        }

        t.AddDrink(drinks.list[0]);

        if (timer != null)
        {
            timer.SetTimer(40f, drinks.list[0].value);

            pauseMenu.timer = timer.animator;
        }

        t.SetUI();

        tickets.Add(t);
    }

    public bool CheckIngredient(int type, bool[] cupIngredients)
    {
        bool result = drinks[0].ingArray[type].SequenceEqual(cupIngredients);

        // When the cup has any flag set, the circle shows match or mismatch; when it has none,
        // only a mismatch is shown, on the ticket item, marking an ingredient the order wanted.
        if (type <= (int)IngredientType.FOAM)
        {
             if(cupIngredients.Contains(true))
            {
                tickets[0].ColourCircle((IngredientType)type, 0, result);
            }
            else
            {
                if (!result)
                {
                    tickets[0].ColourItem((IngredientType)type, 0, result);
                }
            }
            
        }
        else
        {
            // Syrup and topping follow the same rule per entry.
            for (int i = 0; i < cupIngredients.Length; i++)
            {
                bool tempResult = drinks[0].ingArray[type][i] == cupIngredients[i];

                if (cupIngredients[i])
                {
                    tickets[0].ColourCircle((IngredientType)type, i, tempResult);
                }
                else
                {
                    if (!tempResult)
                    {
                        tickets[0].ColourItem((IngredientType)type, i, tempResult);
                    }
                }
            }
        }

        return result;
    }

    public void CircleIngredient(IngredientType type, int ing)
    {
        tickets[0].EnableCircle(type, ing);
    }

    public void ResetTicketCircle()
    {
        tickets[0].ResetCircles();
    }

    public bool CheckOrder(Drink drinkOrder)
    {
        bool result = true;

        for (int i = 0; i < (int)IngredientType.COUNT; i++)
        {
            // &= rather than && keeps CheckIngredient running for every type, so all ingredients
            // get coloured even after a mismatch.
            result &= CheckIngredient(i, drinkOrder.ingArray[i]);
        }

        return result;
    }

    public int CalculateScore()
    {
        return timer.GetScore();
    }

    /// <summary>
    /// With early set, the ticket's parent is destroyed now; otherwise PopTicket destroys it two
    /// seconds later. Returns whether orders remain.
    /// </summary>
    public bool RemoveTicket(bool early = false)
    {
        if(early)
        {
            Destroy(tickets[0].transform.parent.gameObject);
        }

        StartCoroutine(PopTicket(tickets[0]));

        tickets.RemoveAt(0);
        drinks.list.RemoveAt(0);

        return drinks.list.Count > 0;
    }

    public IEnumerator PopTicket(Ticket ticket)
    {
        yield return new WaitForSeconds(2f);
        // Unity's null check is true for an already destroyed object, so an early-removed ticket
        // is skipped.
        if (ticket != null)
        {
            Destroy(ticket.transform.parent.gameObject);
        }
    }
}
