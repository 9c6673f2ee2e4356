/// <summary>
/// Holds two public fields, item1 and item2, set together by the constructor.
/// </summary>
public class Pair<T1, T2>
{
    public Pair(T1 _key, T2 _value)
    {
        item1 = _key;
        item2 = _value;
    }

    public T1 item1;
    public T2 item2;
}
