/*
 * Keeps the score and its text in step; Awake makes this the shared instance, and SubtractPoints
 * just adds the negative amount.
 */
using UnityEngine;
using UnityEngine.UI;

public class PointsManager : MonoBehaviour
{
    public static PointsManager instance;
    public int points;
    public Text pointsText;

    void Awake()
    {
      instance = this;
    }

    public void AddPoints(int amount)
    {
      points += amount;
      pointsText.text = points.ToString();
    }

    public void SubtractPoints(int amount)
    {
      AddPoints(-amount);
    }
}
