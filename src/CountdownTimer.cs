/*
 * Runs a singleton countdown that, once started, drops by frame time. At zero it stops, plays a
 * sound and asks GameManager to check the solution. Each reset refills it to currentTimeThreshold.
 * Potions and monsters move that threshold up or down by timeStep, within minTime and maxTime.
 */
using UnityEngine;

public class CountdownTimer : MonoBehaviour
{
    public float maxTime = 20;
    public float currentTimeThreshold = 20;
    public float minTime = 10;
    public bool stop = true;
    public float timeStep = 2;
    public static CountdownTimer instance;
    public float currentTime;
    public AudioSource sound;
    public AudioClip plus;
    public AudioClip minus;

    public AudioClip timeup;

    private void Start()
    {
      instance = this;
    }

    void Update()
    {
        if (!stop)
        {
          currentTime -= Time.deltaTime;	

          if (currentTime <= 0)
          {
            // Clamped so the proportion reported below never goes negative.
            currentTime = 0;
            stop = true;
            sound.PlayOneShot(timeup);
            GameManager.instance.TestCheckSolution();
          }
        }
    }

    public void ResetTimer()
    {
      Debug.Log("Current time: " + currentTime + " currentTimeThreshold: " + currentTimeThreshold);
      currentTime = currentTimeThreshold;
      Debug.Log("Current time: " + currentTime + " currentTimeThreshold: " + currentTimeThreshold);
    }

    public float GetProportionTimeRemaining()
    {
      Debug.Log("Current time: " + currentTime + " maxtime:" + maxTime);
      // Measured against maxTime, not the current threshold. For example, with a threshold of 16,
      // right after a reset this returns 16 / 20 = 0.8.
      return currentTime / maxTime;
    }

    public void AddTime()
    {
      if (currentTimeThreshold < maxTime)
      {
         currentTimeThreshold += timeStep;
         sound.PlayOneShot(plus);
      }
    }

    public void RemoveTime()
    {
      if (currentTimeThreshold > minTime)
      {
        currentTimeThreshold -= timeStep;
        sound.PlayOneShot(minus);
      }
    }

    public bool isAtMin()
    {
      // Uses exact float comparison. With the defaults the threshold moves 20, 18 … 10 and lands
      // on each limit exactly.
      return currentTimeThreshold == minTime;
    }

    public bool isAtMax()
    {
      return currentTimeThreshold == maxTime;
    }
    
}
