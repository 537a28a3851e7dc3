/*
 * Fills the end-of-level window from a single Show call: stars, win or loss panel, and reward
 * labels. StartEffectAnimation is a separate step.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The end-of-level window: stars, win or loss, and the gold and crystals earned.
/// </summary>
public class EndGameView : MonoBehaviour
{
    [SerializeField]
    private List<UISprite> starSprites = new List<UISprite>();

    [SerializeField]
    private GameObject winObject;

    [SerializeField]
    private GameObject loseObject;

    [SerializeField]
    private UILabel goldLabel;

    [SerializeField]
    private UILabel crystalLabel;

    [SerializeField]
    private Animator effectAnimator;

    public void Show(int stars, bool win, int gold, int crystal)
    {
        for (int i = 0; i < starSprites.Count; i++)
        {
            // The first "stars" sprites are full: 2 stars out of 3 sprites gives full, full,
            // empty. Any count at or above the sprite count fills them all.
            starSprites[i].spriteName = i < stars ? "star_full" : "star_empty";
        }
        winObject.SetActive(win);
        loseObject.SetActive(!win);
        goldLabel.text = gold.ToString();
        crystalLabel.text = crystal.ToString();
    }

    public void StartEffectAnimation()
    {
        effectAnimator.Play("end_game_effect");
    }
}
