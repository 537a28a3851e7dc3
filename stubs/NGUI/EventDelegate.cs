// Stand-in for NGUI's EventDelegate: a callback kept in a list (e.g. a button's onClick) and run
// by Execute.
using System.Collections.Generic;

public class EventDelegate
{
    public delegate void Callback();

    private Callback callback;

    public EventDelegate(Callback call)
    {
        callback = call;
    }

    public void Execute()
    {
        callback();
    }

    public static void Execute(List<EventDelegate> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            list[i].Execute();
        }
    }
}
