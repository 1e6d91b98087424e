/*
 * Holds a point on a profile contour, located both by indices (contour, segment, point and a
 * relative parameter) and by an absolute position, together with system, visible and edit flags.
 * Load and Save read and write the stored fields in one fixed order. UpdateFlags recomputes the
 * edit flags from the work mode and the link or hint state in the edit context, and asks the
 * workpiece whether this point can be linked, hinted or deleted. The Geometry class supplies
 * static numeric helpers: half-away-from-zero rounding, sign, an epsilon zero test, angle
 * normalisation, the oriented angle between two directions and a triangle angle from three side
 * lengths.
 */
using System;
using System.IO;
using GalnoNix;

namespace Geometry
{
    public class CMatchPoint
    {
        //Job of the editor is to change these indices on add/delete of match points
        public int      m_iProfID;      //-1 for self, ID of profile otherwise

        public int      m_iContourInd;
        public int      m_iSegInd;
        public int      m_iPtInd;
        public double   m_dT;           //Relative position in segment. Used to 
                                        // handle parabolic segments.

        public C2DPoint m_ptPos;        //Absolte match point position
        public bool     m_bSystem;          //Point is system point (auto-generated)
        public bool     m_bVisible;         //Point is visible (bSystem)
                                                        //System points are visible in design view
                                                        //every point that is visible generates kerfs in the unwrap
                                                        //every point that is NOT visible gererates no kerfs (bright cutting)
        public Easy3DDesigner.EEditFlags   m_eFlags;

        //----------------------------------------------------------------------
        public CMatchPoint()
        {
            // Indices of -1 mark a point that has not yet been placed on a contour; m_ptPos stays
            // unassigned until the caller sets it.
            m_iProfID = 0;
            m_iContourInd = -1;
            m_iSegInd = -1;
            m_iPtInd = -1;
            m_dT = 0;

            m_bSystem = false;
            m_bVisible = true;
            m_eFlags = Easy3DDesigner.EEditFlags.None;
        }
        //----------------------------------------------------------------------
        public CMatchPoint(CMatchPoint MPt)
        {
            m_iProfID     = MPt.m_iProfID; 
            m_iContourInd = MPt.m_iContourInd;
            m_iSegInd     = MPt.m_iSegInd;
            m_iPtInd      = MPt.m_iPtInd;
            m_dT          = MPt.m_dT;
            // The position is copied into a new C2DPoint so the copy and its source do not share a
            // position object.
            m_ptPos       = new C2DPoint(MPt.m_ptPos);
            m_bSystem     = MPt.m_bSystem;
            m_bVisible    = MPt.m_bVisible;
            m_eFlags      = MPt.m_eFlags;
        }
        //----------------------------------------------------------------------
        public EWRRResult Load(BinaryReader R)
        {
            // The read order must mirror Save exactly. m_iProfID and m_eFlags are not stored, so a
            // loaded point keeps the values its constructor gave them.
            m_iContourInd    = R.ReadInt32();
            m_iSegInd	     = R.ReadInt32();
            m_iPtInd	     = R.ReadInt32();
            m_dT	         = R.ReadDouble();
            // This reads the same data that m_ptPos.Save writes in Save.
            m_ptPos          = new C2DPoint(R);

            m_bSystem        = R.ReadBoolean();
            m_bVisible       = R.ReadBoolean();
            return EWRRResult.OK;
        }
        //----------------------------------------------------------------------
        public EWRRResult Save(BinaryWriter W)
        {
            // These writes are in the order Load reads them: three indices, the parameter, the
            // position and then the two booleans.
            W.Write(m_iContourInd);	
	        W.Write(m_iSegInd);	
	        W.Write(m_iPtInd);		
	        W.Write(m_dT);		            
            m_ptPos.Save(W);

            W.Write(m_bSystem);
            W.Write(m_bVisible);       
            return EWRRResult.OK;
        }
        //----------------------------------------------------------------------
        public void UpdateFlags(Easy3DDesigner.CEasy3DWpc Wpc, Easy3DDesigner.CEditContext EC)
        {
            // Every branch either sets m_eFlags or leaves it unchanged, so the result depends on
            // the previous value in the states that skip the assignment.
            switch (EC.eMode)
            {
                case Easy3DDesigner.EWorkMode.DeleteMatchPt:
                    // In this mode every match point can be picked, with no test against the
                    // workpiece.
                    m_eFlags = Easy3DDesigner.EEditFlags.Selectable;
                    break;

                case Easy3DDesigner.EWorkMode.AddLink:
                    switch( EC.eLinkEditState )
                    {
                        case Easy3DDesigner.ELinkEditState.NoPtSelected:
                            if (Wpc.CanLink(this))
                                m_eFlags = Easy3DDesigner.EEditFlags.Selectable;
                            else
                                m_eFlags = Easy3DDesigner.EEditFlags.None;
                            break;

                        // The chosen top point is marked Selected, and Selectable is OR-ed on for
                        // any point that can link to it, so the chosen point itself may carry both
                        // flags.
                        case Easy3DDesigner.ELinkEditState.TopPtSelected:
                            if (Wpc.m_TopProfile.m_LinkPt == this)
                                m_eFlags = Easy3DDesigner.EEditFlags.Selected;
                            else
                                m_eFlags = Easy3DDesigner.EEditFlags.None;

                            // The top profile's link point is passed first, which mirrors the
                            // BottomPtSelected case where this point comes first.
                            if (Wpc.CanLink(Wpc.m_TopProfile.m_LinkPt, this))
                                m_eFlags |= Easy3DDesigner.EEditFlags.Selectable;
                            break;

                        case Easy3DDesigner.ELinkEditState.BottomPtSelected:
                            if (Wpc.m_BotProfile.m_LinkPt == this)
                                m_eFlags = Easy3DDesigner.EEditFlags.Selected;
                            else
                                m_eFlags = Easy3DDesigner.EEditFlags.None;

                            if (Wpc.CanLink(this, Wpc.m_BotProfile.m_LinkPt) )
                                m_eFlags |= Easy3DDesigner.EEditFlags.Selectable;
                            break;

                        // Once both ends are chosen, no point is Selectable; only the two chosen
                        // points show Selected.
                        case Easy3DDesigner.ELinkEditState.BothSelected:
                            if (Wpc.m_TopProfile.m_LinkPt == this
                                || Wpc.m_BotProfile.m_LinkPt == this)
                                m_eFlags = Easy3DDesigner.EEditFlags.Selected;
                            else
                                m_eFlags = Easy3DDesigner.EEditFlags.None;
                            break;
                    }
                    break;

                case Easy3DDesigner.EWorkMode.DeleteLink:
                    if (Wpc.IsMatchPointLinked(this))
                        m_eFlags = Easy3DDesigner.EEditFlags.Selectable;
                    else
                        m_eFlags = Easy3DDesigner.EEditFlags.None;
                    break;

                case Easy3DDesigner.EWorkMode.AddBurnOffHint:
                case Easy3DDesigner.EWorkMode.AddStartHint:
                case Easy3DDesigner.EWorkMode.AddEndHint:
                    // Flags are recomputed only in the None state; in Preselected and Selected
                    // they keep the values set before, so the earlier selectable set stays
                    // visible.
                    switch (EC.eAddHintState)
                    {
                        case Easy3DDesigner.EAddHintState.None:
                            if (Wpc.CanAddTerminationHint(this))
                                m_eFlags = Easy3DDesigner.EEditFlags.Selectable;
                            else
                                m_eFlags = Easy3DDesigner.EEditFlags.None;
                            break;

                        case Easy3DDesigner.EAddHintState.Preselected:
                        case Easy3DDesigner.EAddHintState.Selected:
                        default:
                            break;
                    }
                    break;

                case Easy3DDesigner.EWorkMode.AddRunHint:
                    switch (EC.eAddHintState)
                    {
                        case Easy3DDesigner.EAddHintState.None:
                            if (Wpc.CanAddRunHint(this))
                                m_eFlags = Easy3DDesigner.EEditFlags.Selectable;
                            else
                                m_eFlags = Easy3DDesigner.EEditFlags.None;
                            break;

                        case Easy3DDesigner.EAddHintState.Preselected:
                        case Easy3DDesigner.EAddHintState.Selected:
                        default:
                            break;
                    }
                    break;

                case Easy3DDesigner.EWorkMode.EditHint:
                case Easy3DDesigner.EWorkMode.DeleteHint:
                    switch (EC.eAddHintState)
                    {
                        case Easy3DDesigner.EAddHintState.None:
                            // A point becomes Selectable when at least one burn hint is attached
                            // to it; a count of 0 or less clears its flags.
                            int iNumAttaches = Wpc.GetAttachedBurnHintCount(this);
                            if (iNumAttaches >0)
                                m_eFlags = Easy3DDesigner.EEditFlags.Selectable;
                            else
                                m_eFlags = Easy3DDesigner.EEditFlags.None;
                            break;

                        default:
                            break;
                    }
                    break;

                default:
                    // In any other work mode no match point is selectable or selected.
                    m_eFlags = Easy3DDesigner.EEditFlags.None;
                    break;
            }
        }
    }

    class Geometry
    {
        /// <summary>
        /// This is the tolerance for IsZero; values strictly inside ±0.00001 count as zero.
        /// </summary>
        public const double ZeroEps = 0.00001;
        //----------------------------------------------------------------------
        public static int Round(double dX)
        {
            // The cast truncates toward zero, so adding ±0.5 rounds halves away from zero: 2.5
            // gives 3, -2.5 gives (int)(-3.0) = -3, and 2.4 gives 2.
            return dX<0 ? (int)(dX-0.5 ) : (int)(dX+0.5 );
        }
        //----------------------------------------------------------------------
        public static int Sign(double dX)
        {
            if (dX > 0) return 1;
            if (dX < 0) return -1;
            return 0;
        }
        //----------------------------------------------------------------------
        // Check if given value is zero (adding small epsilon for floating point
        // accuarcy problems
        //----------------------------------------------------------------------
        public static bool IsZero(double dX)
        {
            // The bounds are strict, so exactly ±ZeroEps does not count as zero.
            return (dX>-ZeroEps && dX<ZeroEps);
        }
        //----------------------------------------------------------------------
        // Normalizes given angle to range -PI..PI (-180..180 degrees)
        //----------------------------------------------------------------------
        public static double NormalizeAngle(double dA)
        {
            int     i;
            if (dA <= -Math.PI)
            {
                // For dA = -4, i is (int)(1.27) = 1, then (1+1)/2 = 1, so the result is -4 + 2π ≈
                // 2.283. For exactly -π the result is π.
                i = (int)(-dA/Math.PI );	//get number of full circles
		        i = (i+1)/2;		//get same several full circles
		        dA += 2*i*Math.PI;			//get to +/- PI range
            }

            if (dA > Math.PI)
            {
                // For dA = 7, i is (int)(2.23) = 2, then (2+1)/2 = 1, so the result is 7 - 2π ≈
                // 0.717. For dA = 10, i becomes 2 and the result is 10 - 4π ≈ -2.566.
                i = (int)(dA/Math.PI );	//get number of full circles
		        i = (i+1)/2;		//get same several full circles
		        dA -= 2*i*Math.PI;			//get to +/- PI range
            }
            return dA;
        }
        //----------------------------------------------------------------------
        // Angle from dStartA to dEndA, bCCWise indicates the orientation.
        // A difference of 0 degree is possible (means: start and end are the same point.
        // this happens if the whole 360 degree contour is worked with ine command set.
        //----------------------------------------------------------------------
        public static double OrientedAngle(double dStartA, double dEndA, bool bCCWise)
        {
            // Counter-clockwise results are zero or positive, and clockwise results are zero or
            // negative, when both angles lie within one turn. For counter-clockwise, 350° to 10°
            // moves the start to -10° and yields 20°. For clockwise, 10° to 350° moves the start
            // to 370° and yields -20°.
            if (bCCWise)
            {
                if (dStartA > dEndA)
                    dStartA -= 2 * Math.PI;
            }
            else
            {
                if (dStartA < dEndA)
                    dStartA += 2 * Math.PI;
            }
            return dEndA - dStartA;
        }
        //----------------------------------------------------------------------
        public static double GetTriAngle(double dA, double dB, double dC)
        {
            // Law of cosines: this returns, in radians, the angle between sides dA and dB that
            // lies opposite dC. For sides 3, 4 and 5 it computes (9+16-25)/24 = 0, and Acos gives
            // π/2. A zero side or impossible lengths push dN outside [-1, 1] or make it
            // non-finite, and Math.Acos then returns NaN.
            double  dN = (dA * dA + dB * dB - dC * dC) / (2 * dA * dB);
            return Math.Acos(dN);
        }
    }
}
