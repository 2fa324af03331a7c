// A small replacement for Small Basic's library, written from this game's calls.
namespace Microsoft.SmallBasic.Library
{
  using System;
  using System.Drawing;
  using System.Threading;

  public static class Shapes
  {
    private static int count;

    public static Primitive AddEllipse(Primitive width, Primitive height) => Add(new Shape(true, width, height, GraphicsWindow.Window.Brush));

    public static Primitive AddRectangle(Primitive width, Primitive height) => Add(new Shape(false, width, height, GraphicsWindow.Window.Brush));

    public static void Move(Primitive name, Primitive x, Primitive y) => Find(name)?.Go(x, y, 0);

    public static void Animate(Primitive name, Primitive x, Primitive y, Primitive milliseconds) => Find(name)?.Go(x, y, milliseconds);

    public static Primitive GetLeft(Primitive name) => new Primitive(Find(name)?.Left ?? 0);

    public static Primitive GetTop(Primitive name) => new Primitive(Find(name)?.Top ?? 0);

    public static void Remove(Primitive name) => GraphicsWindow.Window.Shapes.TryRemove(name.ToString(), out _);

    internal static Primitive Add(Shape shape)
    {
      // Names are Shape plus a shared counter, while Small Basic names shapes by their kind, such
      // as Ellipse1.
      var name = "Shape" + Interlocked.Increment(ref count);
      GraphicsWindow.Window.Shapes[name] = shape;
      return name;
    }

    private static Shape Find(Primitive name) => GraphicsWindow.Window.Shapes.TryGetValue(name.ToString(), out var shape) ? shape : null;
  }

  internal sealed class Shape
  {
    private readonly bool ellipse;
    private readonly float width;
    private readonly float height;
    private readonly Color brush;
    private readonly Color pen = GraphicsWindow.Window.Pen;
    private double fromX, fromY, toX, toY, milliseconds;
    private DateTime start;

    internal Shape(bool ellipse, Primitive width, Primitive height, Color brush)
    {
      this.ellipse = ellipse;
      this.width = (float) width.Number;
      this.height = (float) height.Number;
      this.brush = brush;
    }

    internal double Left => fromX + ((toX - fromX) * Part);

    internal double Top => fromY + ((toY - fromY) * Part);

    private double Part => milliseconds <= 0 ? 1 : System.Math.Min(1, (DateTime.Now - start).TotalMilliseconds / milliseconds);

    internal void Go(Primitive x, Primitive y, Primitive time)
    {
      fromX = Left;
      fromY = Top;
      toX = x.Number;
      toY = y.Number;
      milliseconds = time.Number;
      start = DateTime.Now;
    }

    internal void Paint(Graphics graphics)
    {
      float x = (float) Left, y = (float) Top;
      using (var fill = new SolidBrush(brush))
      using (var outline = new Pen(pen))
      {
        if (ellipse)
        {
          graphics.FillEllipse(fill, x, y, width, height);
          graphics.DrawEllipse(outline, x, y, width, height);
        }
        else
        {
          graphics.FillRectangle(fill, x, y, width, height);
          graphics.DrawRectangle(outline, x, y, width, height);
        }
      }
    }
  }
}
