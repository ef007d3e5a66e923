using UnityEngine;

/// <summary>
/// An ingredient the player drags onto a work area; it goes back to its place after each drag.
/// </summary>
public class Ingredient : MonoBehaviour
{
    public static readonly string[][] labels =
    {
        new string[] { "Small", "Medium", "Large" },
        new string[] { "Espresso", "Double Espresso" },
        new string[] { "Milk", "Cream", "Almond Milk" },
        new string[] { "Foam", "Extra Foam" },
        new string[] { "Vanilla", "Caramel", "Hazelnut", "Mocha", "Peppermint" },
        new string[] { "Cinnamon", "Cocoa", "Sprinkles" }
    };

    public IngredientData data;
    public InputMode inputMode;

    GameManager manager;
    CupArea area;
    Vector3 startPosition;
    bool inDrag, paused;

    void Start()
    {
        manager = FindObjectOfType<GameManager>();
        inputMode = manager.GetInputMode();
        startPosition = transform.position;
    }

    public void Pause(bool pause)
    {
        paused = pause;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        CupArea newArea = other.GetComponent<CupArea>();
        if (newArea != null)
            area = newArea;
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (area != null && other.GetComponent<CupArea>() == area)
            area = null;
    }

    private void OnMouseDown()
    {
        if (paused) return;

        if (!manager.draggingIngredient)
        {
            manager.draggingIngredient = true;
            inDrag = true;
        } else if (inputMode == InputMode.ClickToDrag && inDrag)
        {
            EndDrag();
        }
    }

    private void OnMouseUp()
    {
        if (paused) return;

        if (inputMode == InputMode.HoldToDrag && inDrag)
            EndDrag();
    }

    void Update()
    {
        if (paused || !inDrag) return;

        Vector3 mPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        mPosition.z = 0;
        transform.position = mPosition;
    }

    void EndDrag()
    {
        inDrag = false;
        manager.draggingIngredient = false;
        transform.position = startPosition;

        if (area != null)
        {
            if (manager.tutorial)
                TutorialManager.Instance.CheckIngredientAdd(data);
            area.AddIngredient(data);
        }
    }
}
