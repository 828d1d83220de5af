/*
 * xUnit tests that play the built scene through Engine.Tick and direct handler calls. Each test
 * starts fresh: the constructor clears the engine, seeds Random with 1, builds the scene and ticks
 * once, so every Start runs, a round opens and one card is dealt. Parallel runs are turned off
 * because the engine lists, instances and Random are static. The helpers set a known board, deal
 * cards with chosen ends and type, place them without a drag, or hover the hand card over a
 * target.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static Card.CardType;
using static GameManager.Direction;
using Direction = GameManager.Direction;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    Scene scene;
    GameManager gm;

    public GameTests()
    {
      Engine.Clear();
      UnityEngine.Random.InitState(1);
      scene = Scene.Build();
      gm = scene.gm;
      Engine.Tick(0.01f);
    }

    void Run(float seconds)
    {
      // Ticks 0.05 s at a time; float sums may add one extra tick, so Run(2) gives about 40 ticks.
      for (float time = 0; time < seconds; time += 0.05f)
      {
        Engine.Tick(0.05f);
      }
    }

    string Light(int cell) => gm.cells[cell].cellImage.sprite.name;

    void Board()
    {
      // Fixes row 1 with the entrance on the west of cell 4 and the exit on the east of cell 7, so
      // West-East cards in cells 4 to 7 make a full path.
      gm.cells.ForEach(cell => cell.ResetCell());
      gm.cells[4].MakeEntrance(West);
      gm.cells[7].MakeExit(East);
    }

    Card Deal(Direction dir1, Direction dir2, Card.CardType type = Path)
    {
      gm.CreateNewCard();
      Card card = scene.HandCard().GetComponent<Card>();
      (card.dir1, card.dir2, card.type) = (dir1, dir2, type);
      return card;
    }

    Card Place(int cell, Direction dir1, Direction dir2, Card.CardType type = Path)
    {
      Card card = Deal(dir1, dir2, type);
      Assert.True(gm.cells[cell].PlaceCard(card.gameObject));
      return card;
    }

    void Hover(Component target)
    {
      // Pointer down comes first, since PlaceSpot only lights a cell while Draggable.isDragging is
      // set.
      PointerEventData data = new PointerEventData { pointerDrag = scene.HandCard().gameObject };
      scene.HandCard().GetComponent<Draggable>().OnPointerDown(data);
      target.GetComponent<IPointerEnterHandler>().OnPointerEnter(data);
    }

    [Fact]
    public void StartMakesEdgeEntranceExitAndDeals()
    {
      Assert.Single(gm.cells, cell => cell.isEntrance && cell.GetNeighbour(cell.enterDirection) == null);
      Assert.Single(gm.cells, cell => cell.isExit && cell.GetNeighbour(cell.exitDirection) == null);
      Assert.Equal(1, gm.hand.childCount);
      Engine.Tick(1);
      // The constructor's 0.01 s plus this 1 s leaves 20 - 1.01 = 18.99.
      Assert.Equal(18.99f, CountdownTimer.instance.currentTime, 3);
    }

    [Fact]
    public void DragGrowsFollowsAndSnapsBack()
    {
      RectTransform card = scene.HandCard();
      PointerEventData data = new PointerEventData { delta = new Vector2(0, 40) };
      card.GetComponent<Draggable>().OnBeginDrag(data);
      card.GetComponent<Draggable>().OnDrag(data);
      Assert.Equal(1.15f, card.localScale.x, 3);
      Assert.Equal(40, card.anchoredPosition.y, 3);
      card.GetComponent<Draggable>().OnEndDrag(data);
      Assert.Equal(0, card.anchoredPosition.y);
      Assert.Equal(1, card.localScale.x);
    }

    [Fact]
    public void CellTakesFittingCardOnly()
    {
      RectTransform card = scene.HandCard();
      Hover(gm.cells[5]);
      Assert.Equal("onImage", Light(5));
      scene.Command("drop 1 1");
      Assert.Same(card.gameObject, gm.cells[5].placedCard);
      Hover(gm.cells[5]);
      // Cell 5 is now occupied, so it lights bad and refuses the second drop, which leaves the new
      // card back at x 0 in the hand.
      Assert.Equal("badImage", Light(5));
      scene.Command("drop 1 1");
      Assert.Same(card.gameObject, gm.cells[5].placedCard);
      Assert.Equal(0, scene.HandCard().anchoredPosition.x);
    }

    [Fact]
    public void DealGivesEachShapeOnce()
    {
      Card.ResetTemplates();
      HashSet<string> shapes = new HashSet<string>();
      for (int i = 0; i < 6; i++)
      {
        gm.CreateNewCard();
        Card card = scene.HandCard().GetComponent<Card>();
        shapes.Add(card.dir1 + " " + card.dir2);
        Assert.Equal(2, card.directionImages.FindAll(image => image.activeSelf).Count);
        Assert.Equal(card.type.ToString(), card.typeImage.gameObject.activeSelf ? card.typeImage.sprite.name : "Path");
      }
      // Two ends out of four sides give six shapes, and six deals after a reset give each shape
      // once.
      Assert.Equal(6, shapes.Count);
    }

    [Fact]
    public void DiscardShrinksCardAndDeals()
    {
      RectTransform card = scene.HandCard();
      Hover(scene.discard);
      Assert.Equal("onImage", scene.discard.cellImage.sprite.name);
      scene.Command("discard");
      Run(0.4f);
      Assert.True(card.gameObject == null);
      Assert.Equal(1, gm.hand.childCount);
    }

    [Fact]
    public void TimeUpChecksThePath()
    {
      Run(10);
      // About halfway through the round the time bar is near 0.5. After 20.5 s in all, the
      // countdown stops, the empty entrance fails and the game ends.
      Assert.Equal(0.5f, gm.timer.timeBar.fillAmount, 1);
      Run(10.5f);
      Assert.True(CountdownTimer.instance.stop);
      Assert.Equal("badImage", gm.cells.Find(cell => cell.isEntrance).cellImage.sprite.name);
      Assert.True(gm.gameOverPanel.activeSelf);
    }

    [Fact]
    public void CompletePathResolvesInOrder()
    {
      Board();
      Place(4, West, East, Sword);
      Card monster = Place(5, West, East, MonsterPoints);
      Place(6, West, East);
      Card treasure = Place(7, West, East, Treasure);
      CountdownTimer.instance.currentTime = 0.01f;
      Engine.Tick(0.05f);
      Assert.All(new[] { 4, 5, 6, 7 }, cell => Assert.Equal("onImage", Light(cell)));
      Assert.Equal("killmonster", monster.endingImage.sprite.name);
      // The Sword card ahead of the monster lets the monster be killed and spends the sword, so
      // the count reads 0.
      Assert.Equal("0", gm.swordText.text);
      Run(2);
      Assert.Equal("1", PointsManager.instance.pointsText.text);
      Assert.True(treasure.gameObject == null);
      Assert.False(CountdownTimer.instance.stop);
    }

    [Theory]
    [InlineData(MonsterTime, "losetime", 0, 14)]
    [InlineData(MonsterPoints, "losecoin", -1, 16)]
    [InlineData(Potion, "gainTime", 0, 18)]
    public void CardResolvesWithoutSword(Card.CardType type, string outcome, int points, float limit)
    {
      // Without a sword, MonsterTime lowers the limit from 16 to 14, MonsterPoints costs a point,
      // and Potion raises the limit to 18. The bar shows limit over maxTime, for example 14 / 20 =
      // 0.7.
      CountdownTimer.instance.currentTimeThreshold = 16;
      Card card = Deal(North, South, type);
      Engine.Tick(0.01f);
      gm.StartCoroutine(card.ResolveCard());
      Run(2);
      Assert.True(card.endingImage.gameObject.activeSelf);
      Assert.Equal(outcome, card.endingImage.sprite.name);
      Assert.Equal(points.ToString(), PointsManager.instance.pointsText.text);
      Assert.Equal(limit / 20, gm.timer.limitBar.fillAmount, 3);
    }

    [Fact]
    public void QuitButtonQuits()
    {
      bool quit = false;
      System.Action onQuit = () => quit = true;
      Application.quitting += onQuit;
      scene.Command("quit");
      Application.quitting -= onQuit;
      Assert.True(quit);
    }

    [Fact]
    public void CardFitsWhereEndsMeet()
    {
      Board();
      // Cell 6's West-South card fits because its west end meets cell 5's east end, and cell 4's
      // fits because its west end meets the entrance.
      Place(5, West, East);
      Assert.True(gm.cells[6].CheckValidPosition(Deal(West, South)));
      Assert.False(gm.cells[9].CheckValidPosition(Deal(North, South)));
      Assert.False(gm.cells[1].CheckValidPosition(Deal(East, North)));
      Assert.True(gm.cells[4].CheckValidPosition(Deal(West, South)));
      Assert.False(gm.cells[4].CheckValidPosition(Deal(North, South)));
      Assert.False(gm.cells[7].CheckValidPosition(Deal(West, South)));
    }

    [Fact]
    public void EntranceAndExitFaceSideEdge()
    {
      gm.cells.ForEach(cell => cell.ResetCell());
      // Cell 0 takes neither an entrance facing North nor an exit facing East into cell 1; once
      // its west side is the entrance, it cannot also be the exit.
      Assert.False(gm.cells[0].MakeEntrance(North));
      Assert.False(gm.cells[0].MakeExit(East));
      Assert.True(gm.cells[0].MakeEntrance(West));
      Assert.False(gm.cells[0].MakeExit(West));
      Assert.True(gm.cells[3].MakeExit(East) && gm.cells[3].ExitEast.activeSelf);
    }

    [Fact]
    public void TimeLimitsAndDealLeeway()
    {
      CountdownTimer timer = CountdownTimer.instance;
      // Six RemoveTime calls take the threshold from 20 to 10. While it is 20 no Potion is dealt,
      // and while it is 10 no MonsterTime is dealt.
      timer.AddTime();
      Assert.Equal(20, timer.currentTimeThreshold);
      for (int i = 0; i < 120; i++)
      {
        if (i == 60)
        {
          Enumerable.Range(0, 6).ToList().ForEach(step => timer.RemoveTime());
          Assert.Equal(10, timer.currentTimeThreshold);
        }
        gm.CreateNewCard();
        Assert.NotEqual(i < 60 ? Potion : MonsterTime, scene.HandCard().GetComponent<Card>().type);
      }
    }

    [Theory]
    [InlineData(East, 5)]
    [InlineData(North, 0)]
    public void PathBreaksWhereItFails(Direction leave, int badCell)
    {
      Board();
      // With East, cell 5's North-South card does not face the path, so cell 5 is marked. With
      // North, the walk goes up through cell 0's card and off the board, so cell 0, the last path
      // cell, is marked.
      Place(4, West, leave);
      if (leave == East)
      {
        Place(5, North, South);
      }
      else
      {
        gm.cells[0].placedCard = Deal(North, South).gameObject;
      }
      gm.TestCheckSolution();
      Assert.Equal("badImage", Light(badCell));
      Assert.True(gm.gameOverPanel.activeSelf);
    }
}
