namespace Easy3DDesigner
{
    // progress of the two-click "add link" tool
    public enum ELinkEditState
    {
        NoPtSelected,
        TopPtSelected,
        BottomPtSelected,
        BothSelected
    }
}
