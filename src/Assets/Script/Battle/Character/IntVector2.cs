using UnityEngine;

// A tile index on the battle field.
public struct IntVector2
{
    public int x;
    public int y;

    public IntVector2(int _x, int _y)
    {
        x = _x;
        y = _y;
    }

    public static IntVector2 zero()
    {
        return new IntVector2(0, 0);
    }

    // Steps between two tiles moving up, down, left and right.
    public static int Distance(IntVector2 _a, IntVector2 _b)
    {
        return Mathf.Abs(_a.x - _b.x) + Mathf.Abs(_a.y - _b.y);
    }

    // Range between two tiles when a diagonal neighbour counts as one step.
    public static int DistanceCross(IntVector2 _a, IntVector2 _b)
    {
        return Mathf.Max(Mathf.Abs(_a.x - _b.x), Mathf.Abs(_a.y - _b.y));
    }

    public static bool operator ==(IntVector2 _a, IntVector2 _b)
    {
        return _a.x == _b.x && _a.y == _b.y;
    }

    public static bool operator !=(IntVector2 _a, IntVector2 _b)
    {
        return !(_a == _b);
    }

    public override bool Equals(object _obj)
    {
        return _obj is IntVector2 && this == (IntVector2)_obj;
    }

    public override int GetHashCode()
    {
        return x * 397 ^ y;
    }

    public override string ToString()
    {
        return "(" + x + ", " + y + ")";
    }
}
