/*
 * Hides its panel on Awake, forwards star, gold and crystal counts to the view, then later shows
 * the panel with its effect animation.
 */
using UnityEngine;

public class EndGamePresenter : MonoBehaviour
{
    [SerializeField]
    private EndGameView view;
    private void Awake()
    {
        Hide();
    }
    public void Init(int stars, int gold, int crystal)
    {
        // The second argument is false only when stars is zero.
        view.Show(stars, stars != 0,gold, crystal);
    }
    public void Show()
    {
        gameObject.SetActive(true);
        view.StartEffectAnimation();
    }
    private void Hide()
    {
        gameObject.SetActive(false);
    }
}
