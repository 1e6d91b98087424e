namespace Easy3DDesigner
{
    // state of the add/edit/delete hint tools
    public enum EAddHintState
    {
        None,               // hovering
        Preselected,        // candidates listed, right click cycles them
        Selected,
        MoveHintPoint,      // a hint is chosen
        MovingHintPoint     // an edit point is being dragged
    }
}
