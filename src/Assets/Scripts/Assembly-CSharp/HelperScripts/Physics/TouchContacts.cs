/// <summary>
/// Per-side contact flags plus a wall-grab flag, filled in by collision checks.
/// </summary>
public struct TouchContacts
{
    public bool left;
    public bool right;
    public bool up;
    public bool down;
    public bool canGrabWall;
}
