// A small replacement for Small Basic's library, written from this game's calls.
namespace Microsoft.SmallBasic.Library
{
  using System;
  using System.Collections.Concurrent;
  using System.Drawing;
  using System.Threading;
  using System.Windows.Forms;

  public static class GraphicsWindow
  {
    internal static Window Window;

    public static event SmallBasicCallback KeyDown
    {
      add { Window.KeyDownCallback += value; }
      remove { Window.KeyDownCallback -= value; }
    }

    public static Primitive Width
    {
      set { Run(() => Window.ClientSize = new Size((int) value.Number, Window.ClientSize.Height)); }
    }

    public static Primitive Height
    {
      set { Run(() => Window.ClientSize = new Size(Window.ClientSize.Width, (int) value.Number)); }
    }

    public static Primitive BrushColor
    {
      // Color.FromName turns a hex code into a fully transparent color, while Small Basic accepts
      // hex codes as well as color names.
      set { Window.Brush = Color.FromName(value.ToString()); }
    }

    public static Primitive PenColor
    {
      set { Window.Pen = Color.FromName(value.ToString()); }
    }

    public static Primitive LastKey => Window.LastKey;

    public static void DrawRectangle(Primitive x, Primitive y, Primitive width, Primitive height)
    {
      // Unlike Small Basic, which draws straight onto the window, this adds an unnamed shape that
      // is painted along with the Shapes.
      Shapes.Move(Shapes.Add(new Shape(false, width, height, Color.Transparent)), x, y);
    }

    public static void ShowMessage(Primitive text, Primitive title)
    {
      Run(() => MessageBox.Show(Window, text.ToString(), title.ToString()));
    }

    private static void Run(Action action) => Window.Invoke(action);
  }

  internal sealed class Window : Form
  {
    internal readonly ConcurrentDictionary<string, Shape> Shapes = new ConcurrentDictionary<string, Shape>();
    internal readonly ManualResetEvent Finished = new ManualResetEvent(false);
    internal volatile bool Ended;
    internal Color Brush = Color.Black;
    internal Color Pen = Color.Black;
    internal Primitive LastKey;
    internal SmallBasicCallback KeyDownCallback;

    internal Window()
    {
      Text = "Graphics Window";
      BackColor = Color.White;
      DoubleBuffered = true;
      new System.Windows.Forms.Timer { Interval = 20, Enabled = true }.Tick += (sender, e) => Invalidate();
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
      LastKey = e.KeyCode.ToString();
      KeyDownCallback?.Invoke();
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      foreach (var shape in Shapes.Values)
      {
        shape.Paint(e.Graphics);
      }
    }

    // Closing the window ends a game that still runs; once it has ended, it lets EndProgram return.
    protected override void OnFormClosed(FormClosedEventArgs e)
    {
      if (!Ended)
      {
        Environment.Exit(0);
      }

      Finished.Set();
    }
  }
}
