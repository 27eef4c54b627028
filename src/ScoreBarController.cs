/*
 * Keeps a running score and rewrites the child Text on each change; Awake finds the Text, so
 * initValue must come after it, and addScore ignores position.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the round's score in its Text.
/// </summary>
public class ScoreBarController : MonoBehaviour, ScoreBarInterface
{
    Text text;
    int score;

    void Awake()
    {
        text = GetComponentInChildren<Text>();
    }

    public void initValue(int value)
    {
        score = value;
        text.text = score.ToString();
    }

    public void addScore(int score, Vector2 position)
    {
        this.score += score;
        text.text = this.score.ToString();
    }
}
