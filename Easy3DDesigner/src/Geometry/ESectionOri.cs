namespace Geometry
{
    // direction of a burn section or hint relative to the link order of the top contour
    // (the values are persisted with the burn hints)
    public enum ESectionOri
    {
        Unused = 0,         // run hints and neutral selections
        Direct = 1,         // along the link order, the hint is in m_BHFwd
        Opposite = 2,       // against the link order, the hint is in m_BHBack
        Undetermined = 3,   // not decided (yet)
        Invalid = 4         // crossing hints
    }
}
