namespace Easy3DDesigner
{
    // current editor tool (ribbon mode), set by the main window
    public enum EWorkMode
    {
        Pointer,
        Move,
        Rotate,
        AddMatchPt,
        DeleteMatchPt,
        AddLink,
        DeleteLink,
        AddBurnOffHint,
        AddStartHint,
        AddEndHint,
        AddRunHint,
        EditHint,
        DeleteHint,
        BurnOrder,
        BurnDir,
        EditProfile
    }
}
