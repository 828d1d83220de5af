/*
 * Represents one square of the board, linked to up to four neighbouring cells, and decides whether
 * a card's two path ends fit there. A cell on the east or west edge of the board can be marked as
 * an entrance or exit, which shows a marker object and fixes the edge direction that cards placed
 * there must use. PlaceCard and CanPlaceCard both rely on CheckValidPosition, which compares the
 * card's ends against the board edge or against the cards already placed in neighbouring cells.
 * TurnOn, TurnOff and TurnBad only swap the cell's sprite, and ResetCell clears the markers and
 * destroys any placed card.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BoardCell : MonoBehaviour
{
    /// <summary>
    /// Neighbour links. A null link means this side is the edge of the board, and the entrance,
    /// exit and path checks all depend on that.
    /// </summary>
    public BoardCell North;
    public BoardCell East;
    public BoardCell South;
    public BoardCell West;
    public GameObject EnterEast;
    public GameObject ExitEast;
    public GameObject EnterWest;
    public GameObject ExitWest;

    /// <summary>
    /// Set by MakeEntrance and MakeExit. Through those methods a cell never gets both, because each
    /// one refuses a cell that already has either flag.
    /// </summary>
    public bool isEntrance;
    public bool isExit;
    public GameManager.Direction enterDirection;
    public GameManager.Direction exitDirection;

    public Image cellImage;
    public Sprite offImage;
    public Sprite onImage;
    public Sprite badImage;

    public GameObject placedCard;
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }


    // Boolean = success
    public bool MakeEntrance(GameManager.Direction dir)
    {
      // Cannot place on other exit/entrance
      if (isExit || isEntrance)
      {
        return false;
      }

      // Cannot place entrance on a wall
      if (dir == GameManager.Direction.South || dir == GameManager.Direction.North)
      {
        return false;
      }

      // Entrance must face the edge of the board
      if (dir == GameManager.Direction.East &&  East != null || dir == GameManager.Direction.West && West != null)
      {
        // Reached only when the chosen side has a neighbour. && binds tighter than ||, so East is
        // refused only if East is set, and West only if West is set. A rightmost-column cell with
        // East null gets through for East.
        return false;
      }

      // Only East or West can reach this point, so the else branch handles West.
      if (dir == GameManager.Direction.East)
      {
        enterDirection = GameManager.Direction.East;
        isEntrance = true;
        EnterEast.SetActive(true);
      }
      else
      {
        enterDirection = GameManager.Direction.West;
        isEntrance = true;
        EnterWest.SetActive(true);
      }

      return true;
    }


    public bool MakeExit(GameManager.Direction dir)
    {
      // Cannot place on other exit/entrance
      if (isExit || isEntrance)
      {
        return false;
      }

      // Cannot place exit on a wall
      if (dir == GameManager.Direction.South || dir == GameManager.Direction.North)
      {
        return false;
      }

      // Exit must face the edge of the board
      if (dir == GameManager.Direction.East &&  East != null || dir == GameManager.Direction.West && West != null)
      {
        return false;
      }

      // Mirrors MakeEntrance, but sets the exit flags and shows the exit marker for that side.
      if (dir == GameManager.Direction.East)
      {
        exitDirection = GameManager.Direction.East;
        isExit = true;
        ExitEast.SetActive(true);
      }
      else
      {
        exitDirection = GameManager.Direction.West;
        isExit = true;
        ExitWest.SetActive(true);
      }

      return true;
    }

    // If returned true, the card was placed.
    public bool PlaceCard(GameObject card)
    {
      // A cell holds one card, so an occupied cell refuses the card without running the layout
      // check.
      if (placedCard == null)
      {
        if (CheckValidPosition(card.GetComponent<Card>()))
        {
          placedCard = card;
          return true;
        }
        return false;
      }
      
      return false;
    }

    /// <summary>
    /// Runs the same test as PlaceCard but does not store the card, so callers can preview a drop.
    /// </summary>
    public bool CanPlaceCard(GameObject card)
    {
      if (placedCard == null)
      {
        if (CheckValidPosition(card.GetComponent<Card>()))
        {
          return true;
        }
        return false;
      }
      
      return false;
    }

    // Given a Card, check if it is a valid configuration for the cell
    public bool CheckValidPosition(Card card)
    {
      // The list is indexed by (int)Direction, so the enum's values must follow North, East,
      // South, West order for each lookup to pick the right neighbour.
      List<BoardCell> list = new List<BoardCell> {North, East, South, West};
      bool pair1 = false;
      bool pair2 = false;
      
      // On an entrance or exit cell, one of the card's two ends must point out through the marked
      // edge.
      if (isExit && exitDirection != card.dir1 && exitDirection != card.dir2)
      {
        return false;
        
        // This checks if the Cell is an entrance or exit. If so, only want it to be possible for the exit
        // to be placed in that corresponding exit.
      }

      if (isEntrance && enterDirection != card.dir1 && enterDirection != card.dir2)
      {
        return false;
      }

      Debug.Log("card direction 1: " + card.dir1);
      Debug.Log("card direction 2: " + card.dir2);

      Debug.Log("NOW CHECKING DIR 1");

      // First pair of directions
      if (list[(int)card.dir1] == null)
      {
        // An end that leaves the board is valid only if it goes through this cell's entrance or
        // exit edge.
        Debug.Log("D1 Neighbour out of the board");
        pair1 = ((isEntrance && card.dir1 == enterDirection) || (isExit && card.dir1 == exitDirection));
        


      }
      else
      {
        Debug.Log("D1 Neighbour in board: " + list[(int)card.dir1].name);
        // Against an occupied neighbour, one of that neighbour's ends must point back at this
        // cell. For example, an end pointing East needs a neighbour end pointing West.
        if (list[(int)card.dir1].placedCard != null)
        {
          Debug.Log("CARD");
          Card neighbourCard = list[(int) card.dir1].placedCard.GetComponent<Card>();
          pair1 = CheckDirectionMatch(card.dir1, neighbourCard.dir1) || CheckDirectionMatch(card.dir1, neighbourCard.dir2);
        }
        else
        {
          Debug.Log("NO CARD");
          // An empty neighbour places no constraint yet.
          pair1 = true;
        }
      }

      Debug.Log("NOW CHECKING DIR 2");
      // Second pair of Directions
      if (list[(int)card.dir2] == null)
      {
        Debug.Log("D2 Neighbour out of the board");
        pair2 = ((isEntrance && card.dir2 == enterDirection) || (isExit && card.dir2 == exitDirection));
      }
      else
      {
        Debug.Log("D2 Neighbour in board: " + list[(int)card.dir2].name);
        if (list[(int)card.dir2].placedCard != null)
        {
          Debug.Log("CARD");
          Card neighbourCard = list[(int) card.dir2].placedCard.GetComponent<Card>();
          pair2 = CheckDirectionMatch(card.dir2, neighbourCard.dir1) || CheckDirectionMatch(card.dir2, neighbourCard.dir2);
        }
        else
        {
          Debug.Log("NO CARD");
          pair2 = true;
        }
      }

      // Both ends must pass. For example, an East-West card in a cell whose East is null and that
      // is not an exit fails on the first end.
      return pair1 && pair2;
    }

    public void TurnOn()
    {
      cellImage.sprite = onImage;
    }

    public void TurnOff()
    {
      cellImage.sprite = offImage;
    }

    public void TurnBad()
    {
      cellImage.sprite = badImage;
    }

    /// <summary>
    /// Returns true only when the two directions are opposite, meaning the two path ends meet
    /// across a shared edge.
    /// </summary>
    private bool CheckDirectionMatch(GameManager.Direction dir1, GameManager.Direction dir2)
    {
      Debug.Log("CheckDirection d1: " + dir1 + " d2:" + dir2);
      bool retValue = false;
      
      switch (dir1)
      {
        case GameManager.Direction.North:
          retValue = dir2 == GameManager.Direction.South;
          break;
        case GameManager.Direction.East:
          retValue = dir2 == GameManager.Direction.West;
          break;
        case GameManager.Direction.South:
          retValue = dir2 == GameManager.Direction.North;
          break;
        case GameManager.Direction.West:
          retValue = dir2 == GameManager.Direction.East;
          break;
      }
      
      return retValue;
    }


    /// <summary>
    /// Returns the cell to a blank state: default sprite, no card and no entrance or exit markers.
    /// </summary>
    public void ResetCell()
    {
      TurnOff();
      if (placedCard != null)
      {
        Destroy(placedCard);
      }


      isExit = false;
      isEntrance = false;

      EnterEast.SetActive(false);
      EnterWest.SetActive(false);
      ExitWest.SetActive(false);
      ExitEast.SetActive(false);


    }

    public BoardCell GetNeighbour(GameManager.Direction dir)
    {
      // Uses the same North, East, South, West indexing as CheckValidPosition. A null result means
      // that side is off the board.
      List<BoardCell> list = new List<BoardCell> {North, East, South, West};
      return list[(int) dir];
    }
    
}
