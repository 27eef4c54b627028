using UnityEngine;

/// <summary>
/// A score display: set the start value, then add points (position: where they were scored).
/// </summary>
public interface ScoreBarInterface
{
    void initValue(int value);
    void addScore(int score, Vector2 position);
}
