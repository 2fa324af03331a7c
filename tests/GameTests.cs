/*
 * Reads the game's state from its private static fields by reflection, and turns shape names into
 * positions with Shapes.GetLeft and GetTop. Start runs _SmallBasicProgram._Main on a new thread
 * and waits until hitballoon reads False. Win then forces a hit by holding the bullet on the
 * balloon, checks the missed-shot count in the message and closes the window, so the thread can be
 * joined.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.SmallBasic.Library;
using Xunit;

// Each test plays one game of _SmallBasicProgram, pressing real keys into its window with xdotool,
// and ends it by winning, so that the next test starts a fresh game.
public class GameTests
{
  private const string Window = "Graphics Window";
  private const string Message = "You Win, Congratulation";
  private Thread game;

  [Fact]
  public void StartsWithBalloonAndPlayerThenAHitWins()
  {
    Start();
    Thread.Sleep(600);
    Assert.Contains(Position("balloon"), new[] { "50,110", "50,150" });
    Assert.Equal("480,40 500,30", Player());
    Win();
  }

  [Fact]
  public void BalloonStepsTwentyUpOrDownInsideTheField()
  {
    Start();
    var places = Enumerable.Range(0, 40).Select(i => { Thread.Sleep(100); return Position("balloon"); }).ToList();
    Assert.All(places, place => Assert.StartsWith("50,", place));
    // A resting place is a sample equal to the one before it, caught while the balloon sat still
    // between glides.
    var resting = places.Where((place, i) => i > 0 && place == places[i - 1]).Distinct().ToList();
    Assert.True(resting.Count >= 2);
    Assert.Contains(places, place => !resting.Contains(place));
    // Resting y values must be one of 30, 50 and so on up to 230, each twenty apart.
    Assert.All(resting, place => Assert.Matches("^50,([3579]0|1[13579]0|2[13]0)$", place));
    Win();
  }

  [Fact]
  public void UpAndDownMoveThePlayerAndWrapAtTheEdges()
  {
    Start();
    // Up at y 40 wraps the gun to 250, Down at 250 wraps it back to 40, and an ordinary Down step
    // adds 21; the body stays 20 right of the gun and 10 above it.
    Press("Up");
    Assert.Equal("480,250 500,240", Player());
    Press("Down");
    Assert.Equal("480,40 500,30", Player());
    Press("Down");
    Assert.Equal("480,61 500,51", Player());
    Win();
  }

  [Fact]
  public void SpaceFiresOneBulletThatFliesLeftUntilItMisses()
  {
    Start();
    NextStep();
    Press("space");
    var bullet = Field("bullet");
    Assert.Equal("480,40", Position("bullet"));
    Press("space");
    Assert.Equal(bullet, Field("bullet"));
    Until(() => Position("bullet") != "480,40");
    Assert.Equal("450,40", Position("bullet"));
    // Placing the bullet at x 35, left of the balloon at 50, leads the game to empty the bullet
    // field, and Win(1) then expects one missed shot.
    Shapes.Move(bullet, 35, 40);
    Until(() => Field("bullet") == "");
    Press("space");
    Assert.Equal("480,40", Position("bullet"));
    Win(1);
  }

  private static string Field(string name) => typeof(_SmallBasicProgram).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null).ToString();

  private static string Position(string shape) => $"{Shapes.GetLeft(Field(shape))},{Shapes.GetTop(Field(shape))}";

  private static string Player() => Position("playergun") + " " + Position("playerbody");

  private static void Until(Func<bool> condition)
  {
    var clock = Stopwatch.StartNew();
    while (!condition())
    {
      Assert.True(clock.Elapsed.TotalSeconds < 10, "timed out");
      Thread.Sleep(20);
    }
  }

  // Returns as the game loop starts a step, which is when the balloon starts to glide.
  private static void NextStep()
  {
    var last = Position("balloon");
    // Each test of the form last == (last = read) compares the previous reading with a new one and
    // stores the new one, so the first loop waits for the balloon to rest and the second waits for
    // it to move.
    Until(() => last == (last = Position("balloon")));
    Until(() => last != (last = Position("balloon")));
  }

  private static void Press(string key)
  {
    Xdotool($"search --sync --onlyvisible --name \"{Window}\" windowfocus --sync key {key}");
    Thread.Sleep(200);
  }

  private static bool Xdotool(string command)
  {
    var xdotool = Process.Start(new ProcessStartInfo("xdotool", command) { UseShellExecute = false });
    Assert.True(xdotool.WaitForExit(10000), command);
    // A nonzero exit, such as a search that finds no window, returns false instead of failing the
    // test.
    return xdotool.ExitCode == 0;
  }

  private void Start()
  {
    game = new Thread(_SmallBasicProgram._Main);
    game.Start();
    Until(() => Field("hitballoon") == "False");
  }

  private static Form Open(string title) => Application.OpenForms.Cast<Form>().Single(form => form.Text == title);

  // Fires, keeps the bullet on the balloon until the loop sees the hit, reads the message (Mono's
  // message box keeps it in msgbox_text), dismisses it and closes the window.
  private void Win(int misses = 0)
  {
    Press("space");
    Until(() =>
    {
      Shapes.Move(Field("bullet"), 50, Shapes.GetTop(Field("balloon")) + 15);
      return Field("hitballoon") == "True";
    });
    Xdotool($"search --sync --onlyvisible --name \"{Message}\"");
    var message = Open(Message);
    Assert.Equal("Number of missed shots: " + misses, message.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(message));
    Until(() => !Xdotool($"search --onlyvisible --name \"{Message}\" windowfocus --sync key Return"));
    // The game must still be running after the message closes, and only closing the window below
    // lets it end.
    Assert.False(game.Join(500));
    var window = Open(Window);
    window.Invoke((Action) window.Close);
    Assert.True(game.Join(5000));
  }
}
