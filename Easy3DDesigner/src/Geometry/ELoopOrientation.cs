/*
 * Orientation of a closed loop, CCWise and CWise using signs 1 and -1.
 */
namespace Geometry
{
    public enum ELoopOrientation { Any=3, CCWise=1, CWise=-1, Error=0, Unknown=2};

}
