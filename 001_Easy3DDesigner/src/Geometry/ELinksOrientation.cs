namespace Geometry
{
    public enum ELinksOrientation { Any, CCWise, CWise, Error};

}
