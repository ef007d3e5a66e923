/*
 * Runs one draggable cup: the player drags it with the mouse, and on release it either moves to
 * another CupArea, is thrown away over the trash, or glides back to its home. The trigger
 * callbacks record which area or trash the cup is over, and EndDrag acts on those flags. Update
 * moves the cup while dragging and plays the return glide. The cup's Drink is shared with the
 * CupView of its home area and redrawn through RefreshUI. GameManager.draggingIngredient is the
 * shared lock that allows only one drag at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Cup : MonoBehaviour
{
    GameManager manager;

    // Drink Properties
    public Drink drink;

    [SerializeField]
    public CupView cupView;
    [SerializeField]
    private SpriteRenderer[] backSRenderer = new SpriteRenderer[3];

    [SerializeField]
    private Sprite[] CupSizes = new Sprite[6];
    [SerializeField]
    private SpriteRenderer sRenderer;

    /// <summary>
    /// Set by the trigger callbacks and read only in EndDrag; cupArea is the drop target that goes
    /// with overPlace.
    /// </summary>
    bool overPlace;
    bool overTrash;
    Vector3 startPosition;
    Vector3 releasePosition;
    float returnTime;
    [SerializeField]
    AnimationCurve returnSpeed;
    /// <summary>
    /// returnToStart blocks a new drag until the glide back to startPosition has finished.
    /// </summary>
    bool inDrag, returnToStart, hidden, paused;
    InputMode inputMode;

    public bool Paused
    {
        get { return paused; }
        set { paused = value; }
    }

    public CupArea home;
    public CupArea cupArea;

    int frontLayer;
    int backLayer;

    /// <summary>
    /// Called by CupArea after PlaceCup, so home and startPosition already point at that area. The
    /// drink is cleared before the view is redrawn.
    /// </summary>
    public void Setup(CupArea ca)
    {
        drink.ResetDrink();
        name = "In " + ca.name;

        // Initialize CupView
        cupView = ca.GetComponentInChildren<CupView>();
        cupView.Show(true);
        RefreshUI();

        home = ca;
        manager = FindObjectOfType<GameManager>();
        // Read only once here. GameManager's mode setters update Ingredient components only, so a
        // cup keeps the mode it had at setup.
        inputMode = manager.GetInputMode();

        startPosition = transform.position;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        CupArea newArea = null;

        if ((newArea = other.GetComponent<CupArea>()) != null)
        {
            // Entering its own home is ignored, so hovering over home never counts as a drop
            // target.
            if (home != null && newArea == home)
                return;
            overPlace = true;
            cupArea = newArea;
        } else if(other.CompareTag("Trash"))
        {
            overTrash = true;
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        CupArea newArea = null;

        if ((newArea = other.GetComponent<CupArea>()) != null)
        {
            // Only leaving the area currently tracked clears it. With overlapping areas, leaving
            // an older one keeps the newer target.
            if (cupArea != null && newArea == cupArea)
            {
                overPlace = false;
                cupArea = null;
            }
        } else if(other.CompareTag("Trash"))
            overTrash = false;
    }

    private void OnMouseDown()
    {
        if (paused) return;

        // Increase Z so we can see over other items
        SetSortingOrder(12, -1);

        // Starts a drag only if no other drag is active and the cup is not still gliding home. In
        // ClickToDrag mode a second click while dragging ends the drag.
        if (!manager.draggingIngredient && !returnToStart)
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

        // Under HoldToDrag, releasing the button drops the cup. Under ClickToDrag, mouse-up is
        // ignored.
        if (inputMode == InputMode.HoldToDrag && inDrag)
            EndDrag();
    }

    // Update is called once per frame
    void Update()
    {
        if (paused) return;

        if (inDrag)
        {
            // Get mouse position
            Vector3 mPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            mPosition.z = 0;
            mPosition.y += -0.5f;       // Move to cleaner location under mouse

            transform.position = mPosition;
        }

        if (returnToStart)
        {
            // Have Cup lerp back to its “Home” position using an animation curve
            returnTime += Time.deltaTime;

            // Evaluate curve value at current time
            float curveTime = returnSpeed.Evaluate(returnTime);

            // Lerp
            Vector3 lerpPos = Vector2.Lerp(releasePosition, startPosition, curveTime);
            transform.position = lerpPos;

            // Snaps to the target once the cup is within 0.1 units, then restores the resting
            // sorting order used by PlaceCup (6 front, 4 back).
            if (Vector2.Distance(transform.position, startPosition) < 0.1f)
            {
                transform.position = startPosition;
                returnToStart = false;
                returnTime = 0;

                // Set back sorting order
                SetSortingOrder(6, 4);
            }
        }
    }

    void EndDrag()
    {
        // Lerp Back to Start position and reset drags
        inDrag = false;
        manager.draggingIngredient = false;
        returnToStart = true;
        // The glide starts from wherever the cup was dropped. If a placement below changes
        // startPosition, the cup glides to the new area.
        releasePosition = transform.position;

        // Check for Drop
        if (overPlace)
        {
            // Check if in an area
            CupArea lastHome = home;
            // PlaceCup calls SetHome, which replaces home and startPosition. The old area is
            // released only if home actually changed.
            if (cupArea.PlaceCup(this))
            {
                // Reset cup at Last Home to null, close drink view
                if (lastHome != home) lastHome.ReleaseDrink();
            }
        } else if (overTrash)
        {
            // Making the Cup "invisible" and disable drink
            home.ResetDrink();
        }
    }

    public void ResetHome()
    {
        home.ResetDrink();
    }

    public void SetHome(CupArea ca)
    {
        home = ca;
        Vector3 homeVec = home.transform.position;
        // Moves the cup 0.05 toward negative z from the area's position, and that becomes the
        // return target.
        homeVec.z -= 0.05f;
        transform.position = homeVec;
        startPosition = homeVec;

        // Set new Ui
        cupView = ca.GetComponentInChildren<CupView>();
        cupView.Show(true);
        RefreshUI();
    }

    public void RefreshUI()
    {
        cupView.SetDrink(drink);
    }

    public void SetCupSize(int s)
    {
        // s indexes both the size sprites and the back renderers, so valid values are 0 to 2.
        if (s < 0 || s > 2)
        {
            Debug.LogError("Error in cup size");
        }
        sRenderer.sprite = CupSizes[s];
        GetComponentInChildren<SpriteMask>().sprite = CupSizes[s];
        foreach (SpriteRenderer bsr in backSRenderer)
        {
            bsr.enabled = false;
        }
        // All back renderers are disabled first, so only the one matching size s stays visible.
        backSRenderer[s].enabled = true;

        // The cup size is recorded in the drink. Drink validation allows only one cup size per
        // drink.
        drink.AddIngredient(IngredientType.CUPS, s);
        RefreshUI();
    }

    public void SetSortingOrder(int front, int back = -1)
    {
        sRenderer.sortingOrder = front;

        if(back < 0)
        {
            back = front;
        }

        foreach (SpriteRenderer bsr in backSRenderer)
        {
            bsr.sortingOrder = back;
        }
    }

    public IEnumerator HoldCup()
    {
        if (cupArea != null)
        {
            // Shows the cup one unit above its area. It must be run with StartCoroutine, and the
            // cup is destroyed 0.5 seconds later.
            transform.position = cupArea.transform.position + new Vector3(0,1,0);
            startPosition = cupArea.transform.position;
        }

        yield return new WaitForSeconds(0.5f);
        Destroy(this.gameObject);
    }
}
