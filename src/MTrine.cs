/// <summary>
/// A triple of three values; the modules use it for their relationships (module type, related
/// module type, whether the related module gives a bonus).
/// </summary>
public class MTrine<T1, T2, T3>
{
    public T1 First;
    public T2 Second;
    public T3 Third;

    public MTrine(T1 first, T2 second, T3 third)
    {
        First = first;
        Second = second;
        Third = third;
    }
}
