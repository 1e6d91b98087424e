using System;

using Geometry;

namespace Easy3DDesigner
{
    [Flags]  // specifies that the enum identifier is a bitfield
    public enum EEditFlags
    {
        None = 0,
        Selectable = 0x0001,    // MatchPt can be selected, e.g. dragged
        Selected = 0x0002,      // Link is currently selected
        Grayed = 0x0004,        // Drawn grayed out
        Hovered = 0x0008        // Highlighted when hovered over by mouse
    }
}
