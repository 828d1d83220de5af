/*
 * Sets two fill bars from the countdown each frame: the share of time left, and the threshold over
 * the maximum time.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimerGraphic : MonoBehaviour
{
    public Image timeBar;
    public Image limitBar;

    void Update()
    {
      SetGraphic();
    }

    public void SetGraphic()
    {
      timeBar.fillAmount = CountdownTimer.instance.GetProportionTimeRemaining();
      limitBar.fillAmount = CountdownTimer.instance.currentTimeThreshold / CountdownTimer.instance.maxTime;
    }
}
