/*
 * Runs rounds on the board. Start opens a round and deals the first card. A round resets every
 * cell, places one entrance and one exit by random retry, resets the card templates and restarts
 * the countdown. CheckSolution walks from the entrance through each placed card's two ends.
 * Reaching the exit lights and resolves the path cards in order and starts a new round; any other
 * ending marks the failing cell bad and shows the game-over panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    public enum Direction
    {
        North,
        East,
        South,
        West
    }

    public static GameManager instance;

    public List<BoardCell> cells;
    public GameObject cardPrefab;
    public RectTransform hand;
    public Canvas canvas;
    public RectTransform timePos;
    public RectTransform pointPos;
    public RectTransform spawnfly;
    public TimerGraphic timer;
    public Text swordText;
    public GameObject gameOverPanel;

    private int swords;

    void Awake()
    {
      instance = this;
    }

    void Start()
    {
      NewRound();
      CreateNewCard();
    }

    public void NewRound()
    {
      cells.ForEach(cell => cell.ResetCell());

      // Retries random cells and sides until one is accepted.
      while (!cells[Random.Range(0, cells.Count)].MakeEntrance((Direction) Random.Range(0, 4)))
      {
      }

      while (!cells[Random.Range(0, cells.Count)].MakeExit((Direction) Random.Range(0, 4)))
      {
      }

      Card.ResetTemplates();
      CountdownTimer.instance.ResetTimer();
      CountdownTimer.instance.stop = false;
      timer.SetGraphic();
    }

    public void CreateNewCard()
    {
      GameObject card = Instantiate(cardPrefab, hand);
      card.GetComponent<Draggable>().canvas = canvas;
      card.GetComponent<Card>().Init();
    }

    public void AddSword()
    {
      swords++;
      swordText.text = swords.ToString();
    }

    public bool RemoveSword()
    {
      if (swords == 0)
      {
        return false;
      }

      swords--;
      swordText.text = swords.ToString();
      return true;
    }

    public void TestCheckSolution()
    {
      StartCoroutine(CheckSolution());
    }

    // Walks the path from the entrance; a complete path resolves its cards, a broken one ends the game.
    private IEnumerator CheckSolution()
    {
      List<BoardCell> path = new List<BoardCell>();
      BoardCell cell = cells.Find(c => c.isEntrance);
      Direction from = cell.enterDirection;
      // Leaving this loop means failure. If the path ran off the board, cell is null and the last
      // path cell is marked bad; otherwise the empty or unmatched cell is marked.
      while (cell != null && cell.placedCard != null)
      {
        Card card = cell.placedCard.GetComponent<Card>();
        if (card.dir1 != from && card.dir2 != from)
        {
          break;
        }

        path.Add(cell);
        Direction to = card.dir1 == from ? card.dir2 : card.dir1;
        if (cell.isExit && to == cell.exitDirection)
        {
          foreach (BoardCell pathCell in path)
          {
            pathCell.TurnOn();
            yield return pathCell.placedCard.GetComponent<Card>().ResolveCard();
          }

          NewRound();
          yield break;
        }

        // The next cell is entered from the opposite side: leaving East (1) gives (1 + 2) % 4 = 3,
        // which is West.
        from = (Direction) (((int) to + 2) % 4);
        cell = cell.GetNeighbour(to);
      }

      (cell == null ? path[path.Count - 1] : cell).TurnBad();
      gameOverPanel.SetActive(true);
    }
}
