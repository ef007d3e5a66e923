using UnityEngine;

/// <summary>
/// Escape or the menu's buttons stop and resume play: game time, the drink timer, cups and ingredients.
/// </summary>
public class PauseMenu : MonoBehaviour
{
    public Animator timer;
    [SerializeField]
    GameObject panel;
    bool paused;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
            Pause(!paused);
    }

    public void Pause(bool pause)
    {
        paused = pause;
        panel.SetActive(pause);
        Time.timeScale = pause ? 0 : 1;

        if (timer != null)
            timer.enabled = !pause;

        foreach (Cup c in FindObjectsOfType<Cup>())
            c.Paused = pause;

        foreach (Ingredient i in FindObjectsOfType<Ingredient>())
            i.Pause(pause);
    }
}
