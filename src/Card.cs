/*
 * Sets up a dealt card with a random two-ended path shape and a random effect type, then applies
 * that effect when ResolveCard runs. Path shapes come from a static pool that is drawn without
 * replacement and refilled once empty, so all six shapes are dealt before any repeat. Init sets
 * dir1 and dir2, which the board's placement checks read. When resolved, most effects launch a
 * sprite that flies to the time or points display and change the timer or score only when it
 * arrives. Swords go straight to GameManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Card : MonoBehaviour
{
    public List<Sprite> typeSprites;
    public List<GameObject> directionImages;

    /// <summary>
    /// The six path shapes: two straights and four corners, each given as the pair of directions
    /// its path connects.
    /// </summary>
    private static List<CardTemplate> cardBible = new List<CardTemplate>
    {
        new CardTemplate(GameManager.Direction.North,GameManager.Direction.South),
        new CardTemplate(GameManager.Direction.East, GameManager.Direction.West),
        new CardTemplate(GameManager.Direction.East, GameManager.Direction.South),
        new CardTemplate(GameManager.Direction.East, GameManager.Direction.North),
        new CardTemplate(GameManager.Direction.West, GameManager.Direction.South),
        new CardTemplate(GameManager.Direction.West, GameManager.Direction.North),
    };

    /// <summary>
    /// The pool of shapes still to deal. It is static, so all cards share it.
    /// </summary>
    private static List<CardTemplate> cardTemplates = new List<CardTemplate>();

    // Lists are reference types, so a new list is created from scratch
    // to avoid sharing the reference with cardBible.
    public static void ResetTemplates()
    {
      cardTemplates = new List<CardTemplate>(cardBible);
    }
    
    
    public GameManager.Direction dir1;
    public GameManager.Direction dir2;

    public enum CardType
    {
        Path,
        Treasure,
        Sword,
        MonsterTime,
        MonsterPoints,
        Potion
    }


    // old directions
    public static int oldDir1 = 1;
    public static int oldDir2 = 3;


    // required for resolution effect on gaining time
    public Image endingImage;
    public Sprite losetime;
    public Sprite losecoin;
    public Sprite gainTime;
    public Sprite gainSword;
    public Sprite gainCoin;
    public Sprite killmonster;

    public RectTransform timepos;
    public RectTransform pointpos;
    public RectTransform spawnfly;
    public GameObject flyable;

    public CardType type;
    public Image typeImage;
    public Sprite timeUp;
    public Sprite timeDown;
    public Sprite pointUp;
    public Sprite pointDown;

    void Start()
    {
      // Fly targets come from the GameManager singleton and replace any values set on the prefab.
      timepos = GameManager.instance.timePos;
      pointpos = GameManager.instance.pointPos;
      spawnfly = GameManager.instance.spawnfly;
    }

    // Update is called once per frame
    void Update()
    {

    }


    public void Init()
    {
      // If cardTemplates is out, reinitialize, so we know we will never run out
      // of possible cards to properly assign to a card.
      if (cardTemplates == null || cardTemplates.Count == 0)
      {
        cardTemplates = new List<CardTemplate>(cardBible);
      }
      
      // Draws one of the remaining shapes. For example, with 6 left, Range(0, 6) returns 0 to 5.
      int index = UnityEngine.Random.Range(0, cardTemplates.Count);
      CardTemplate cardTemplate = cardTemplates[index];
      
      // Removing the template keeps it from being dealt again until the list is refilled.
      cardTemplates.RemoveAt(index);

     
      dir1 = cardTemplate.dir1;
      dir2 = cardTemplate.dir2;
      // directionImages is indexed by (int)Direction, so its order must match the enum, like
      // BoardCell's neighbour list.
      directionImages[(int) dir1].SetActive(true);
      directionImages[(int) dir2].SetActive(true);

      List<CardType> possibleTypes = new List<CardType>
      {
          CardType.Path, CardType.Treasure, CardType.Sword, CardType.MonsterTime, CardType.MonsterPoints, CardType.Potion
      };


      // The reason for this change is that we need to give the player more leeway to beat the game.
      // without this change it is very very difficult to beat the timer and the monsters. 
      int randomNum;
      while (true)
      {
        // Rerolls instead of dropping the type from the list, because randomNum also selects the
        // sprite below. A time-losing monster is skipped when the timer threshold is already at
        // its minimum, and a potion is skipped when it is at its maximum.
        randomNum = UnityEngine.Random.Range(0, possibleTypes.Count);
        if (possibleTypes[randomNum] == CardType.MonsterTime)
        {
          if (CountdownTimer.instance.isAtMin())
          {
            continue;
          }
        }

        if (possibleTypes[randomNum] == CardType.Potion && CountdownTimer.instance.isAtMax())
        {
          continue;
        }

        break;
      }



      type = possibleTypes[randomNum];
      if (type == CardType.Path)
      {
        typeImage.gameObject.SetActive(false);
      }
      else
      {
        typeImage.gameObject.SetActive(true);
        // typeSprites is read with the same index as possibleTypes, so its order must match this
        // CardType list.
        typeImage.sprite = typeSprites[randomNum];
      }
    }

    /// <summary>
    /// Coroutine that applies the card's effect. A caller that yields on it waits until any flying
    /// icon has landed and its callback has run.
    /// </summary>
    public IEnumerator ResolveCard()
    {
      // Add Sprites for flying
      switch (type)
      {
        case CardType.Treasure:
          endingImage.sprite = gainCoin;
          yield return CreateAndFly(2,() => { PointsManager.instance.AddPoints(1); });
          break;
        case CardType.Sword:
          endingImage.sprite = gainSword;
          GameManager.instance.AddSword();
          break;
        case CardType.MonsterTime:
          // RemoveSword returning true means a stored sword was spent on the monster, so the
          // penalty is skipped.
          if (!GameManager.instance.RemoveSword())
          {
            endingImage.sprite = losetime;
            // Take away timer and the time runs down
            yield return CreateAndFly(1,() =>
            {
              CountdownTimer.instance.RemoveTime();
              GameManager.instance.timer.SetGraphic();
            });
          }
          else
          {
            endingImage.sprite = killmonster;
          }
          break;
        
        case CardType.MonsterPoints:
          if (!GameManager.instance.RemoveSword())
          {
            endingImage.sprite = losecoin;
            // take away points
            yield return CreateAndFly(3,() => { PointsManager.instance.SubtractPoints(1); });
          }
          else
          {
            endingImage.sprite = killmonster;
          }
          break;
        
        case CardType.Potion:
          endingImage.sprite = gainTime;
          yield return CreateAndFly(0,() =>
          {
            CountdownTimer.instance.AddTime();
            GameManager.instance.timer.SetGraphic();
          });
          break;
        
      }

      // Path cards have no result icon. Every other type shows the endingImage sprite chosen above
      // once its effect has finished.
      if (type != CardType.Path)
      {
        // What has to happen, just set gameobject active
        endingImage.gameObject.SetActive(true);
      }

    }

    /// <summary>
    /// Spawns a copy of flyable at the card's position, moves it to a display and shrinks it, then
    /// runs callback. The sprite argument picks both the icon and the target: 0 time up, 1 time
    /// down, 2 points up, 3 points down.
    /// </summary>
    public IEnumerator CreateAndFly(int sprite, Action callback)
    {
        Image fly;
        GameObject anim = Instantiate(flyable, spawnfly) ;
        fly = anim.GetComponent<Image>();
        anim.GetComponent<RectTransform>().position = GetComponent<RectTransform>().position;
        // Default target for any sprite value outside 0 to 3.
        RectTransform positionSnap = timepos;



        switch (sprite)
        {
            case 0:
                fly.sprite = timeUp;
                positionSnap = timepos;
                break;
            case 1:
                fly.sprite = timeDown;
                positionSnap = timepos;
                break;
            case 2:
                fly.sprite = pointUp;
                positionSnap = pointpos;
                break;
            case 3:
                fly.sprite = pointDown;
                positionSnap = pointpos;
                break;
        }

        fly.SetNativeSize();
        var sequence = DOTween.Sequence();
        // The sequence lasts 0.75 + 0.25 + 0.5 = 1.5 seconds, so the score or time change lands
        // 1.5 seconds after the call.
        sequence.Append(anim.GetComponent<RectTransform>().DOMove(positionSnap.position, 0.75f));
        sequence.Append(anim.GetComponent<RectTransform>().DOPunchScale(Vector2.one * 0.2f, 0.25f, 0, 0.2f).SetEase(Ease.InOutSine));
        sequence.Append(anim.GetComponent<RectTransform>().DOScale(Vector3.zero, 0.5f).SetEase(Ease.InSine));
        // The effect runs only at the end, so the displayed value changes as the icon arrives. The
        // icon is then destroyed.
        sequence.AppendCallback(() => { callback(); Destroy(anim); });
        yield return sequence.Play().WaitForCompletion();
    }
}

/// <summary>
/// A plain pair of directions describing one path shape.
/// </summary>
public class CardTemplate
{
  public CardTemplate(GameManager.Direction d1, GameManager.Direction d2)
  {
    dir1 = d1;
    dir2 = d2;
  }
  
  public GameManager.Direction dir1;
  public GameManager.Direction dir2;
}
