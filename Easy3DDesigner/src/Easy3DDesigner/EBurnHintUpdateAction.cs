namespace Easy3DDesigner
{
    // what adding or deleting a terminating hint does to the burn section list
    public enum EBurnHintUpdateAction
    {
        None,
        Add,
        Replace,
        Split,
        Merge
    }
}
