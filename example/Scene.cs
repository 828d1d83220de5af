/*
 * Builds in code the objects the game's components expect and wires their public fields by hand: a
 * canvas, an inactive prefab card, twelve linked board cells, the countdown, points, timer bars,
 * GameManager, a discard spot and a quit button. Sprites and sounds are placeholders named after
 * their fields, so the text view can print them. Command maps typed lines onto Drag, which sends
 * the pointer events of a mouse drag to a cell, the discard spot or nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The scene a Unity scene file would hold, and the pointer events Unity's EventSystem sends.
public class Scene
{
    public GameManager gm;
    public DestroySpot discard;
    public Quitter quitter;

    public static Scene Build()
    {
      Scene scene = new Scene();
      Canvas canvas = Add<Canvas>("Canvas", null);
      RectTransform root = canvas.gameObject.transform;

      RectTransform prefabs = new GameObject("Prefabs").transform;
      // Kept inactive so the template card never starts or updates, because Engine.Tick only runs
      // behaviours that are active in the hierarchy.
      prefabs.gameObject.SetActive(false);
      Card card = Add<CanvasGroup>("Card", prefabs).gameObject.AddComponent<Card>();
      card.gameObject.AddComponent<Draggable>();
      Placeholders(card);
      card.flyable = Add<Image>("Flyable", prefabs).gameObject;
      // One sprite per CardType, named after the type, so a type icon prints its type name.
      card.typeSprites = Enum.GetNames(typeof(Card.CardType)).Select(type => new Sprite { name = type }).ToList();
      // Built in Direction order, so directionImages[(int) direction] is the image for that
      // direction's end.
      card.directionImages = Enum.GetNames(typeof(GameManager.Direction)).Select(direction => Add<Image>(direction, card.gameObject.transform).gameObject).ToList();
      card.directionImages.ForEach(image => image.SetActive(false));
      card.typeImage = Add<Image>("Type", card.gameObject.transform);
      card.endingImage = Add<Image>("Ending", card.gameObject.transform);
      card.endingImage.gameObject.SetActive(false);

      List<BoardCell> cells = new List<BoardCell>();
      for (int i = 0; i < 12; i++)
      {
        // Cell i sits at row i / 4 and column i % 4, 100 units apart, with rows going down; for
        // example, i = 6 is Cell 1 2 at (200, -100).
        BoardCell cell = Add<Image>("Cell " + i / 4 + " " + i % 4, root, 100 * (i % 4), -100 * (i / 4)).gameObject.AddComponent<BoardCell>();
        Placeholders(cell);
        cell.cellImage = cell.GetComponent<Image>();
        foreach (string arrow in new[] { "EnterEast", "ExitEast", "EnterWest", "ExitWest" })
        {
          // Reflection stores each arrow in the BoardCell field of the same name; East arrows sit
          // 50 units right and West arrows 50 units left.
          typeof(BoardCell).GetField(arrow).SetValue(cell, Add<Image>(arrow, cell.gameObject.transform, arrow.EndsWith("East") ? 50 : -50).gameObject);
        }
        // Links each cell to its west and north neighbours and back, so edge cells keep a null
        // neighbour on their open side; for i = 5, West is cell 4 and North is cell 1.
        if (i % 4 > 0)
        {
          cell.West = cells[i - 1];
          cell.West.East = cell;
        }
        if (i >= 4)
        {
          cell.North = cells[i - 4];
          cell.North.South = cell;
        }
        cells.Add(cell);
      }

      CountdownTimer countdown = Add<AudioSource>("Countdown", root, 0, 100).gameObject.AddComponent<CountdownTimer>();
      Placeholders(countdown);
      countdown.sound = countdown.GetComponent<AudioSource>();
      PointsManager points = Add<Text>("Points", root, 300, 100).gameObject.AddComponent<PointsManager>();
      points.pointsText = points.GetComponent<Text>();
      points.pointsText.text = "0";
      TimerGraphic timer = Add<TimerGraphic>("TimerGraphic", root, 0, 150);
      timer.timeBar = Add<Image>("TimeBar", timer.gameObject.transform);
      timer.limitBar = Add<Image>("LimitBar", timer.gameObject.transform);

      GameManager gm = scene.gm = Add<GameManager>("GameManager", root);
      gm.cells = cells;
      gm.cardPrefab = card.gameObject;
      gm.hand = Add<Image>("Hand", root, 150, -400).gameObject.transform;
      gm.canvas = canvas;
      gm.timePos = timer.gameObject.transform;
      gm.pointPos = points.gameObject.transform;
      gm.spawnfly = root;
      gm.timer = timer;
      gm.swordText = Add<Text>("Swords", root, 300, 150);
      gm.swordText.text = "0";
      gm.gameOverPanel = Add<Image>("GameOver", root, 150, -100).gameObject;
      gm.gameOverPanel.SetActive(false);

      DestroySpot discard = scene.discard = Add<AudioSource>("Discard", root, 400, -400).gameObject.AddComponent<DestroySpot>();
      Placeholders(discard);
      discard.gm = gm;
      discard.sound = discard.GetComponent<AudioSource>();
      discard.sound.clip = new AudioClip { name = "discard" };
      discard.cellImage = discard.gameObject.AddComponent<Image>();
      // offImage was filled by Placeholders just above, so the spot starts with a sprite named
      // offImage.
      discard.cellImage.sprite = discard.offImage;
      foreach (BoardCell cell in cells)
      {
        cell.gameObject.AddComponent<PlaceSpot>().gm = gm;
      }
      scene.quitter = Add<Quitter>("Quit", root, 400, 150);
      return scene;
    }

    /// <summary>
    /// Creates a named object under parent at the given anchored offset and adds T; if T is a
    /// MonoBehaviour, its Awake runs at once.
    /// </summary>
    static T Add<T>(string name, RectTransform parent, float x = 0, float y = 0) where T : Component, new()
    {
      GameObject gameObject = new GameObject(name);
      gameObject.transform.SetParent(parent);
      gameObject.transform.anchoredPosition = new Vector2(x, y);
      return gameObject.AddComponent<T>();
    }

    // Blank art and sound: each empty Sprite or AudioClip field gets a placeholder named after the field.
    static void Placeholders(Component component)
    {
      // GetFields with no flags lists public fields only, so private Sprite or AudioClip fields
      // are left as they are.
      foreach (FieldInfo field in component.GetType().GetFields())
      {
        if (field.FieldType == typeof(Sprite))
        {
          field.SetValue(component, new Sprite { name = field.Name });
        }
        else if (field.FieldType == typeof(AudioClip))
        {
          field.SetValue(component, new AudioClip { name = field.Name });
        }
      }
    }

    public RectTransform HandCard()
    {
      // The newest dealt card is the hand's last child; with an empty hand, GetChild(-1) throws.
      return gm.hand.GetChild(gm.hand.childCount - 1);
    }

    // One typed command: false when it is not one of the commands.
    public bool Command(string line)
    {
      string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
      string command = string.Join(" ", words);
      if (command == "quit")
      {
        quitter.Quit();
      }
      else if (command == "discard" || command == "drop")
      {
        Drag(command == "drop" ? null : discard.gameObject);
      }
      else if (words.Length == 3 && words[0] == "drop" && int.TryParse(words[1], out int row) && int.TryParse(words[2], out int column) && (uint) row < 3 && (uint) column < 4)
      {
        Drag(gm.cells[row * 4 + column].gameObject);
      }
      else
      {
        return false;
      }
      return true;
    }

    void Drag(GameObject target)
    {
      GameObject card = HandCard().gameObject;
      // The whole distance goes in one delta, so a single OnDrag lands the card on the target.
      // From the hand at (150, -400) to cell 5 at (100, -100), that delta is (-50, 300). With no
      // target, the card just moves up 150.
      PointerEventData data = new PointerEventData { pointerDrag = card, delta = target == null ? new Vector2(0, 150) : target.transform.position - card.transform.position };
      card.GetComponent<IPointerDownHandler>().OnPointerDown(data);
      card.GetComponent<IBeginDragHandler>().OnBeginDrag(data);
      card.GetComponent<IDragHandler>().OnDrag(data);
      // The events follow the order of a real drag; with no target, the enter, drop and exit
      // events are skipped, so nothing takes the card.
      target?.GetComponent<IPointerEnterHandler>().OnPointerEnter(data);
      card.GetComponent<IPointerUpHandler>().OnPointerUp(data);
      target?.GetComponent<IDropHandler>().OnDrop(data);
      card.GetComponent<IEndDragHandler>().OnEndDrag(data);
      data.pointerDrag = null;
      target?.GetComponent<IPointerExitHandler>().OnPointerExit(data);
    }
}
