using UnityEngine;
using TMPro;

/// <summary>
/// Counts the round down and shows it as m:ss; at zero the round ends and the score is saved.
/// </summary>
public class RoundClock : MonoBehaviour
{
    TextMeshProUGUI clockText;
    float timeLeft;
    bool running;

    void Awake()
    {
        clockText = GetComponent<TextMeshProUGUI>();
    }

    public void StartClock(float seconds)
    {
        timeLeft = seconds;
        running = true;
    }

    void Update()
    {
        if (!running) return;

        timeLeft -= Time.deltaTime;

        if (timeLeft <= 0)
        {
            timeLeft = 0;
            running = false;
            GameManager.Instance.SaveScore();
        }

        int seconds = (int)timeLeft;
        clockText.SetText(seconds / 60 + ":" + (seconds % 60).ToString("00"));
    }
}
