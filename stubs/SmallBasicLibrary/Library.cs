// A small replacement for Small Basic's library, written from this game's calls.
namespace Microsoft.SmallBasic.Library
{
  using System;
  using System.Threading;

  public delegate void SmallBasicCallback();

  public static class Math
  {
    private static readonly Random Random = new Random();

    public static Primitive GetRandomNumber(Primitive maxNumber) => Random.Next(1, (int) maxNumber.Number + 1);
  }

  public static class Program
  {
    public static void Delay(Primitive milliseconds) => Thread.Sleep((int) milliseconds.Number);
  }

  public static class TextWindow
  {
    /// <summary>
    /// Does nothing here, while Small Basic waits for a key press if its text window is visible.
    /// </summary>
    public static void PauseIfVisible()
    {
    }
  }
}

namespace Microsoft.SmallBasic.Library.Internal
{
  using System.Threading;
  using System.Windows.Forms;

  public static class SmallBasicApplication
  {
    public static void BeginProgram()
    {
      var shown = new ManualResetEvent(false);
      new Thread(() =>
      {
        GraphicsWindow.Window = new Window();
        GraphicsWindow.Window.Shown += (sender, e) => shown.Set();
        Application.Run(GraphicsWindow.Window);
      }) { IsBackground = true }.Start();
      shown.WaitOne();
    }

    public static void EndProgram()
    {
      GraphicsWindow.Window.Ended = true;
      GraphicsWindow.Window.Finished.WaitOne();
    }
  }
}
