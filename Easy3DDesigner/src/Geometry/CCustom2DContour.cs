/*
 * Extends a closed contour with match points placed along it, links that pair its match points
 * with those of a contour on another profile, and an approximation split at the user's match
 * points. It also draws the contour, its points and the wall between two contours with OpenGL.
 * Match points stay sorted by segment index and then t, each with m_iPtInd equal to its list
 * position, and CustomApprox, GetSequence and the link methods rely on both. m_Parent.m_iID picks
 * the side of each link: 0 reads TopPt, any other value reads BotPt.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;

using GalnoNix;
using OpenGL;
using Easy3DDesigner;

namespace Geometry
{
	public class CCustom2DContour : C2DContour
	{
		/* references */
		public CCustom2DProfile m_Parent;

		/// <summary>
		/// AddMatchPoint and DeleteMatchPoint rewrite m_iPtInd after every insert or removal, so it
		/// stays equal to the list index.
		/// </summary>
		public List<CMatchPoint> m_MatchPts;
		/// <summary>
		/// Clear resets it to null. LinkExist, FindLink, IsLinksDstSequenceIncreasing and the two
		/// orientation methods need it to be non-null.
		/// </summary>
		public List<CMPtLink> m_MPtLinks;
		public List<C2DSegment> m_Approx;
		/// <summary>
		/// Scratch list: GetSplitPoints fills it for one segment, and CustomApprox empties it while
		/// splitting.
		/// </summary>
		private List<CMatchPoint> m_SplitPts;

		public double m_dMaxDelta;

		public List<CSegSeq> m_SegSeqList;

		public CCustom2DContour()
		{
			m_Parent		= null;
			m_MatchPts		= new List<CMatchPoint>();
			m_Approx		= new List<C2DSegment>();
			m_SplitPts		= new List<CMatchPoint>();
			m_MPtLinks		= null;
			m_SegSeqList	= new List<CSegSeq>();
			m_dMaxDelta		= 0.1;
		}

		public override void Clear()
		{
			base.Clear();
			m_MatchPts.Clear();
			m_MPtLinks = null;
		}

		public void SetPrecision(double dMaxDelta)
		{
			m_dMaxDelta = dMaxDelta;
			CustomApprox();
		}

		public void Move(C2DPoint ptOffset)
		{
			base.Move(ptOffset);
			foreach (CMatchPoint Pt in m_MatchPts)
			{
				Pt.m_ptPos.Offset(ptOffset);
			}
		}

		public void Rotate(C2DPoint ptOrig, double dRotAngle)
		{
			base.Rotate(ptOrig, dRotAngle);
			foreach (CMatchPoint Pt in m_MatchPts)
			{
				Pt.m_ptPos.Rotate(ptOrig, dRotAngle);
			}
		}

		public EWRRResult LoadMatchingPoints(BinaryReader R)
		{
			// Appends to the existing points rather than replacing them. The count is read as
			// Int32 while SaveMatchingPoints writes UInt32; both take four bytes.
			int iCount = R.ReadInt32();
			int i;
			CMatchPoint Pt;

			for (i = 0; i < iCount; i++)
			{
				Pt = new CMatchPoint();
				Pt.Load(R);
				m_MatchPts.Add(Pt);
			}
			return EWRRResult.OK;
		}

		public EWRRResult SaveMatchingPoints(BinaryWriter W)
		{
			W.Write((UInt32)(m_MatchPts.Count));
			foreach (CMatchPoint Pt in m_MatchPts)
			{
				Pt.Save(W);
			}
			return EWRRResult.OK;
		}

		public bool IsLinked()
		{
			return ((m_MPtLinks != null) && (m_MPtLinks.Count > 0));
		}

		public int GetLinkContourID()
		{
			if (m_MPtLinks == null) return Int32.MinValue;
			if (m_MPtLinks.Count == 0) return Int32.MinValue;
			// Profile 0 returns the contour index from the BotPt side and any other profile the
			// TopPt side, so the result names the contour at the other end of the first link.
			if (m_Parent.m_iID == 0)
			{
				return m_MPtLinks[0].m_BotPt.m_iContourInd;
			}
			return m_MPtLinks[0].m_TopPt.m_iContourInd;
		}

		public CMatchPoint GetNearestMatchPt(C2DPoint Pt, out double dDist)
		{
			dDist = Double.MaxValue;
			double dCurrDist;
			CMatchPoint NearestMatchPt = null;

			// Hidden points are skipped; if none is visible the result is null and dDist stays
			// Double.MaxValue.
			for (int j = 0; j < m_MatchPts.Count; j++)
			{
				if (m_MatchPts[j].m_bVisible)
				{
					dCurrDist = m_MatchPts[j].m_ptPos.Distance(Pt);
					if (dCurrDist < dDist)
					{
						dDist = dCurrDist;
						NearestMatchPt = m_MatchPts[j];
					}
				}
			}

			return NearestMatchPt;
		}

		/// <summary>
		/// Replaces all points with one hidden system point at t = 0 of each segment, so point i
		/// starts segment i and the list is already sorted.
		/// </summary>
		public void GenSystemMatchPts()
		{
			m_MatchPts.Clear();
			CMatchPoint NewMPt;
			for (int i = 0; i < m_Segs.Count; i++)
			 {
				NewMPt = new CMatchPoint();
				NewMPt.m_iSegInd = i;
				NewMPt.m_iPtInd = i;
				NewMPt.m_bSystem = true;
				NewMPt.m_bVisible = false;
				NewMPt.m_dT = 0;
				NewMPt.m_ptPos = new C2DPoint(m_Segs[i].StartPt);
				m_MatchPts.Add(NewMPt);
			}
		}

		public int AddMatchPoint(CMatchPoint NewMatchPt, out CMatchPoint AddedMPt)
		{
			int i = m_MatchPts.Count;
			AddedMPt = null;

			for (int j = 0; j < m_MatchPts.Count; j++)
			{
				CMatchPoint MPt = m_MatchPts[j];
				// A point within ZeroEps of an existing one is never inserted: a hidden system
				// point at that spot is made visible and its index returned, and any other match
				// returns -1. This check runs against every point, even after an insert position
				// has been found.
				if (MPt.m_ptPos.Distance(NewMatchPt.m_ptPos) < Geometry.ZeroEps)
				{
					if (MPt.m_bSystem && !MPt.m_bVisible)
					{
						MPt.m_bVisible = true;
						AddedMPt = MPt;
						return j;
					}
					else
					{
						return -1;
					}
				}
				bool bBefore = false;
				if (MPt.m_iSegInd > NewMatchPt.m_iSegInd)
				{
					bBefore = true;
				}
				else
					if ((MPt.m_iSegInd == NewMatchPt.m_iSegInd) && (MPt.m_dT > NewMatchPt.m_dT))
					{
						bBefore = true;
					}

				// i becomes the first point lying later along the contour, or stays Count so the
				// new point is appended. Example: points on segments 0, 1 and 2 at t = 0 and a new
				// one on segment 1 at t = 0.5 give i = 2.
				if (bBefore && (i == m_MatchPts.Count))
				{
					i = j;
				}
			}
			AddedMPt = new CMatchPoint(NewMatchPt);
			m_MatchPts.Insert(i, AddedMPt);
			// Every point from i onward has shifted up by one, so its m_iPtInd is rewritten.
			for (int j = i; j < m_MatchPts.Count; j++)
			{
				m_MatchPts[j].m_iPtInd = j;
			}
			return i;
		}

		public bool DeleteMatchPoint(CMatchPoint DelMatchPt)
		{
			// Relies on DelMatchPt.m_iPtInd being current. System points are only hidden, so true
			// means a point was actually removed.
			if ((DelMatchPt.m_iPtInd >= 0) && (DelMatchPt.m_iPtInd < m_MatchPts.Count))
			{
				if (m_MatchPts[DelMatchPt.m_iPtInd].m_bSystem)
				{
					m_MatchPts[DelMatchPt.m_iPtInd].m_bVisible = false;
					return false;
				}
				else
				{
					m_MatchPts.RemoveAt(DelMatchPt.m_iPtInd);
					for (int i = DelMatchPt.m_iPtInd; i < m_MatchPts.Count; i++)
					{
						m_MatchPts[i].m_iPtInd = i;
					}
					return true;
				}
			}
			return false;
		}

		public bool GetTangents(CMatchPoint MPt, out C2DPoint ptLeftTan, out C2DPoint ptRightTan)
		{
			ptLeftTan = null;
			ptRightTan = null;

			if ((MPt.m_iSegInd < 0) || (MPt.m_iSegInd >= m_Segs.Count))
			{
				return false;
			}

			// At t ≈ 0 the point is a corner shared with the previous segment (segment 0 wraps to
			// the last), and at t ≈ 1 with the next (the last wraps to 0). The left tangent comes
			// from the segment before the point, the right one from the segment after.
			if (Geometry.IsZero(MPt.m_dT))
			{
				int iPrevSegInd = MPt.m_iSegInd - 1;
				if (iPrevSegInd < 0)
				{
					iPrevSegInd = m_Segs.Count - 1;
				}
				ptLeftTan = m_Segs[iPrevSegInd].TangentAt(1);
				ptRightTan = m_Segs[MPt.m_iSegInd].TangentAt(0);
			}
			else
				if (Geometry.IsZero(1 - MPt.m_dT))
				{
					ptLeftTan = m_Segs[MPt.m_iSegInd].TangentAt(1);
					int iNextSegInd = MPt.m_iSegInd + 1;
					if (iNextSegInd >= m_Segs.Count)
					{
						iNextSegInd = 0;
					}
					ptRightTan = m_Segs[iNextSegInd].TangentAt(0);
				}
				else
				{
					ptLeftTan = m_Segs[MPt.m_iSegInd].TangentAt(MPt.m_dT);
					ptRightTan = ptLeftTan.Duplicate();
				}
			return true;
		}

		public int GetApproxCurveOrientation()
		{
			C2DContour C = new C2DContour(m_Approx);
			return (int)(C.GetClosedCurveOrientation());
		}

		public void ClearBurnHintApproxFlags()
		{
			if (m_MPtLinks == null)
			{
				return;
			}
			foreach (CMPtLink L in m_MPtLinks)
			{
				if (L.m_BHFwd != null) L.m_BHFwd.Invalidate();
				if (L.m_BHBack != null) L.m_BHBack.Invalidate();
			}
		}

		/// <summary>
		/// Rebuilds m_Approx from scratch. iSplitPtInd is a cursor into the sorted match points
		/// that only moves forward, so one pass visits each point once; -1 means no points remain.
		/// </summary>
		public void CustomApprox()
		{
			m_Approx.Clear();
			int iSplitPtInd = m_MatchPts.Count > 0 ? 0 : -1;

			for (int i = 0; i < m_Segs.Count; i++)
			{
				C2DSegment CurrSeg = m_Segs[i];
				GetSplitPoints(i, ref iSplitPtInd);

				while (m_SplitPts.Count > 0)
				{
					C2DSegment SubSeg1;
					C2DSegment SubSeg2;

					// Each split cuts the remaining piece at the next point and approximates only
					// the first part. Example: user points at t = 0.25 and 0.75 on one segment
					// give three approximated pieces: [0, 0.25], [0.25, 0.75] and [0.75, 1].
					SplitSegment(CurrSeg, m_SplitPts[0].m_ptPos, out SubSeg1, out SubSeg2);
					ApproximateSegment(SubSeg1, m_dMaxDelta, m_Approx);
					CurrSeg = SubSeg2;
					m_SplitPts.RemoveAt(0);
				}

				ApproximateSegment(CurrSeg, m_dMaxDelta, m_Approx);
			}
		}

		/// <summary>
		/// Skips points on earlier segments, then collects the user points that lie strictly inside
		/// segment iSegInd; system points and points at t ≈ 0 or 1 never cause a split. The cursor
		/// is left at the first point of a later segment, or at -1 when the list ends.
		/// </summary>
		void GetSplitPoints(int iSegInd, ref int iMPtInd)
		{
			m_SplitPts.Clear();

			if (iMPtInd < 0)
			{
				return;
			}

			while (m_MatchPts[iMPtInd].m_iSegInd < iSegInd)
			{
				iMPtInd++;
				if (iMPtInd >= m_MatchPts.Count)
				{
					iMPtInd = -1;
					return;
				}
			}

			while (m_MatchPts[iMPtInd].m_iSegInd == iSegInd)
			{
				if (!m_MatchPts[iMPtInd].m_bSystem && !Geometry.IsZero(m_MatchPts[iMPtInd].m_dT) && !Geometry.IsZero(m_MatchPts[iMPtInd].m_dT - 1))
				{
					m_SplitPts.Add(m_MatchPts[iMPtInd]);
				}
				iMPtInd++;
				if (iMPtInd >= m_MatchPts.Count)
				{
					iMPtInd = -1;
					return;
				}
			}
		}


		/* CCW, CW or Unknown or Undefined */
		public ELoopOrientation GetSrcLinksOri(int iCheckInd)
		{
			// Walks m_MPtLinks as a cycle starting at iCheckInd. Two or fewer links cannot fix a
			// direction, so the result is Any.
			if (m_MPtLinks.Count <= 2)
			{
				return ELoopOrientation.Any;
			}

			int iBwd = iCheckInd - 1;
			if (iBwd < 0)
			{
				iBwd = m_MPtLinks.Count - 1;
			}

			int iStepCnt = 1;
			int iMid = -1;
			// iMid is the first link, from iCheckInd onward, whose top point differs from the top
			// point of iBwd, the link just before iCheckInd.
			while (iStepCnt < m_MPtLinks.Count)
			{
				if (m_MPtLinks[iBwd].m_TopPt.m_iPtInd != m_MPtLinks[iCheckInd].m_TopPt.m_iPtInd)
				{
					iMid = iCheckInd;
					break;
				}
				iCheckInd++;
				if (iCheckInd >= m_MPtLinks.Count)
				{
					iCheckInd = 0;
				}
				iStepCnt++;
			}

			if (iMid == -1)
			{
				return ELoopOrientation.Any;
			}

			// iFwd is the next link after iMid with a different top point. Both searches share one
			// budget of Count - 1 steps, and running out returns Any.
			int iFwd = -1;
			while (iStepCnt < m_MPtLinks.Count)
			{
				if (m_MPtLinks[iMid].m_TopPt.m_iPtInd != m_MPtLinks[iCheckInd].m_TopPt.m_iPtInd)
				{
					iFwd = iCheckInd;
					break;
				}
				iCheckInd++;
				if (iCheckInd >= m_MPtLinks.Count)
				{
					iCheckInd = 0;
				}
				iStepCnt++;
			}

			if (iFwd == -1)
			{
				return ELoopOrientation.Any;
			}

			// Each cyclic difference adds one if positive and subtracts one otherwise, so three
			// distinct indices sum to +1 when they rise around the cycle and to -1 when they fall.
			// Example: 2, 5, 7 gives +1 +1 -1 = +1; 7, 5, 2 gives -1 -1 +1 = -1.
			int iDirInd = 0;

			if (m_MPtLinks[iMid].m_TopPt.m_iPtInd - m_MPtLinks[iBwd].m_TopPt.m_iPtInd > 0)
			{
				iDirInd++;
			}
			else
			{
				iDirInd--;
			}

			if (m_MPtLinks[iFwd].m_TopPt.m_iPtInd - m_MPtLinks[iMid].m_TopPt.m_iPtInd > 0)
			{
				iDirInd++;
			}
			else
			{
				iDirInd--;
			}

			if (m_MPtLinks[iBwd].m_TopPt.m_iPtInd - m_MPtLinks[iFwd].m_TopPt.m_iPtInd > 0)
			{
				iDirInd++;
			}
			else
			{
				iDirInd--;
			}

			// A positive sum keeps the contour's own orientation and anything else gives the
			// opposite; Error or any other orientation gives Error.
			switch (this.GetClosedCurveOrientation())
			{
				case ELoopOrientation.CCWise:
					if (iDirInd > 0)
					{
						return ELoopOrientation.CCWise;
					}
					return ELoopOrientation.CWise;

				case ELoopOrientation.CWise:
					if (iDirInd > 0)
					{
						return ELoopOrientation.CWise;
					}
					return ELoopOrientation.CCWise;

				case ELoopOrientation.Error:
				default:
					return ELoopOrientation.Error;
			}
		}

		/* CCW, CW or Unknown or Undefined */
		public ELoopOrientation GetDstLinksOri(int iCheckInd, CCustom2DContour DstC)
		{
			// Same walk and sign sum as GetSrcLinksOri, but over BotPt indices and measured
			// against DstC's orientation.
			if (m_MPtLinks.Count <= 2)
			{
				return ELoopOrientation.Any;
			}

			int iBwd = iCheckInd - 1;
			if (iBwd < 0)
			{
				iBwd = m_MPtLinks.Count - 1;
			}

			int iStepCnt = 1;
			int iMid = -1;
			while (iStepCnt < m_MPtLinks.Count)
			{
				if (m_MPtLinks[iBwd].m_BotPt.m_iPtInd != m_MPtLinks[iCheckInd].m_BotPt.m_iPtInd)
				{
					iMid = iCheckInd;
					break;
				}
				iCheckInd++;
				if (iCheckInd >= m_MPtLinks.Count)
				{
					iCheckInd = 0;
				}
				iStepCnt++;
			}

			if (iMid == -1)
			{
				return ELoopOrientation.Any;
			}

			int iFwd = -1;
			while (iStepCnt < m_MPtLinks.Count)
			{
				if (m_MPtLinks[iMid].m_BotPt.m_iPtInd != m_MPtLinks[iCheckInd].m_BotPt.m_iPtInd)
				{
					iFwd = iCheckInd;
					break;
				}
				iCheckInd++;
				if (iCheckInd >= m_MPtLinks.Count)
				{
					iCheckInd = 0;
				}
				iStepCnt++;
			}

			if (iFwd == -1)
			{
				return ELoopOrientation.Any;
			}

			int iDirInd = 0;

			if (m_MPtLinks[iMid].m_BotPt.m_iPtInd - m_MPtLinks[iBwd].m_BotPt.m_iPtInd > 0)
			{
				iDirInd++;
			}
			else
			{
				iDirInd--;
			}

			if (m_MPtLinks[iFwd].m_BotPt.m_iPtInd - m_MPtLinks[iMid].m_BotPt.m_iPtInd > 0)
			{
				iDirInd++;
			}
			else
			{
				iDirInd--;
			}

			if (m_MPtLinks[iBwd].m_BotPt.m_iPtInd - m_MPtLinks[iFwd].m_BotPt.m_iPtInd > 0)
			{
				iDirInd++;
			}
			else
			{
				iDirInd--;
			}

			switch (DstC.GetClosedCurveOrientation())
			{
				case ELoopOrientation.CCWise:
					if (iDirInd > 0)
					{
						return ELoopOrientation.CCWise;
					}
					return ELoopOrientation.CWise;

				case ELoopOrientation.CWise:
					if (iDirInd > 0)
					{
						return ELoopOrientation.CWise;
					}
					return ELoopOrientation.CCWise;

				case ELoopOrientation.Error:
				default:
					return ELoopOrientation.Error;
			}
		}


		public bool IsMatchPointLinked(int iPtID)
		{
			CMatchPoint MPt;

			// m_Parent is read before the null check, so it must be set even when there are no
			// links.
			int iProfileID = m_Parent.m_iID;
			if (m_MPtLinks == null)
			{
				return false;
			}

			for (int i = 0; i < m_MPtLinks.Count; i++)
			{
				MPt = GetLinkMPt(i, iProfileID);
				if (MPt.m_iPtInd == iPtID)
				{
					return true;
				}
			}

			return false;
		}


		public bool LinkExist(int iTopPtInd, int iBotPtInd)
		{
			// Matches a link by both its top and bottom point indices. FindLink does the same and
			// returns the first matching position, or -1.
			foreach (CMPtLink Link in m_MPtLinks)
			{
				if ((Link.m_TopPt.m_iPtInd == iTopPtInd) && (Link.m_BotPt.m_iPtInd == iBotPtInd))
				{
					return true;
				}
			}
			return false;
		}

		public int FindLink(int iSrcPtInd, int iDstPtInd)
		{
			for (int i = 0; i < m_MPtLinks.Count; i++)
			{
				CMPtLink L = m_MPtLinks[i];
				if ((L.m_TopPt.m_iPtInd == iSrcPtInd) && (L.m_BotPt.m_iPtInd == iDstPtInd))
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// True when the bottom indices, read cyclically from the last link round to the first,
		/// drop at most once. Example: 3, 5, 0, 1 drops only at 5 → 0, so it is true; 3, 0, 5, 1
		/// drops twice, so it is false.
		/// </summary>
		public bool IsLinksDstSequenceIncreasing()
		{
			int iDecreaseCnt = 0;
			int iPrevDstInd = m_MPtLinks.Count - 1;

			if (m_MPtLinks.Count <= 2)
			{
				return true;
			}

			for (int j = 0; j < m_MPtLinks.Count; j++)
			{
				if (m_MPtLinks[iPrevDstInd].m_BotPt.m_iPtInd > m_MPtLinks[j].m_BotPt.m_iPtInd)
				{
					if (++iDecreaseCnt > 1)
					{
						return false;
					}
				}
				iPrevDstInd = j;
			}

			return true;
		}

		public void ListLinksFrom(int iStartID, CSelector Sel)
		{
			// Adds each link that starts at top point iStartID to Sel with orientation Unused;
			// ListLinksTo does the same for bottom point iEndID.
			for (int j = 0; j < this.m_MPtLinks.Count; j++)
			{
				if (m_MPtLinks[j].m_TopPt.m_iPtInd == iStartID)
				{
					CSelectRec SelRec = new CSelectRec(m_MPtLinks[j], ESectionOri.Unused);
					Sel.AddSelRec(SelRec);
				}
			}
		}

		public void ListLinksTo(int iEndID, CSelector Sel)
		{
			for (int j = 0; j < this.m_MPtLinks.Count; j++)
			{
				if (m_MPtLinks[j].m_BotPt.m_iPtInd == iEndID)
				{
					CSelectRec SelRec = new CSelectRec(m_MPtLinks[j], ESectionOri.Unused);
					Sel.AddSelRec(SelRec);
				}
			}
		}

		/// <summary>
		/// Returns the first link whose top index is lower than that of its predecessor (the
		/// predecessor of link 0 is the last link), or 0 if there is no such drop. Example: tops 4,
		/// 6, 1, 2 give 2.
		/// </summary>
		private int GetLinkCycleStart()
		{
			if (m_MPtLinks == null)
			{
				return 0;
			}
			if (m_MPtLinks.Count <= 1)
			{
				return 0;
			}

			int j = m_MPtLinks.Count - 1;

			for (int i = 0; i < m_MPtLinks.Count; i++)
			{
				if (m_MPtLinks[j].m_TopPt.m_iPtInd > m_MPtLinks[i].m_TopPt.m_iPtInd)
				{
					return i;
				}
				j = i;
			}
			return 0;
		}


		public int GetInsertPosition(CMPtLink NewLink)
		{
			int iStartPos = this.GetLinkCycleStart();
			
			int iBeforeEqual, iAfterGreater, m;
			bool bBeforeFound = false;

			if (m_MPtLinks == null)
			{
				return 0;
			}
			if (m_MPtLinks.Count == 0)
			{
				return 0;
			}

			iBeforeEqual = iStartPos;
			iAfterGreater = iStartPos;
			m = iStartPos;

			// One lap from iStartPos: iBeforeEqual is the first link whose top index is at least
			// the new one, and iAfterGreater is the first with a greater one, or the cycle's end
			// when only equal ones follow. Example: tops 4, 6, 1, 2 (start 2) with new top 6 give
			// 1 and 2; with new top 5 both are 1.
			for (int i = 0; i < m_MPtLinks.Count; i++)
			{
				if ((m_MPtLinks[m].m_TopPt.m_iPtInd >= NewLink.m_TopPt.m_iPtInd) && !bBeforeFound)
				{
					iBeforeEqual = m;
					bBeforeFound = true;
					if (m_MPtLinks[m].m_TopPt.m_iPtInd > NewLink.m_TopPt.m_iPtInd)
					{
						iAfterGreater = m;
						break;
					}
					else
					{
						iAfterGreater = iStartPos > 0 ? iStartPos : m_MPtLinks.Count;	// the end of the cycle
					}
				}

				if (m_MPtLinks[m].m_TopPt.m_iPtInd > NewLink.m_TopPt.m_iPtInd)
				{
					if (bBeforeFound)
					{
						iAfterGreater = m;
						break;
					}
				}
				m = (m + 1) % m_MPtLinks.Count;
			}

			/* Now check if in the sequence of TopPt indices the BotPt indices increase */
			m = iBeforeEqual;
			// Tries each position from iBeforeEqual to iAfterGreater, inserting NewLink only long
			// enough to test IsLinksDstSequenceIncreasing. Returns the first position that keeps
			// the bottom indices in cyclic order, leaving the list as it was.
			while (true)
			{
				m_MPtLinks.Insert(m, NewLink);
				bool bIsIncreasing = IsLinksDstSequenceIncreasing();
				m_MPtLinks.RemoveAt(m);

				if (bIsIncreasing) return m;
				if (m == iAfterGreater) break;

				m = (m + 1) % (m_MPtLinks.Count + 1);	// inserting at Count appends
			}

			return -1;
		}


		CMatchPoint GetLinkMPt(int iLinkInd, int iProfID)
		{
			if (iProfID == 0)
			{
				return m_MPtLinks[iLinkInd].m_TopPt;
			}
			return m_MPtLinks[iLinkInd].m_BotPt;
		}

		/* If we want to paint only subsequent segments of comtour */
		public bool OnlyLinksFromSinglePt(int iProfID)
		{
			// Needs at least one link; true when every link uses the same point on the chosen
			// side.
			bool bResult = true;
			int iPtInd = GetLinkMPt(0, iProfID).m_iPtInd;
			for (int i = 1; i < m_MPtLinks.Count; i++)
			{
				if (GetLinkMPt(i, iProfID).m_iPtInd != iPtInd)
				{
					bResult = false;
					break;
				}
			}
			return bResult;
		}


		/// <summary>
		/// Builds the stretch of contour from link iSeqInd's point forward to the next link's
		/// point, wrapping at the end of both the link list and the segment list. Each piece
		/// carries its segment index and t range, and each link point's m_iPtInd serves as its
		/// index into m_MatchPts.
		/// </summary>
		CSegSeq GetSequence(int iSeqInd)
		{
			CSegSeq Seq = new CSegSeq();
			bool bSpecCase = false;

			int iProfID = m_Parent.m_iID;
			int iCurrLinkInd = iSeqInd + 1;
			if (iCurrLinkInd >= m_MPtLinks.Count)
			{
				iCurrLinkInd = 0;
			}

			/* Check special case for one link cycle */
			int iStartPtInd = GetLinkMPt(iSeqInd, iProfID).m_iPtInd;
			int iEndPtInd = GetLinkMPt(iCurrLinkInd, iProfID).m_iPtInd;
			// Two consecutive links from one point make a fat point, which is returned as a single
			// MoveTo. When every link shares one point, the last link, or a single link, instead
			// goes on to the general case, which then runs all the way round the contour.
			if ((iStartPtInd == iEndPtInd) && (m_MPtLinks.Count > 1))
			{
				bSpecCase = true;
				if (OnlyLinksFromSinglePt(iProfID) && (iCurrLinkInd == 0))
				{
					bSpecCase = false;
				}
			}

			/* Special case - we need add MoveTo segment only for 'fat' points */
			if (bSpecCase)
			{
				C2DMoveToSegment MoveToSeg = new C2DMoveToSegment(m_MatchPts[iStartPtInd].m_ptPos.dX, m_MatchPts[iStartPtInd].m_ptPos.dY);
				CParSegInfo Param = new CParSegInfo(m_MatchPts[iStartPtInd].m_iSegInd, m_MatchPts[iStartPtInd].m_dT, m_MatchPts[iStartPtInd].m_dT);
				Seq.Add(MoveToSeg, Param);
				return Seq;
			}

			int iSegStartInd = m_MatchPts[iStartPtInd].m_iSegInd;
			int iSegEndInd = m_MatchPts[iEndPtInd].m_iSegInd;

			/* Special case - if points are set in the SAME segment, but not strictly */
			C2DSegment SubSeg1, SubSeg2;
			C2DSegment SubSeg3, SubSeg4;
			// When both points lie on one segment with the start first, the middle piece of the
			// two splits is the only piece.
			if ((iSegStartInd == iSegEndInd) && (m_MatchPts[iStartPtInd].m_dT < m_MatchPts[iEndPtInd].m_dT))
			{
				SplitSegment(m_Segs[iSegStartInd], m_MatchPts[iStartPtInd].m_ptPos, out SubSeg1, out SubSeg2);
				SplitSegment(SubSeg2, m_MatchPts[iEndPtInd].m_ptPos, out SubSeg3, out SubSeg4);
				CParSegInfo Param = new CParSegInfo(m_MatchPts[iStartPtInd].m_iSegInd, m_MatchPts[iStartPtInd].m_dT, m_MatchPts[iEndPtInd].m_dT);
				Seq.Add(SubSeg3, Param);
				return Seq;
			}


			int iSeqSegInd;
			CParSegInfo ParSegInfo;

			// Example: a start on segment 1 at t = 0.4 and an end on segment 3 at t = 0.2 give [1:
			// 0.4–1], [2: 0–1], [3: 0–0.2]. An end on segment 1 at t = 0.2 instead wraps through
			// every other segment. A tail at t ≈ 1 or a head at t ≈ 0 is left out.
			if (!Geometry.IsZero(m_MatchPts[iStartPtInd].m_dT - 1.0))
			{
				SplitSegment(m_Segs[iSegStartInd], m_MatchPts[iStartPtInd].m_ptPos, out SubSeg1, out SubSeg2);
				ParSegInfo = new CParSegInfo(iSegStartInd, m_MatchPts[iStartPtInd].m_dT, 1.0);
				Seq.Add(SubSeg2, ParSegInfo);
			}

			iSeqSegInd = (iSegStartInd + 1) % m_Segs.Count;
			while (iSeqSegInd != iSegEndInd)
			{
				ParSegInfo = new CParSegInfo(iSeqSegInd, 0.0, 1.0);
				Seq.Add(m_Segs[iSeqSegInd], ParSegInfo);

				iSeqSegInd++;
				if (iSeqSegInd >= m_Segs.Count)
				{
					iSeqSegInd = 0;
				}
			}

			if (!Geometry.IsZero(m_MatchPts[iEndPtInd].m_dT))
			{
				SplitSegment(m_Segs[iSegEndInd], m_MatchPts[iEndPtInd].m_ptPos, out SubSeg1, out SubSeg2);
				ParSegInfo = new CParSegInfo(iSegEndInd, 0.0, m_MatchPts[iEndPtInd].m_dT);
				Seq.Add(SubSeg1, ParSegInfo);
			}

			return Seq;
		}


		public void GetSequences(List<CSegSeq> SSList, int iStartLinkInd)
		{
			CSegSeq Seq;
			bool bHasMatchPoints = false;
			SSList.Clear();

			if ((m_MPtLinks != null) && (m_MPtLinks.Count > 0)) bHasMatchPoints = true;

			if (!bHasMatchPoints)
			{
				Seq = new CSegSeq();
				for (int j = 0; j < this.m_Segs.Count; j++)
				{
					CParSegInfo P = new CParSegInfo(j, 0.0, 1.0);
					Seq.Add(m_Segs[j], P);
				}
				SSList.Add(Seq);
				return;
			}

			// Builds one sequence per link, starting at iStartLinkInd and wrapping, so SSList ends
			// with m_MPtLinks.Count entries.
			int iLinkInd = iStartLinkInd;
			do
			{
				Seq = GetSequence(iLinkInd);
				SSList.Add(Seq);
				iLinkInd++;
				if (iLinkInd >= m_MPtLinks.Count)
				{
					iLinkInd = 0;
				}
			}
			while (iLinkInd != iStartLinkInd);
		}

		public void DrawOrthoModel()
		{
			OGL.glBegin(OGL.GL_LINE_STRIP);

			bool bFirstSeg = true;
			foreach(C2DSegment Seg in m_Approx)
			{
				// Each segment's return value becomes the first-point flag for the next segment.
				bFirstSeg = Seg.DrawWireModel(bFirstSeg, true);
			}

			OGL.glEnd();
		}

		public void DrawMatchPoints(CEditContext EC, uint iOGLListID, double dScale)
		{
			foreach (CMatchPoint MPt in m_MatchPts)
			{
				if (MPt.m_bVisible)
				{
					OGL.glPushMatrix();
					OGL.glTranslatef(MPt.m_ptPos.fX, MPt.m_ptPos.fY, 0);
					OGL.glScaled(dScale, dScale, dScale);
					// Flags are matched as exact combinations, and any other combination takes the
					// default colour. In Rotate mode, hovered points are drawn like selectable
					// hovered ones.
					switch (MPt.m_eFlags)
					{
						case EEditFlags.Hovered:
							if (EC.eMode == EWorkMode.Rotate)
							{
								OGL.glColor3f(0.2f, 0.9f, 0.3f);
								OGL.glScaled(1.75, 1.75, 1.75);
							}
							else
							{
								OGL.glColor3f(0.1f, 0.5f, 0.2f);
							}
							break;

						case EEditFlags.Selectable | EEditFlags.Hovered:
							OGL.glColor3f(0.2f, 0.9f, 0.3f);
							OGL.glScaled(1.75, 1.75, 1.75);
							break;

						case EEditFlags.Selectable:
							OGL.glColor3f(0.2f, 0.9f, 0.3f);
							break;

						case EEditFlags.Selected:
						case EEditFlags.Selected | EEditFlags.Hovered:
							OGL.glColor4f(0.9f, 0.25f, 0.1f, 1.0f);
							OGL.glScaled(1.5, 1.5, 1.5);
							break;

						case EEditFlags.None:
						default:
							OGL.glColor3f(0.1f, 0.5f, 0.2f);
							break;
					}

					OGL.glCallList(iOGLListID);
					OGL.glPopMatrix();
				}
			}
		}


		public void DrawWireWrap(double dSrcZ, CCustom2DContour DstC, double dDstZ)
		{
			// Segments are paired by index, so lists of unequal length draw nothing. Only vertices
			// are emitted, two per pair at the two heights; the caller opens and closes the
			// primitive.
			if (m_Approx.Count != DstC.m_Approx.Count)
			{
				return;
			}

			C2DSegment SrcSeg, DstSeg;

			for (int j = 0; j < m_Approx.Count; j++)
			{
				SrcSeg = m_Approx[j];
				DstSeg = DstC.m_Approx[j];
				OGL.glVertex3f(SrcSeg.StartPt.fX, SrcSeg.StartPt.fY, (float)(dSrcZ));
				OGL.glVertex3f(DstSeg.StartPt.fX, DstSeg.StartPt.fY, (float)(dDstZ));
			}
		}

		/// <summary>
		/// Emits the wall between this contour at height dSrcZ and DstC at dDstZ, pairing
		/// approximation segments by index. The caller must have begun uOGLMode and must end the
		/// mode this returns, because the primitive is closed and reopened only when a pair needs a
		/// different one.
		/// </summary>
		public uint DrawWrap(double dSrcZ, CCustom2DContour DstC, double dDstZ, uint uOGLMode)
		{
			if (m_Approx.Count != DstC.m_Approx.Count)
			{
				return uOGLMode;
			}

			C2DSegment SrcSeg, DstSeg;
			C3DPoint StartOfs, EndOfs, Normal;
			C2DPoint NextEnd, PrevEnd;
			// StartOfs rises from the source start to the destination start, and EndOfs falls from
			// the destination end back to the source end, so the two rungs of a face run opposite
			// ways around it.
			double dZOfs = dDstZ - dSrcZ;
			double dZOfsRev = dSrcZ - dDstZ;

			for (int j = 0; j < m_Approx.Count; j++)
			{
				SrcSeg = m_Approx[j];
				DstSeg = DstC.m_Approx[j];

				// offsets from src pos to the dst pos / from the dst pos to the src pos
				StartOfs = new C3DPoint(DstSeg.StartPt.dX - SrcSeg.StartPt.dX, DstSeg.StartPt.dY - SrcSeg.StartPt.dY, dZOfs);
				EndOfs = new C3DPoint(SrcSeg.EndPt.dX - DstSeg.EndPt.dX, SrcSeg.EndPt.dY - DstSeg.EndPt.dY, dZOfsRev);

				/* MoveTo - Line - one triangle */
				if ((SrcSeg.m_eSegType == C2DSegment.SegmentType.MoveTo) && (DstSeg.m_eSegType == C2DSegment.SegmentType.Line))
				{
					// MoveTo against a line gives a triangle from the source point to both ends of
					// the destination line; a line against a MoveTo gives one from both source
					// ends to the destination point.
					if (uOGLMode != OGL.GL_TRIANGLES)
					{
						OGL.glEnd();
						uOGLMode = OGL.GL_TRIANGLES;
						OGL.glBegin(uOGLMode);
					}

					// Each vertex's normal is the cross product of the two face edges meeting
					// there, taken in face order; 2D edge vectors passed to C3DPoint.VectorProduct
					// count as lying at z = 0.
					Normal = EndOfs.VectorProduct(StartOfs);
					OGL.glNormal3f(Normal.fX, Normal.fY, Normal.fZ);
					OGL.glVertex3f(SrcSeg.StartPt.fX, SrcSeg.StartPt.fY, (float)(dSrcZ));

					Normal = StartOfs.VectorProduct((DstSeg as C2DLineSegment).m_EndOfs);
					OGL.glNormal3f(Normal.fX, Normal.fY, Normal.fZ);
					OGL.glVertex3f(DstSeg.StartPt.fX, DstSeg.StartPt.fY, (float)(dDstZ));

					Normal = (DstSeg as C2DLineSegment).m_EndOfs.VectorProduct(EndOfs);
					OGL.glNormal3f(Normal.fX, Normal.fY, Normal.fZ);
					OGL.glVertex3f(DstSeg.EndPt.fX, DstSeg.EndPt.fY, (float)(dDstZ));
				}

				if (SrcSeg.m_eSegType == C2DSegment.SegmentType.Line)
				{
					if (DstSeg.m_eSegType == C2DSegment.SegmentType.MoveTo)
					{
						if (uOGLMode != OGL.GL_TRIANGLES)
						{
							OGL.glEnd();
							uOGLMode = OGL.GL_TRIANGLES;
							OGL.glBegin(uOGLMode);
						}

						NextEnd = -(SrcSeg as C2DLineSegment).m_EndOfs;
						Normal = EndOfs.VectorProduct(NextEnd);
						OGL.glNormal3f(Normal.fX, Normal.fY, Normal.fZ);
						OGL.glVertex3f(SrcSeg.EndPt.fX, SrcSeg.EndPt.fY, (float)(dSrcZ));

						Normal = NextEnd.VectorProduct(StartOfs);
						OGL.glNormal3f(Normal.fX, Normal.fY, Normal.fZ);
						OGL.glVertex3f(SrcSeg.StartPt.fX, SrcSeg.StartPt.fY, (float)(dSrcZ));

						Normal = StartOfs.VectorProduct(EndOfs);
						OGL.glNormal3f(Normal.fX, Normal.fY, Normal.fZ);
						OGL.glVertex3f(DstSeg.StartPt.fX, DstSeg.StartPt.fY, (float)(dDstZ));
					}

					if (DstSeg.m_eSegType == C2DSegment.SegmentType.Line)
					{
						// Two lines give a quad ordered source end, source start, destination
						// start, destination end; any other pairing of segment types emits
						// nothing.
						if (uOGLMode != OGL.GL_QUADS)
						{
							OGL.glEnd();
							uOGLMode = OGL.GL_QUADS;
							OGL.glBegin(uOGLMode);
						}

						NextEnd = -(SrcSeg as C2DLineSegment).m_EndOfs;
						PrevEnd = (DstSeg as C2DLineSegment).m_EndOfs;

						Normal = EndOfs.VectorProduct(NextEnd);
						OGL.glNormal3f(Normal.fX, Normal.fY, Normal.fZ);
						OGL.glVertex3f(SrcSeg.EndPt.fX, SrcSeg.EndPt.fY, (float)(dSrcZ));

						Normal = NextEnd.VectorProduct(StartOfs);
						OGL.glNormal3f(Normal.fX, Normal.fY, Normal.fZ);
						OGL.glVertex3f(SrcSeg.StartPt.fX, SrcSeg.StartPt.fY, (float)(dSrcZ));


						Normal = StartOfs.VectorProduct(PrevEnd);
						OGL.glNormal3f(Normal.fX, Normal.fY, Normal.fZ);
						OGL.glVertex3f(DstSeg.StartPt.fX, DstSeg.StartPt.fY, (float)(dDstZ));

						Normal = PrevEnd.VectorProduct(EndOfs);
						OGL.glNormal3f(Normal.fX, Normal.fY, Normal.fZ);
						OGL.glVertex3f(DstSeg.EndPt.fX, DstSeg.EndPt.fY, (float)(dDstZ));
					}
				}
			}

			return uOGLMode;
		}

	} /* CCustom2DContour */
} /* Geometry */
