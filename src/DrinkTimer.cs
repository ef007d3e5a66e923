/*
 * Drives an order timer animation and turns its score multiplier and the drink's value into a
 * score.
 */
using UnityEngine;

public class DrinkTimer : MonoBehaviour
{
    public float scoreMultiplier;
    public int drinkValue;
    public Animator animator;
    public SpriteRenderer[] sprites;
    public Color[] colors = new Color[3];

    public void SetTimer(float length, int value)
    {
        // The speed is set so a one-second clip lasts length seconds. A length of 0 freezes the
        // animation.
        animator.speed = length == 0 ? 0 : 1/length;

        animator.Play("Main");
        animator.SetBool("time", true);

        // Play Animation
        drinkValue = value;
    }

    public int GetScore()
    {
        // The result is truncated: a multiplier of 1.5 on a value of 150 gives 225.
        return (int)(scoreMultiplier * drinkValue);
    }

    public void ChangeColour(int colour)
    {
        foreach (SpriteRenderer sprite in sprites)
            sprite.color = colors[colour];
    }
}
