/*
 * Runs the game in a console. Main builds the scene, then about every 33 ms it ticks the engine
 * with the real seconds since the last tick. It applies any finished console line as a command and
 * prints the board when its text changes or a command arrived. The read runs on a task, so frames
 * keep ticking while nothing is typed. View lays the twelve cells out as 3 rows of 4, using
 * Describe for each card and Bar for the two timer fills.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

// Does Unity's part for the game: the scene, the frame loop, typed input and a text view of the screen.
public static class Program
{
    public static void Main()
    {
      Scene scene = Scene.Build();
      bool quit = false;
      Application.quitting += () => quit = true;
      Task<string> typing = Task.Run(Console.ReadLine);
      Stopwatch clock = Stopwatch.StartNew();
      string shown = null;
      // ReadLine gives null at end of input, which ends the loop just as quitting does.
      while (!quit && !(typing.IsCompleted && typing.Result == null))
      {
        Engine.Tick((float) clock.Elapsed.TotalSeconds);
        clock.Restart();
        string command = typing.IsCompleted ? typing.Result : null;
        if (command != null)
        {
          // A new read starts only once the last one has finished, so each typed line is taken
          // exactly once.
          typing = Task.Run(Console.ReadLine);
          if (!scene.Command(command))
          {
            Console.WriteLine("commands: drop ROW COLUMN | drop | discard | quit");
          }
        }
        string view = View(scene);
        // The bars are not part of view, so they are reprinted only with a board change or a
        // command.
        if (command != null || view != shown)
        {
          shown = view;
          Console.WriteLine($"{shown}\ntime  [{Bar(scene.gm.timer.timeBar)}]\nlimit [{Bar(scene.gm.timer.limitBar)}]");
        }
        Thread.Sleep(33);
      }
    }

    static string View(Scene scene)
    {
      GameManager gm = scene.gm;
      string line = "     +-------------+-------------+-------------+-------------+\n";
      StringBuilder view = new StringBuilder("           0             1             2             3\n" + line);
      for (int row = 0; row < 3; row++)
      {
        BoardCell west = gm.cells[row * 4];
        BoardCell east = gm.cells[row * 4 + 3];
        string[] text = { west.EnterWest.activeSelf ? "in → |" : west.ExitWest.activeSelf ? "out← |" : "  " + row + "  |", "     |", "     |" };
        for (int column = 0; column < 4; column++)
        {
          BoardCell cell = gm.cells[row * 4 + column];
          string[] card = Describe(cell.placedCard);
          text[0] += $"{card[0]} {cell.cellImage.sprite.name.Replace("Image", ""),-11}|";
          text[1] += $"{card[1],-13}|";
          text[2] += $"{card[2],-13}|";
        }
        text[0] += east.EnterEast.activeSelf ? " ← in" : east.ExitEast.activeSelf ? " → out" : "";
        view.Append(string.Join("\n", text)).Append('\n').Append(line);
      }
      string[] hand = Describe(scene.HandCard().gameObject);
      view.Append($"points {PointsManager.instance.pointsText.text}   swords {gm.swordText.text}   hand {hand[0]} {hand[1]}   discard {scene.discard.cellImage.sprite.name.Replace("Image", "")}");
      return view.Append(gm.gameOverPanel.activeSelf ? "\nGAME OVER" : "").ToString();
    }

    static string Bar(Image image)
    {
      // Example: a fillAmount of 0.5 gives Math.Round(10) = 10 marks, and spaces pad the rest to
      // 20.
      return new string('#', (int) Math.Round(image.fillAmount * 20)).PadRight(20);
    }

    // Shape from the active direction images, type icon, outcome icon.
    static string[] Describe(GameObject cardObject)
    {
      if (cardObject == null)
      {
        return new[] { " ", "", "" };
      }
      Card card = cardObject.GetComponent<Card>();
      int ends = 0;
      for (int i = 0; i < 4; i++)
      {
        // Bit i stands for Direction i, since Scene builds directionImages in enum order. North
        // plus South gives 1|4 = 5, which picks │ from the string below; East plus West gives 10,
        // which picks ─.
        ends |= card.directionImages[i].activeSelf ? 1 << i : 0;
      }
      return new[] { "   └ │┌  ┘─ ┐"[ends].ToString(), Shown(card.typeImage), Shown(card.endingImage) };
    }

    static string Shown(Image image)
    {
      return image.gameObject.activeSelf ? image.sprite.name : "";
    }
}
