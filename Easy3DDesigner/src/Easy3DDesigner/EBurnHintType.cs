namespace Easy3DDesigner
{
    // kind of a burn hint (the values are persisted, 0 is the end mark)
    public enum EBurnHintType
    {
        Unknown = 0,
        TraceIn = 1,        // lead-in
        TraceOut = 2,       // lead-out
        Loop = 3            // corner loop
    }
}
