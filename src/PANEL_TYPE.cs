/// <summary>
/// Kinds of menu panel, given as MISSION or LAST_ACTIV_WINDOW.
/// </summary>
public enum PANEL_TYPE
{
    MISSION,
    LAST_ACTIV_WINDOW
}
