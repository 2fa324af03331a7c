// A small replacement for Small Basic's library, written from this game's calls.
namespace Microsoft.SmallBasic.Library
{
  using System;
  using System.Globalization;

  public struct Primitive
  {
    private readonly string text;

    private Primitive(string text)
    {
      this.text = text;
    }

    internal Primitive(double number)
      : this(number.ToString(CultureInfo.InvariantCulture))
    {
    }

    /// <summary>
    /// Numbers here are doubles; Small Basic's Primitive does its arithmetic in decimal.
    /// </summary>
    internal double? Value => double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var number) ? number : (double?) null;

    internal double Number => Value ?? 0;

    public static implicit operator Primitive(string text) => new Primitive(text);

    public static implicit operator Primitive(int number) => new Primitive(number);

    public static explicit operator bool(Primitive value) => string.Equals(value.text, "True", StringComparison.OrdinalIgnoreCase);

    public static Primitive operator +(Primitive a, Primitive b) => a.Value + b.Value is double sum ? new Primitive(sum) : a.ToString() + b.ToString();

    public static Primitive operator -(Primitive a, Primitive b) => new Primitive(a.Number - b.Number);

    public static Primitive operator *(Primitive a, Primitive b) => new Primitive(a.Number * b.Number);

    public static Primitive operator ==(Primitive a, Primitive b) => Truth((a.Value.HasValue && a.Value == b.Value) || string.Equals(a.ToString(), b.ToString(), StringComparison.OrdinalIgnoreCase));

    public static Primitive operator !=(Primitive a, Primitive b) => Truth(!(bool) (a == b));

    public static Primitive operator <(Primitive a, Primitive b) => Truth(a.Number < b.Number);

    public static Primitive operator >(Primitive a, Primitive b) => Truth(a.Number > b.Number);

    public static Primitive operator <=(Primitive a, Primitive b) => Truth(a.Number <= b.Number);

    public static Primitive operator >=(Primitive a, Primitive b) => Truth(a.Number >= b.Number);

    public static Primitive op_And(Primitive a, Primitive b) => Truth((bool) a && (bool) b);

    public override string ToString() => text ?? "";

    private static Primitive Truth(bool value) => value ? "True" : "False";
  }
}
