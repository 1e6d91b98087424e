/*
 * Combines the orientation constraints of two connected links into one loop orientation. Error on
 * either side wins, Any defers to the other side, and two different definite orientations
 * conflict.
 */
using System.Linq;
using Geometry;
using System.Windows.Forms;
using GalnoNix;

namespace Easy3DDesigner
{
    class Easy3DCommon
    {
// Connect two links, find the orientation of the loop given by this connection
        public static ELoopOrientation  AggregateLinksOrientation(ELoopOrientation eOri1, ELoopOrientation eOri2)
        {
            if( eOri1 == ELoopOrientation.Error ||
                eOri2 == ELoopOrientation.Error )
                return ELoopOrientation.Error;

            ELoopOrientation    eOri    = eOri1;

            // For example, Any with Any stays Any, and Any with Error already returned Error
            // above.
            if( eOri == ELoopOrientation.Any )
                eOri    = eOri2;
            else if(eOri2 != ELoopOrientation.Any &&
                    eOri1 != eOri2)
                return ELoopOrientation.Error;

            return eOri;
        }
    }
}
