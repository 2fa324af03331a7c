/// <summary>
/// Runs a balloon-shooting game in the Small Basic graphics window: a green balloon drifts up and
/// down at the left, and the player moves a gun on the right with Up and Down and fires with Space.
/// _Main draws the field, registers onkeydown, then loops once a second, moving the balloon, moving
/// any bullet 30 pixels left and testing it against the balloon. onkeydown and fire run from key
/// events and share the static fields with that loop, and the newbullet flag lets only one bullet
/// exist at a time. The loop ends on the first hit, and then the number of missed shots is shown.
/// </summary>
internal sealed class _SmallBasicProgram
{
  private static Microsoft.SmallBasic.Library.Primitive y1;
  private static Microsoft.SmallBasic.Library.Primitive balloon;
  private static Microsoft.SmallBasic.Library.Primitive playergun;
  private static Microsoft.SmallBasic.Library.Primitive playerbody;
  private static Microsoft.SmallBasic.Library.Primitive newbullet;
  private static Microsoft.SmallBasic.Library.Primitive hitballoon;
  private static Microsoft.SmallBasic.Library.Primitive missedbullets;
  private static Microsoft.SmallBasic.Library.Primitive y;
  private static Microsoft.SmallBasic.Library.Primitive direction;
  private static Microsoft.SmallBasic.Library.Primitive bulletx;
  private static Microsoft.SmallBasic.Library.Primitive bullet;
  private static Microsoft.SmallBasic.Library.Primitive bullety;
  private static Microsoft.SmallBasic.Library.Primitive gunx;
  private static Microsoft.SmallBasic.Library.Primitive guny;
  
  internal static void _Main()
  {
    Microsoft.SmallBasic.Library.Internal.SmallBasicApplication.BeginProgram();
    Microsoft.SmallBasic.Library.GraphicsWindow.Width = 600;
    Microsoft.SmallBasic.Library.GraphicsWindow.Height = 300;
    Microsoft.SmallBasic.Library.GraphicsWindow.DrawRectangle(30, 30, 540, 240);
    Microsoft.SmallBasic.Library.GraphicsWindow.KeyDown += onkeydown;
    Microsoft.SmallBasic.Library.GraphicsWindow.BrushColor = "LightGreen";
    Microsoft.SmallBasic.Library.GraphicsWindow.PenColor = "PaleGreen";
    balloon = Microsoft.SmallBasic.Library.Shapes.AddEllipse(40, 40);
    Microsoft.SmallBasic.Library.Shapes.Move(balloon, 50, 130);
    Microsoft.SmallBasic.Library.GraphicsWindow.BrushColor = "Black";
    Microsoft.SmallBasic.Library.GraphicsWindow.PenColor = "Black";
    playergun = Microsoft.SmallBasic.Library.Shapes.AddRectangle(30, 10);
    playerbody = Microsoft.SmallBasic.Library.Shapes.AddRectangle(50, 30);
    Microsoft.SmallBasic.Library.Shapes.Move(playergun, 480, 40);
    Microsoft.SmallBasic.Library.Shapes.Move(playerbody, 500, 30);
    // newbullet starts as "True" so the first Space press can fire; fire sets it to "False" and a
    // missed shot sets it back.
    newbullet = "True";
    hitballoon = "False";
    missedbullets = 0;
    while ((bool) (hitballoon == "False"))
    {
      y = Microsoft.SmallBasic.Library.Shapes.GetTop(balloon);
      direction = 1;
      // The direction is drawn again each second, so the balloon wanders at random in 20-pixel
      // steps instead of sweeping from edge to edge.
      if ((bool) (Microsoft.SmallBasic.Library.Math.GetRandomNumber(2) == 2))
      {
        direction = -1;
      }

      // Near the bottom a downward step is reversed: a top of 235 heading down becomes 230 heading
      // up, with a target top of 210. Near the top, the next check resets y to 50 and targets 70.
      if ((bool) Microsoft.SmallBasic.Library.Primitive.op_And(y >= 230, direction == 1))
      {
        y = 230;
        direction = -1;
      }

      if ((bool) Microsoft.SmallBasic.Library.Primitive.op_And(y <= 30, direction == -1))
      {
        y = 50;
        direction = 1;
      }

      // The glide takes 500 ms, inside the 1000 ms delay, so each step finishes before the next
      // GetTop.
      Microsoft.SmallBasic.Library.Shapes.Animate(balloon, 50, y + (20 * direction), 500);
      if ((bool) (newbullet == "False"))
      {
        bulletx = Microsoft.SmallBasic.Library.Shapes.GetLeft(bullet);
        bullety = Microsoft.SmallBasic.Library.Shapes.GetTop(bullet);
        // The bullet's left and top must each fall within its balloon edge minus 10 to that edge
        // plus 50, which means the 10x10 bullet overlaps the 40x40 balloon. Fired from x 480, the
        // bullet is read at 480, 450, ..., 90, 60, 30, so only 90 or 60 can fall in 40..100 while
        // the balloon sits at x 50.
        if ((bool) Microsoft.SmallBasic.Library.Primitive.op_And(bulletx > (Microsoft.SmallBasic.Library.Shapes.GetLeft(balloon) - 10), bulletx < (Microsoft.SmallBasic.Library.Shapes.GetLeft(balloon) + 50)))
        {
          if ((bool) Microsoft.SmallBasic.Library.Primitive.op_And(bullety > (Microsoft.SmallBasic.Library.Shapes.GetTop(balloon) - 10), bullety < (Microsoft.SmallBasic.Library.Shapes.GetTop(balloon) + 50)))
          {
            Microsoft.SmallBasic.Library.Shapes.Move(bullet, bulletx - 30, bullety);
            hitballoon = "True";
          }
        }

        if ((bool) (hitballoon == "False"))
        {
          // A bullet read at x 30 has passed the balloon's column. Removing it and setting
          // newbullet back to "True" lets fire work again, and the shot counts as missed.
          if ((bool) (bulletx < 40))
          {
            Microsoft.SmallBasic.Library.Shapes.Remove(bullet);
            bullet = "";
            newbullet = "True";
            missedbullets += 1;
          }
          else
          {
            // Only a bullet still in the field is moved; after a miss fire() may already hold a new
            // one.
            Microsoft.SmallBasic.Library.Shapes.Move(bullet, bulletx - 30, bullety);
          }
        }
      }

      Microsoft.SmallBasic.Library.Program.Delay(1000);
    }

    Microsoft.SmallBasic.Library.GraphicsWindow.ShowMessage("Number of missed shots: " + missedbullets, "You Win, Congratulation");
    Microsoft.SmallBasic.Library.TextWindow.PauseIfVisible();
    Microsoft.SmallBasic.Library.Internal.SmallBasicApplication.EndProgram();
  }
  
  internal static void onkeydown()
  {
    // y1 is read before any move, so the edge checks below test the old position and override the
    // step just made. Body tops run 30, 51, ..., 240 in steps of 21: Up from 30 first moves to 9
    // and then wraps to 240, and Down from 240 wraps to 30.
    y1 = Microsoft.SmallBasic.Library.Shapes.GetTop(playerbody);
    if ((bool) (Microsoft.SmallBasic.Library.GraphicsWindow.LastKey == "Down"))
    {
      // The gun stays 10 pixels below the body's top and 20 pixels left of it, as at the start.
      Microsoft.SmallBasic.Library.Shapes.Move(playergun, 480, y1 + 31);
      Microsoft.SmallBasic.Library.Shapes.Move(playerbody, 500, y1 + 21);
    }

    if ((bool) (Microsoft.SmallBasic.Library.GraphicsWindow.LastKey == "Up"))
    {
      Microsoft.SmallBasic.Library.Shapes.Move(playergun, 480, y1 - 11);
      Microsoft.SmallBasic.Library.Shapes.Move(playerbody, 500, y1 - 21);
    }

    if ((bool) Microsoft.SmallBasic.Library.Primitive.op_And(y1 <= 40, Microsoft.SmallBasic.Library.GraphicsWindow.LastKey == "Up"))
    {
      Microsoft.SmallBasic.Library.Shapes.Move(playergun, 480, 250);
      Microsoft.SmallBasic.Library.Shapes.Move(playerbody, 500, 240);
    }

    if ((bool) Microsoft.SmallBasic.Library.Primitive.op_And(y1 >= 240, Microsoft.SmallBasic.Library.GraphicsWindow.LastKey == "Down"))
    {
      Microsoft.SmallBasic.Library.Shapes.Move(playergun, 480, 40);
      Microsoft.SmallBasic.Library.Shapes.Move(playerbody, 500, 30);
    }

    if ((bool) (Microsoft.SmallBasic.Library.GraphicsWindow.LastKey == "Space"))
    {
      fire();
    }
  }
  
  internal static void fire()
  {
    if (((bool) (Microsoft.SmallBasic.Library.Primitive) (newbullet == "True")))
    {
      gunx = Microsoft.SmallBasic.Library.Shapes.GetLeft(playergun);
      guny = Microsoft.SmallBasic.Library.Shapes.GetTop(playergun);
      // Changing the brush and pen here also colors any shapes added after this.
      Microsoft.SmallBasic.Library.GraphicsWindow.BrushColor = "Gray";
      Microsoft.SmallBasic.Library.GraphicsWindow.PenColor = "Gray";
      bullet = Microsoft.SmallBasic.Library.Shapes.AddRectangle(10, 10);
      // The bullet starts at the gun's top-left corner, and the loop in _Main moves it on its next
      // pass.
      Microsoft.SmallBasic.Library.Shapes.Move(bullet, gunx, guny);
      newbullet = "False";
    }
  }
}
