// Stand-in for the Advanced C# Messenger script's MessengerMode: whether a broadcast needs a listener.
public enum MessengerMode
{
    DONT_REQUIRE_LISTENER,
    REQUIRE_LISTENER,
}
