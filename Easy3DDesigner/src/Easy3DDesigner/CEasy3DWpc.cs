using System;
using System.Collections.Generic;
using System.Windows;
using System.Text;
using System.IO;
using Geometry;
using OpenGL;
using GalnoNix;

namespace Easy3DDesigner
{
    /// <summary>
    /// Owns both profiles and the view and G-code handlers, and passes itself to them as their
    /// workpiece. Contour IDs used throughout are -1 for the outline and 0..Holes.Count-1 for
    /// holes, so loops run from -1 to cover every contour. Match points carry m_iProfID 0 for top
    /// and 1 for bottom, matching the IDs given to the profiles in the constructor.
    /// </summary>
    public class CEasy3DWpc
    {
        /// <summary>
        /// Defaults to 25.0; GenUnwrap and the Draw methods place the bottom plane at -m_dThick,
        /// and SaveRays passes it to each section.
        /// </summary>
        public double       m_dThick;       // workpiece thickness
        /// <summary>
        /// Defaults to 0.1; SetPrecision and LoadWorkpieceInfo push it to both vector profiles, and
        /// SyncApprox passes it as the step limit for paired approximation.
        /// </summary>
        public double       m_dMaxDelta;    // mintavetelezeshez hasznalatos felbontas

        public CCustom2DProfile	m_TopProfile;   // Felsÿ sÎk vektoros szerkezete
        public CCustom2DProfile	m_BotProfile;   // Alsÿ sÎk vektoros szerkezete

        // 2 dimenziios felbontott profilok
        public CCustom2DProfile	m_TopTessProf;  // Felsÿ sÎk mintavetelezett szerkezete
        public CCustom2DProfile	m_BotTessProf;  // Alsÿ sÎk mintavetelezett szerkezete

        // OpenGL smooth polygon-ok
        public OpenGLSurfaces   m_TopSurface;   // Felsÿ csÈszda kiteritett modellje
        public OpenGLSurfaces   m_BotSurface;   // Alsÿ csÈszda kiteritett modellje
        public CUnwrapShell     m_Shell;        // Felsÿ es also sikok koze irectoratott "fal"

        /// <summary>
        /// Sections are kept in cutting order; their start and end links point into the top
        /// contours' m_MPtLinks lists, so removing a link must also fix any section that uses it.
        /// </summary>
        public CSectionList     m_BurnOrder;    // burn sorrend definiálás, és start/stop pont megadáa

        /// <summary>
        /// Set only after a Load or Save that returns OK, and emptied by Clear.
        /// </summary>
        public String           m_sSourceFile;

        /// <summary>
        /// Each handler gets its profile or the whole workpiece right after it is built, because
        /// the handlers read back through those references.
        /// </summary>
        public COrthoProfileHandler m_TopHnd;
        public COrthoProfileHandler m_BotHnd;
        public CPerspViewHandler    m_PerspHnd;
        public CUnwrapViewHandler   m_UnwrapHnd;
        public CGCodeHandler        m_GCodeHnd;

        /// <summary>
        /// Builds an empty workpiece with thickness 25 and resolution 0.1. Only the two vector
        /// profiles get m_Parent set; the tessellated copies are plain holders that Tesselate
        /// rewrites.
        /// </summary>
        public CEasy3DWpc()
        {
            m_dThick    = 25.0;
            m_dMaxDelta = 0.1;
            // ID 0 marks the top plane and ID 1 the bottom; CanLink(CMatchPoint) tests
            // TopPro.m_iID == 0 to tell which side a point came from.
            m_TopProfile= new CCustom2DProfile(0);	// top profile iID = 0
            m_TopProfile.m_Parent = this;
            m_BotProfile= new CCustom2DProfile(1);	// bot profile iID = 1
            m_BotProfile.m_Parent = this;
            m_TopTessProf = new CCustom2DProfile(0);
            m_BotTessProf = new CCustom2DProfile(1);
            m_TopSurface = new OpenGLSurfaces();
            m_BotSurface = new OpenGLSurfaces();
            m_Shell      = new CUnwrapShell();
            // The section list keeps a reference to this workpiece, so it must be created after
            // the profiles it will look up.
            m_BurnOrder  = new CSectionList(this);
            m_TopHnd     = new COrthoProfileHandler();
            m_BotHnd     = new COrthoProfileHandler();
            m_TopHnd.SetProfile(m_TopProfile);
            m_BotHnd.SetProfile(m_BotProfile);
            m_PerspHnd   = new CPerspViewHandler();
            m_PerspHnd.SetWorkpiece(this);
            m_GCodeHnd   = new CGCodeHandler();
            m_GCodeHnd.SetWorkpiece(this);
            m_UnwrapHnd  = new CUnwrapViewHandler();
            m_UnwrapHnd.SetWorkpiece(this);
        }

        /// <summary>
        /// Only the vector profiles get the new value; the tessellated profiles are rebuilt from
        /// approximation lists and need no precision of their own.
        /// </summary>
        public void SetPrecision(double dMaxDelta)
        {
            m_dMaxDelta = dMaxDelta;
            m_TopProfile.SetPrecision(dMaxDelta);
            m_BotProfile.SetPrecision(dMaxDelta);
        }

        /// <summary>
        /// Links live inside the contours and hints inside the links, so clearing the profiles and
        /// the burn order leaves no stale references. Load calls this first.
        /// </summary>
        public void Clear()
        {
            m_sSourceFile = "";
            m_TopProfile.Clear();
            m_BotProfile.Clear();
            m_BurnOrder.Clear();
        }

	    /// <summary>
	    /// Returns the union of the top and bottom bounds, so a view fitted to it shows both planes
	    /// at once.
	    /// </summary>
	    public Rect GetBoundRect()
        {
            Rect r = m_TopProfile.GetBoundRect();
		    r.Union(m_BotProfile.GetBoundRect());
            return r;
        }

        /// <summary>
        /// Returns OK only when the header, the version dispatch and the whole body read without
        /// error. An open failure gives FileOpenFailed, any exception while reading gives
        /// FileReadError, and a bad signature or an unknown version gives InvalidFileFormat. The
        /// workpiece is cleared before anything is read, so a failed load leaves it partly filled
        /// rather than unchanged.
        /// </summary>
        public EWRRResult Load(String sFName)
        {
            EWRRResult  result = EWRRResult.GenericError;
            Clear();
            try
            {
                using (FileStream F = File.Open(sFName, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
			        try
			        {
				        // ASCII is the text encoding given to the reader; the fields read here are
				        // numbers, so only string reads in the profile loaders would depend on it.
				        BinaryReader R = new BinaryReader(F, Encoding.ASCII);
				        // file fejléce
				        UInt16 wSignature = R.ReadUInt16(); // ='W3'
				        byte vMajor = R.ReadByte();   // 2
				        byte vMinor = R.ReadByte();   // 2
				        // Four reserved bytes follow the version; Save writes them as zeros and
				        // they are skipped here.
				        for (int i=0; i<4; i++)
					        R.ReadByte();              // foglalt mezk
				        // 'W' sits in the low byte and '3' in the high byte, so with the
				        // little-endian UInt16 of BinaryReader the file starts with the bytes 'W'
				        // then '3'.
				        if ( wSignature != 'W' + ('3' << 8) )
					        return EWRRResult.InvalidFileFormat;
						// These two blocks come before the version switch, so every handled
						// version carries thickness, precision and the three view settings right
						// after the header.
						LoadWorkpieceInfo(R);
						LoadViewSettings(R);
				        // Major goes in the high byte: version 2.0, as Save writes it, gives
				        // 0x0200 and is read by LoadV2_00.
				        Int16 fileversion = (Int16)((vMajor << 8) + vMinor);
				        switch (fileversion)
				        {
                            // Version 1.0 files hold no burn hints or sections, so a default burn
                            // order is generated from the loaded links.
                            case 0x0100: result = LoadV1_00(R); GenBurnOrder(); break;
					        case 0x0200: result = LoadV2_00(R); break;
					        default: // nem kezelt file version
						        return EWRRResult.InvalidFileFormat;
				        }
			        }
			        catch (Exception)
			        {
				        // Covers any exception from BinaryReader, including a truncated stream
				        // that ends before the terminator records.
				        return EWRRResult.FileReadError; // fileolvasasi hiba: IO exceptions est
			        }
                }
            }
			catch (Exception)
			{
				// Reached when File.Open throws, for example on a missing file or a locked file.
				return EWRRResult.FileOpenFailed; // fileolvasasi hiba: IO exceptions est
			}
            // The file name is kept only when the whole read returned OK.
            if (result == EWRRResult.OK)
                m_sSourceFile = sFName;
            return result;   // etoltes OK
        }

        /// <summary>
        /// Writes version 2.0 in the same order Load and LoadV2_00 read: header, workpiece values,
        /// view settings, top profile, bottom profile, links, hints and sections. Each later block
        /// is written only while the result so far is OK. FileMode.Create truncates an existing
        /// file, so a write that fails partway leaves a shortened file.
        /// </summary>
        public EWRRResult Save(String sFName)
        {
            EWRRResult  result = EWRRResult.OK;
            try
            {
                using (FileStream F = File.Open(sFName, FileMode.Create, FileAccess.Write, FileShare.Read))
                {
			        try
			        {
				        // The writer is not disposed on its own; the using block on the FileStream
				        // closes the stream.
				        BinaryWriter W = new BinaryWriter(F, Encoding.ASCII);
				        // file fejléce
				        W.Write((UInt16)('W' + (((UInt16)'3') << 8)));	// ='W3'
				        W.Write((byte)2);   // 2
				        W.Write((byte)0);   // 0
				        for (int i=0; i<4; i++)
					        W.Write((byte)0);         // foglalt mezk
						// No result check follows these two calls; the first check is on the
						// still-OK initial result.
						SaveWorkpieceInfo(W);
						SaveViewSettings(W);
				        if (result == EWRRResult.OK)
					        result = m_TopProfile.Save(W);
				        if (result == EWRRResult.OK)
					        result = m_BotProfile.Save(W);
						if (result == EWRRResult.OK)
							result = SaveLinks(W);
				        if (result == EWRRResult.OK) 
					        result = SaveBurnHints(W);
						if (result == EWRRResult.OK) 
							result = SaveBurnSections(W);
			        }
			        catch (Exception)
			        {
				        return EWRRResult.FileWriteError; // fileolvasasi hiba: IO exceptions est
			        }
                }
            }
            catch (Exception)
            {
                return EWRRResult.FileOpenFailed; // fileolvasasi hiba: IO exceptions est
            }
            // As in Load, the file name is kept only after a fully successful write.
            if (result == EWRRResult.OK)
               m_sSourceFile = sFName;
            return result;   // etoltes OK
        }

		// NEW TIPE WPC PARAMETERS
		private EWRRResult  SaveWorkpieceInfo(BinaryWriter W)
		{
			// Two doubles with no tag; LoadWorkpieceInfo must read them back in the same order.
			W.Write(m_dThick);
			W.Write(m_dMaxDelta);
			return EWRRResult.OK;
		}
		private EWRRResult  LoadWorkpieceInfo(BinaryReader R)
		{
			// The value is copied straight into both profiles' fields rather than going through
			// SetPrecision, so nothing beyond those fields is refreshed here.
			m_dThick = R.ReadDouble();
			m_dMaxDelta = R.ReadDouble();
			m_TopProfile.m_dMaxDelta = m_dMaxDelta;
			m_BotProfile.m_dMaxDelta = m_dMaxDelta;
			return EWRRResult.OK;
		}
		private EWRRResult	SaveViewSettings(BinaryWriter W)
		{
			// The top, bottom and perspective handlers are saved in this order and
			// LoadViewSettings reads them in the same order. Each call overwrites eResult, so only
			// the last handler's result is returned.
			EWRRResult	eResult = m_TopHnd.SaveSettings(W);
			eResult = m_BotHnd.SaveSettings(W);
			eResult = m_PerspHnd.SaveSettings(W);
			return eResult;
		}
		private EWRRResult	LoadViewSettings(BinaryReader R)
		{
			// The order must match SaveViewSettings; the unwrap and G-code handlers have no
			// settings in the file.
			EWRRResult	eResult = m_TopHnd.LoadSettings(R);
			eResult = m_BotHnd.LoadSettings(R);
			eResult = m_PerspHnd.LoadSettings(R);
			return eResult;
		}
		private EWRRResult	SaveLinks(BinaryWriter W)
		{
			// Walks the outline (-1) and then every hole of the top profile. Each linked contour
			// writes a record of top ID, bottom ID, link count, then one pair of match point
			// indexes per link, top first.
			for (int iTop = -1; iTop < m_TopProfile.m_Holes.Count; iTop++)
			{
				CCustom2DContour TopC = m_TopProfile.GetContourByID(iTop);
				if (TopC != null)
				{
					// int.MinValue means the contour has no partner, and such contours write no
					// record.
					int	iBot = TopC.GetLinkContourID();
					if (iBot != int.MinValue)
					{
						W.Write(iTop);
						W.Write(iBot);
						W.Write(TopC.m_MPtLinks.Count);
						foreach (CMPtLink L in TopC.m_MPtLinks)
						{
							W.Write(L.m_TopPt.m_iPtInd);
							W.Write(L.m_BotPt.m_iPtInd);
						}
					}
				}
			}
			// EOF flag
			W.Write(int.MinValue);
			// The terminator is MinValue, MinValue, 0, which LoadLinks tests field by field. A
			// real record cannot equal it, because linked contours never report MinValue as their
			// own ID.
			W.Write(int.MinValue);
			W.Write(0);
			return EWRRResult.OK;
		}
		private EWRRResult	LoadLinks(BinaryReader R)
		{
			// Reads records until the terminator. Both contour IDs must resolve in the
			// already-loaded profiles, otherwise the file is rejected; individual point index
			// pairs that fall outside either contour's m_MatchPts are dropped rather than
			// rejected.
			EWRRResult			eResult = EWRRResult.OK;
			while (true)
			{
				// All three ints are read before the terminator test, so the stream stays aligned
				// on the next record.
				int	iTopID = R.ReadInt32();
				int	iBotID = R.ReadInt32();
				int	iNum   = R.ReadInt32();
				if (iTopID == int.MinValue && iBotID == int.MinValue && iNum == 0)
					break;
				CCustom2DContour	TopC = m_TopProfile.GetContourByID(iTopID);
				CCustom2DContour	BotC = m_BotProfile.GetContourByID(iBotID);
				if (TopC == null || BotC == null)
				{	// the referred contours are missing. this is a serious input error
					return EWRRResult.InvalidFileFormat;
				}
				// A fresh list replaces whatever the contour held, so a repeated record for the
				// same top contour keeps only its last set of links.
				TopC.m_MPtLinks = new List<CMPtLink>();
				for (int i=0; i<iNum; i++)
				{
					int		 iTop = R.ReadInt32();
					int		 iBot = R.ReadInt32();
					if (TopC != null && BotC != null)
					{
						CMatchPoint	TopMPt, BotMPt;
						// Both bounds are checked so a negative or too large index becomes null
						// instead of throwing; for example index 7 on a contour with 5 match
						// points is dropped.
						if (iTop < TopC.m_MatchPts.Count && iTop >= 0)
							TopMPt = TopC.m_MatchPts[iTop];
						else
							TopMPt = null;
						if (iBot < BotC.m_MatchPts.Count && iBot >= 0)
							BotMPt = BotC.m_MatchPts[iBot];
						else
							BotMPt = null;
						// Every pair is read to keep the stream position, even when it is then
						// dropped.
						if (TopMPt != null && BotMPt != null)
						{
							TopC.m_MPtLinks.Add(new CMPtLink(TopMPt, BotMPt));
						}
					}
				}
				// Top and bottom contours share one list object, so a link added or removed
				// through either side is seen by both.
				BotC.m_MPtLinks = TopC.m_MPtLinks;
			}
			return eResult;
		}
		private EWRRResult	SaveBurnHints(BinaryWriter W)
		{
			// A hint is written with its contour ID and its index in m_MPtLinks, so a link's
			// position in that list fixes where the hint lands on reload. Contours without links
			// are skipped.
			for (int iTop = -1; iTop < m_TopProfile.m_Holes.Count; iTop++)
			{
				CCustom2DContour	TopC = m_TopProfile.GetContourByID(iTop);
				// GetContourByID is used here without a null check, so every ID from -1 to
				// Holes.Count-1 must give a contour.
				if (TopC.m_MPtLinks != null)
				{
					for (int iPtLink = 0; iPtLink < TopC.m_MPtLinks.Count; iPtLink++)
					{
						CMPtLink	CurLink = TopC.m_MPtLinks[iPtLink];
						// A forward hint and a backward hint on the same link are written as
						// separate records with the same contour and link index; the stored
						// orientation tells them apart on load.
						if (CurLink.m_BHFwd != null)
							CurLink.m_BHFwd.Save(W, iTop, iPtLink);
						if (CurLink.m_BHBack != null)
							CurLink.m_BHBack.Save(W, iTop, iPtLink);
					}
				}
			}
			// The end mark is written by CBurnHint so its layout matches what CreateFromStream
			// recognises.
			CBurnHint.SaveEndMark(W);
			return EWRRResult.OK;
		}
		private EWRRResult	LoadBurnHints(BinaryReader R)
		{
			// CreateFromStream returns null for a record it cannot parse, which rejects the file,
			// and returns a hint of type Unknown at the end mark, which stops the loop. Links must
			// already be loaded, since each hint is attached by contour ID and link index.
			while (true)
			{
				int		 iContInd, iLinkInd;
				CBurnHint	Hint = CBurnHint.CreateFromStream(R, this, out iContInd, out iLinkInd);
				if (Hint == null)
				{
					return EWRRResult.InvalidFileFormat;
				}
				// The end mark comes back as a hint object rather than null, so this type test,
				// not the null test, ends the loop.
				if (Hint.HintType == EBurnHintType.Unknown) 
					break;
				// we have a valid hint
				CCustom2DContour	TopC = m_TopProfile.GetContourByID(iContInd);
				if (TopC == null)
				{
					return EWRRResult.InvalidFileFormat;
				}
				if (TopC.m_MPtLinks == null)
				{
					return EWRRResult.InvalidFileFormat;
				}
				// A link index outside the contour's list means the hint refers to a link that was
				// not loaded, so the whole file is rejected.
				if (iLinkInd < 0 || iLinkInd >= TopC.m_MPtLinks.Count)
				{
					return EWRRResult.InvalidFileFormat;
				}
				CMPtLink	Link = TopC.m_MPtLinks[iLinkInd];
				// Any orientation other than Opposite goes to the forward slot, and a later hint
				// with the same slot replaces an earlier one.
				if (Hint.m_eOri == ESectionOri.Opposite)
					Link.m_BHBack = Hint;
				else
					Link.m_BHFwd = Hint;
			}
			return EWRRResult.OK;
		}
		private EWRRResult	SaveBurnSections(BinaryWriter W)
		{
			// Each section is written as contour ID, start link index and end link index within
			// that contour's m_MPtLinks, in burn order, so LoadBurnSections rebuilds the order by
			// appending.
			for (int i=0; i<m_BurnOrder.Count; i++)
			{
				CBurnSection	Sect = m_BurnOrder[i];
				// The contour comes from the start link's top match point; the start and end links
				// of a section are taken to lie on the same contour.
				int				iCont = Sect.m_StartLink.m_TopPt.m_iContourInd;
				CCustom2DContour	TopC = m_TopProfile.GetContourByID(iCont);
				W.Write(iCont);
				// IndexOf gives -1 for a link not in the list, and LoadBurnSections rejects a -1
				// index as InvalidFileFormat.
				W.Write(TopC.m_MPtLinks.IndexOf(Sect.m_StartLink));
				W.Write(TopC.m_MPtLinks.IndexOf(Sect.m_EndLink));
			}
			// EOF flags
			W.Write(int.MinValue);
			W.Write(int.MinValue);
			W.Write(int.MinValue);
			return EWRRResult.OK;
		}
		private EWRRResult	LoadBurnSections(BinaryReader R)
		{
			while (true)
			{
				// All three ints are read before the end test so the stream stays aligned on the
				// next record.
				int		iCont = R.ReadInt32();
				int		iStart = R.ReadInt32();
				int		iEnd = R.ReadInt32();
				// Any out-of-range contour or link index rejects the file instead of building a
				// section on a missing link.
				if (iCont == int.MinValue && iStart == int.MinValue && iEnd == int.MinValue)
					break;
				CCustom2DContour	TopC = m_TopProfile.GetContourByID(iCont);
				if (TopC == null)
				{
					return EWRRResult.InvalidFileFormat;
				}
				if (TopC.m_MPtLinks == null)
				{
					return EWRRResult.InvalidFileFormat;
				}
				// The same range check is applied to both ends, since a section with start equal
				// to end is valid and covers the whole contour.
				if (iStart < 0 || iStart >= TopC.m_MPtLinks.Count)
				{
					return EWRRResult.InvalidFileFormat;
				}
				if (iEnd < 0 || iEnd >= TopC.m_MPtLinks.Count)
				{
					return EWRRResult.InvalidFileFormat;
				}
				// Sections are appended in file order, which restores the saved burn order; the
				// list was emptied by Clear at the start of Load.
				CBurnSection	NewSect = new CBurnSection(this);
				NewSect.m_StartLink = TopC.m_MPtLinks[iStart];
				NewSect.m_EndLink = TopC.m_MPtLinks[iEnd];
				m_BurnOrder.Add(NewSect);
			}
			return EWRRResult.OK;
		}
		/// <summary>
		/// Reads the top profile, then the bottom profile, then the links, and stops at the first
		/// non-OK result. Links can only be read after both profiles, because they are resolved
		/// through GetContourByID and m_MatchPts.
		/// </summary>
		public EWRRResult	LoadV1_00(BinaryReader R)
		{
			EWRRResult eResult = m_TopProfile.Load(R);
			if (eResult != EWRRResult.OK)
				return eResult;
			// Match point layers are rebuilt right after each profile loads, before LoadLinks
			// indexes into m_MatchPts.
			m_TopProfile.SetMatchPtLayer();
			eResult = m_BotProfile.Load(R);
			if (eResult != EWRRResult.OK)
				return eResult;
			m_BotProfile.SetMatchPtLayer();
			// The previous early return makes eResult OK here, so links are always read at this
			// point.
			if (eResult == EWRRResult.OK)
				eResult = LoadLinks(R);
            return eResult;
        }
		/// <summary>
		/// A 2.0 file is a 1.0 body followed by burn hints and then burn sections. Hints come first
		/// because sections are validated against the links that hints are attached to.
		/// </summary>
		private EWRRResult	LoadV2_00(BinaryReader R)
		{
			EWRRResult eResult = LoadV1_00(R);
			if (eResult != EWRRResult.OK)
				return eResult;
			// Hints are attached to links built by LoadLinks, so this must follow LoadV1_00.
			eResult = LoadBurnHints(R);
			if (eResult != EWRRResult.OK)
				return eResult;
			eResult = LoadBurnSections(R);
            return eResult;
        }
		/// <summary>
		/// Writes the ray data of every section in burn order and stops at the first section that
		/// fails. The stream is closed with the record of an empty segment even after a failure,
		/// and the failing result is returned.
		/// </summary>
		public EWRRResult SaveRays(BinaryWriter W)
		{
			C2DSegment		Fake = new C2DEmptySegment();
			EWRRResult		eResult = EWRRResult.OK;
			// Hole counts must match between the planes before anything is written; on a mismatch
			// nothing is written at all, not even the closing record.
			if (m_TopProfile.m_Holes.Count != m_BotProfile.m_Holes.Count)
				return EWRRResult.GenericError;
			// the burn sections are written in burn order
			for (int i=0; i<m_BurnOrder.Count; i++)
			{
				CBurnSection	Sect = m_BurnOrder[i];
				eResult = Sect.SaveRays(W, m_dThick);
				if (eResult != EWRRResult.OK)
					break;
			}
			// Written after the loop in every path that reaches it, so a reader sees this record
			// after the last section.
			Fake.ToDataSezPrvku().Write(W);
			return eResult;
		}
		/// <summary>
		/// Invalidates the burn order and clears the approximation flags on the burn hints of every
		/// top contour, outline first.
		/// </summary>
		public void	ClearApproxFlags()
		{
			m_BurnOrder.Invalidate();
			// The loop runs from -1 so the outline's hints are cleared along with those of every
			// hole.
			for (int iProf = -1; iProf < m_TopProfile.m_Holes.Count; iProf++)
			{
				CCustom2DContour	ContourT = m_TopProfile.GetContourByID(iProf);
				ContourT.ClearBurnHintApproxFlags();
			}
		}
		/// <summary>
		/// Linked top contours are approximated together with their bottom partner, so both sides
		/// get matching sample counts per sequence. Unlinked contours on either plane are
		/// approximated on their own. A bottom contour that is linked is not visited in the second
		/// loop, because SyncApprox already filled its list.
		/// </summary>
		public void Approximate()
		{
			ClearApproxFlags();
			// SYNC, 2-DIM CONTROLLED APPROXIMATION
			for (int i = -1; i < m_TopProfile.m_Holes.Count; i++)
			{
				CCustom2DContour ContourT = m_TopProfile.GetContourByID(i);
				// The linked check picks between paired and single approximation; flags were
				// cleared first so hints start from a clean state.
				if (ContourT.IsLinked())
					SyncApprox(i);
				else
					ContourT.CustomApprox();
			}
			// BOT PLANE, NON-LINKED
			for (int i = -1; i < m_BotProfile.m_Holes.Count; i++)
			{
				// Bottom contours linked to a top contour were handled by SyncApprox and are
				// skipped here.
				CCustom2DContour ContourB= m_BotProfile.GetContourByID(i);
				if (!ContourB.IsLinked())
					ContourB.CustomApprox();
			}
		}
		/// <summary>
		/// Splits both contours of a linked pair into sequences starting at link 0 and approximates
		/// each sequence pair side by side into the two m_Approx lists. Returns false when the
		/// sequence counts differ or any sequence pair fails to match or approximate. It indexes
		/// m_MPtLinks by sequence number, so there must be at least as many links as sequences.
		/// </summary>
		public bool  SyncApprox(int iTopContID)
		{
			CCustom2DContour	TopC = m_TopProfile.GetContourByID(iTopContID);
			CCustom2DContour	BotC = m_BotProfile.GetContourByID(TopC.GetLinkContourID());
			bool				result = true;
			// Both lists are rebuilt from the current links, so SyncApprox must run again after
			// any link change.
			TopC.GetSequences(TopC.m_SegSeqList, 0);
			BotC.GetSequences(BotC.m_SegSeqList, 0);
			// test the list for validity
			if (TopC.m_SegSeqList.Count != BotC.m_SegSeqList.Count)
				return false;	// unbelievable error
			// empty the approximation lists
			TopC.m_Approx.Clear();
			// The approximation lists are emptied so the start indexes recorded below begin at 0.
			BotC.m_Approx.Clear();
			for (int i = 0; i < TopC.m_SegSeqList.Count; i++)
			{
				// Each link records where its sequence starts in both lists; for example, if
				// sequence 0 gave 12 top and 9 bottom points, link 1 gets 12 and 9.
				TopC.m_MPtLinks[i].m_iTopApproxInd = TopC.m_Approx.Count;
				TopC.m_MPtLinks[i].m_iBotApproxInd = BotC.m_Approx.Count;
				CSegSeq	TopSeq = TopC.m_SegSeqList[i];
				CSegSeq	BotSeq = BotC.m_SegSeqList[i];
				// With &&, once a pair fails the later pairs skip matching and approximation, but
				// their links still record the current list lengths.
				result = result && TopSeq.MatchSequences(true, BotSeq);
				result = result && TopSeq.SyncApprox(BotSeq, m_dMaxDelta, TopC.m_Approx, BotC.m_Approx);
			}
			return result;
		}
		/// <summary>
		/// Approximates both whole profiles on their own without using links, unlike Approximate.
		/// </summary>
		public void SimpleApproximate()
		{
			m_TopProfile.CustomApprox();
			m_BotProfile.CustomApprox();
		}
		/// <summary>
		/// G-code generation lives in the handler, which reads this workpiece through the reference
		/// set in the constructor.
		/// </summary>
		public void GenGCode()
		{
			m_GCodeHnd.GenGCode();
		}
		
		/// <summary>
		/// Builds the wall shell between the top profile at z 0 and the bottom profile at z
		/// -m_dThick, then colours every sub-shell with the unwrap view's wrap colour.
		/// </summary>
		public void GenUnwrap()
		{
			// Colour bytes are divided by 255 to map 0..255 to the 0..1 range OpenGL expects; for
			// example, 128 becomes about 0.502.
			m_Shell.GenShell(m_TopProfile, 0, m_BotProfile, -m_dThick);
			foreach (CSimpleUnwrapShell US in m_Shell.m_Shells)
				US.m_OGLSurface.SetColor(
					m_UnwrapHnd.m_EC.clWrap.R / 255.0f, 
					m_UnwrapHnd.m_EC.clWrap.G / 255.0f, 
					m_UnwrapHnd.m_EC.clWrap.B / 255.0f, 1.0f);
		}

		// Sets up the match point flags for a valid link setup
		public void	UpdateMatchingPoints()
		{
            // Layers are rebuilt on both profiles before the flags, since the flags are set on
            // those layers.
            m_TopProfile.SetMatchPtLayer();
            m_BotProfile.SetMatchPtLayer();
			UpdateMatchPtFlags();
		}
		/// <summary>
		/// Each profile takes its flags from its own view handler's edit context, so top and bottom
		/// views can show different selection states.
		/// </summary>
		public void	UpdateMatchPtFlags()
		{
			m_TopProfile.UpdateMatchPtFlags(m_TopHnd.m_EC);
			m_BotProfile.UpdateMatchPtFlags(m_BotHnd.m_EC);
		}

		/// <summary>
		/// Returns false when the point's contour cannot be found; otherwise the contour tells
		/// whether this point index takes part in any link.
		/// </summary>
		public bool	IsMatchPointLinked(CMatchPoint MPt)
		{
			CCustom2DContour		Cnt;
			// Profile ID 0 selects the top profile; any other value is treated as bottom.
			if (MPt.m_iProfID == 0)
				Cnt = m_TopProfile.GetContourByID(MPt.m_iContourInd);
			else
				Cnt = m_BotProfile.GetContourByID(MPt.m_iContourInd);
			if (Cnt == null)
				return false;
			return Cnt.IsMatchPointLinked(MPt.m_iPtInd);
		}
		/// <summary>
		/// Link removal is delegated to each profile; the burn order is not changed here.
		/// </summary>
		public void	ClearAllLinks()
		{
			m_TopProfile.ClearAllLinks();
			m_BotProfile.ClearAllLinks();
		}
		/// <summary>
		/// Collects every link that touches the match point and removes them one by one. The hints
		/// on each link are deleted first so sections get merged, and then the link is removed from
		/// the shared list. When the contour had a single section that started or ended at that
		/// link, the section is replaced by freshly generated default sections at the same
		/// position.
		/// </summary>
		public void	RemoveLinksForMatchPt(CMatchPoint MPt)
		{
			CCustom2DContour	TopC, BotC;
			int					i;
			CSelector			Sel = new CSelector();
			// A HIT WAS FOUND. THERE ARE TWO CASES: WHETHER THE CURRENTLY HIT MATCH PT IN THE TOP OR BOT PROFILE
			if (MPt.m_iProfID == 0)
			{
				// A top point lists the links that start from it; a bottom point, in the other
				// branch, lists the links that end at it. Nothing is listed when the partner
				// contour cannot be found.
				TopC = m_TopProfile.GetContourByID(MPt.m_iContourInd);		// top contour, same as hit contour
				i = TopC.GetLinkContourID();
					BotC = m_BotProfile.GetContourByID(i);
				if (TopC != null && BotC != null)
				{
						TopC.ListLinksFrom(MPt.m_iPtInd, Sel);
				}
			}
			else
			{
				BotC = m_BotProfile.GetContourByID(MPt.m_iContourInd);		// bot contour, same as hit contour
				i = BotC.GetLinkContourID();
					TopC = m_TopProfile.GetContourByID(i);
				if (TopC != null && BotC != null)
				{
						BotC.ListLinksTo(MPt.m_iPtInd, Sel);
				}
			}
			// Each direction is deleted separately, setting m_eDir before each call because
			// DeleteBurnHint picks the slot to clear from it.
			foreach (CSelectRec SelR in Sel.m_SelList)
			{
				if (SelR.m_Link.m_BHFwd != null)
				{
					SelR.m_eDir = ESectionOri.Direct;
					DeleteBurnHint(SelR);
				}
				if (SelR.m_Link.m_BHBack != null)
				{
					SelR.m_eDir = ESectionOri.Opposite;
					DeleteBurnHint(SelR);
				}
				// The section check runs after the hints are deleted, so any merges caused by
				// those deletions are already applied to the burn order.
				List<CBurnSection>	SectList = m_BurnOrder.GetContourSections(SelR.m_Link.m_TopPt.m_iContourInd);
				int				iAutoSectToRemove = -1;
				// Only a lone section is regenerated; with several sections, the hint deletions
				// above have already merged around the link.
				if (SectList.Count == 1)
				{
					if (SectList[0].m_StartLink == SelR.m_Link || SectList[0].m_EndLink == SelR.m_Link)
						iAutoSectToRemove = m_BurnOrder.IndexOf(SectList[0]);
				}
                // TopC is the top contour in both branches, and the list is shared with the bottom
                // contour, so one Remove updates both sides.
                TopC.m_MPtLinks.Remove(SelR.m_Link);
				if (iAutoSectToRemove >= 0)
				{
					// The contour is looked up again from the link's top point, because in the
					// bottom branch TopC came from the bottom contour's link ID.
					TopC = m_TopProfile.GetContourByID(SelR.m_Link.m_TopPt.m_iContourInd);
					m_BurnOrder.RemoveAt(iAutoSectToRemove);
					GenDefaultBurnSections(TopC, iAutoSectToRemove);
				}
			}
		}
		/// <summary>
		/// Drops the pending link endpoints on both profiles, which returns UpdateAddLinkInternals
		/// to NoPtSelected.
		/// </summary>
		public void	ClearLinkEdit()
		{
			m_TopProfile.m_LinkPt = null;
			m_BotProfile.m_LinkPt = null;
		}
		/// <summary>
		/// Works out the link edit state from which profile holds a pending point. When both do, it
		/// tries to add the link and then refreshes the match point flags. The pending points are
		/// not cleared here.
		/// </summary>
		public void	UpdateAddLinkInternals()
		{
			ELinkEditState	eState;
			if (m_TopProfile.m_LinkPt == null)
			{
				if (m_BotProfile.m_LinkPt == null)
					eState = ELinkEditState.NoPtSelected;
				else
					eState = ELinkEditState.BottomPtSelected;
			}
			else
			{
				if (m_BotProfile.m_LinkPt == null)
					eState = ELinkEditState.TopPtSelected;
				else
					eState = ELinkEditState.BothSelected;
			}
			// The state is stored only in the top handler's edit context.
			m_TopHnd.m_EC.eLinkEditState = eState;
			// AddNewLink runs CanLink first, so a pair that cannot be linked is ignored silently
			// here.
			if (eState == ELinkEditState.BothSelected)
				AddNewLink(m_TopProfile.m_LinkPt, m_BotProfile.m_LinkPt);
			UpdateMatchPtFlags();
		}
		/// <summary>
		/// Invalidates all four views; the G-code handler has no control here.
		/// </summary>
		public void	Invalidate()
		{
			m_TopHnd.m_Ctrl.Invalidate();
			m_BotHnd.m_Ctrl.Invalidate();
			m_PerspHnd.m_Ctrl.Invalidate();
			m_UnwrapHnd.m_Ctrl.Invalidate();
		}
		/// <summary>
		/// Tells whether a link could start from this point. For an unlinked contour, it is enough
		/// that the other profile has an unlinked contour of the same kind with a visible match
		/// point. For a linked contour, the point must be able to link to at least one match point
		/// of its partner.
		/// </summary>
		public bool	CanLink(CMatchPoint MPt)
		{
			CCustom2DProfile	TopPro, BotPro;
			// Locally, TopPro is the profile of the given point and BotPro the other one, whatever
			// their plane.
			if (MPt.m_iProfID == 0)
			{
				TopPro = m_TopProfile;
				BotPro = m_BotProfile;
			}
			else
			{
				TopPro = m_BotProfile;
				BotPro = m_TopProfile;
			}
			// The partner's ID is read through the point's own profile.
			int	iCorrespContour = TopPro.GetLinkContourID(MPt.m_iContourInd);

			if (iCorrespContour == int.MinValue)	// the contour is not linked yet
			{
				// look for a not linked contour of the same kind with a visible match point
				if (MPt.m_iContourInd == -1)	// outer profile only
				{
					// ID -1 pairs only with the other profile's outline, and holes pair only with
					// holes.
					CCustom2DContour	TstC = BotPro.m_Outline as CCustom2DContour;
					if (TstC.IsLinked() == false)
						foreach (CMatchPoint TMPt in TstC.m_MatchPts)
							if (TMPt.m_bVisible == true)
								return true;
				}
				else							// only holes
				{
					// Any single unlinked hole with a visible point is enough for true.
					foreach (CCustom2DContour TstC in BotPro.m_Holes)
					{
						if (TstC.IsLinked() == false)
							foreach (CMatchPoint TMPt in TstC.m_MatchPts)
								if (TMPt.m_bVisible == true)
									return true;
					}
				}
				return false;
			}

			// The four-argument CanLink wants top contour and point first, so the arguments are
			// swapped when the given point is on the bottom plane.
			CCustom2DContour	TopC = TopPro.GetContourByID(MPt.m_iContourInd);
			CCustom2DContour	BotC = BotPro.GetContourByID(iCorrespContour);
			if (TopPro.m_iID == 0)		// TOP is STARTING PROFILE
			{
				foreach (CMatchPoint TMPt in BotC.m_MatchPts)
					if (CanLink(TopC, BotC, MPt, TMPt))
						return true;
			}
			else						// BOT is STARTING PROFILE
			{
				foreach (CMatchPoint TMPt in BotC.m_MatchPts)
					if (CanLink(BotC, TopC, TMPt, MPt))
						return true;
			}
			return false;
		}
		/// <summary>
		/// Checks a concrete top and bottom point pair. The points must be on planes 0 and 1 in
		/// that order and both on outlines or both on holes. Their contours must be either both
		/// unlinked or linked to each other, and then the four-argument check decides.
		/// </summary>
		public bool CanLink(CMatchPoint TopMPt, CMatchPoint BotMPt)
		{
			// Mind a ket Match pont a helyes profileban van-e ?
			if (TopMPt.m_iProfID != 0)
				return false;
			if (BotMPt.m_iProfID != 1)
				return false;
			// be tartoznak-e valamelyik konturba?
			if (TopMPt.m_iContourInd < 0 && BotMPt.m_iContourInd >= 0)
				return false;
			if (TopMPt.m_iContourInd >= 0 && BotMPt.m_iContourInd < 0)
				return false;
			// Contour ID -1 is the outline, so the sign tests above pair outline with outline and
			// hole with hole.
			CCustom2DContour	TopC = m_TopProfile.GetContourByID(TopMPt.m_iContourInd);
			CCustom2DContour    BotC = m_BotProfile.GetContourByID(BotMPt.m_iContourInd);
			// Each contour reports its partner's ID, or int.MinValue when it has none.
			int		TopID = m_TopProfile.GetLinkContourID(TopMPt.m_iContourInd);
			int		BotID = m_BotProfile.GetLinkContourID(BotMPt.m_iContourInd);
			if (TopID == int.MinValue && BotID != int.MinValue)
				return false;
			if (TopID != int.MinValue && BotID == int.MinValue)
				return false;
			// When both are linked they must point at each other; linking hole 2 to a bottom hole
			// already paired with top hole 3 is refused.
			if (TopID != int.MinValue && BotID != int.MinValue)
			{
				if (TopMPt.m_iContourInd != BotID)
					return false;
				if (BotMPt.m_iContourInd != TopID)
					return false;
			}
			// Neither contour has been checked for null; the last test relies on both lookups
			// returning contours.
			return CanLink(TopC, BotC, TopMPt, BotMPt);
		}
		/// <summary>
		/// Allows the link when there are no links yet or the shared list is empty, and when
		/// exactly one link exists on each side that is not the same pair. Refuses a duplicate
		/// pair. Otherwise GetInsertPosition decides whether the new link can go between the
		/// existing ones, and a negative position means no.
		/// </summary>
		public bool CanLink(CCustom2DContour TopC, CCustom2DContour BotC, CMatchPoint TopMPt, CMatchPoint BotMPt)
		{
			// nincs meg link egyik konturon sem?
			if (TopC.m_MPtLinks == null && BotC.m_MPtLinks == null)
				return true;
			// ha az egyik link lista nincs lefoglalva, akkor itt nem lehet semmit sem linkelni
			if (TopC.m_MPtLinks == null)
				return false;	// this is theoretically not reachable
			if (BotC.m_MPtLinks == null)
				return false;	// this is theoretically not reachable
			// ha a linkelesek lista ures, akkor minden match linkeles aut.
			if (TopC.m_MPtLinks.Count == 0 && BotC.m_MPtLinks.Count == 0)
				return true;
			// a letrehozando link mar letezik?
			if (TopC.LinkExist(TopMPt.m_iPtInd, BotMPt.m_iPtInd) == true)
				return false;
			// ha mindket lista csak egy linket tartalmaz, akkor a link letrehozhato
			if (TopC.m_MPtLinks.Count == 1 && BotC.m_MPtLinks.Count == 1)
				return true;
			// The link built here is only a probe for the insert position and is not stored.
			CMPtLink	newL = new CMPtLink(TopMPt, BotMPt);
			int			iPos = TopC.GetInsertPosition(newL);
			return iPos >= 0;
		}
		/// <summary>
		/// Adds one link between two match points and keeps the link order, the list sharing and
		/// the burn order consistent. On the contour's first link, default burn sections are
		/// generated: the outline's go at the end of the order and a hole's at GetOutlinePos.
		/// </summary>
		public bool AddNewLink(CMatchPoint TopMPt, CMatchPoint BotMPt)
		{
			if (CanLink(TopMPt, BotMPt) == false)
				return false;
			CCustom2DContour	TopC = m_TopProfile.GetContourByID(TopMPt.m_iContourInd);
			CCustom2DContour	BotC = m_BotProfile.GetContourByID(BotMPt.m_iContourInd);
			if (TopC == null || BotC == null)
				return false;
			int					iPos;
			// The insert position keeps the links in the order GetInsertPosition enforces around
			// the contour.
			CMPtLink			L = new CMPtLink(TopMPt, BotMPt);
			iPos = TopC.GetInsertPosition(L);
			if (iPos < 0)
				return false;	// this is not possible
			// The first link creates one list shared by both contours, as LoadLinks does.
			if (TopC.m_MPtLinks == null)
			{
				TopC.m_MPtLinks = new List<CMPtLink>();
				BotC.m_MPtLinks = TopC.m_MPtLinks;
			}
			TopC.m_MPtLinks.Insert(iPos, L);
			// Runs after every insert, so the list may be rotated before burn sections are built
			// from it.
			FixLinkSingularities(TopC, BotC);
			// A count of 1 means the contour has just become linked.
			if (TopC.m_MPtLinks.Count == 1)
			{	// a new contour is being linked for the first time
				int iInsPos;
				if (TopMPt.m_iContourInd == -1)	// outline
					iInsPos = m_BurnOrder.Count;
				else
					iInsPos = m_BurnOrder.GetOutlinePos();
				GenDefaultBurnSections(TopC, iInsPos);
			}
			return true;
		}
		/// <summary>
		/// When two or more links on one side all start from the same single point, the list is
		/// rotated so the link of the partner's longest sequence ends up last. The longest-length
		/// value is shared between both tests, so when both apply, the top sequence replaces the
		/// bottom one only if it is longer.
		/// </summary>
		private void	FixLinkSingularities(CCustom2DContour TopC, CCustom2DContour BotC)
		{
			// ha minden link egyetlen pontbol indul, a masik kontur leghosszabb szekvenciaja
			// keruljon a link lista vegere

			int		iLongestSectionInd = -1;
			double	dLongestLength = 0;
			// Top links fanning out from one point are checked with profile 0, and the bottom
			// contour's sequences are measured.
			if (TopC.m_MPtLinks.Count >= 2 && TopC.OnlyLinksFromSinglePt(0) == true)
			{
				BotC.GetSequences(BotC.m_SegSeqList, 0);
				for (int i = 0; i < BotC.m_SegSeqList.Count; i++)
				{
					BotC.m_SegSeqList[i].UpdateInternals();
					if (BotC.m_SegSeqList[i].m_dSeqLen > dLongestLength)
					{
						dLongestLength = BotC.m_SegSeqList[i].m_dSeqLen;
						iLongestSectionInd = i;
					}
				}
			}
			// The same test is made on the bottom side with profile 1, measuring the top contour's
			// sequences.
			if (BotC.m_MPtLinks.Count >= 2 && BotC.OnlyLinksFromSinglePt(1) == true)
			{
				TopC.GetSequences(TopC.m_SegSeqList, 0);
				for (int i = 0; i < TopC.m_SegSeqList.Count; i++)
				{
					TopC.m_SegSeqList[i].UpdateInternals();
					if (TopC.m_SegSeqList[i].m_dSeqLen > dLongestLength)
					{
						dLongestLength = TopC.m_SegSeqList[i].m_dSeqLen;
						iLongestSectionInd = i;
					}
				}
			}
			// The list is rotated left one step at a time: with 4 links and the longest at index
			// 1, 2 moves turn a,b,c,d into c,d,a,b, which leaves b last.
			if (iLongestSectionInd >= 0)
			{
				// Sequence indexes are used as link indexes, since sequences are cut starting at
				// link 0.
				int	iMovesToDo = TopC.m_MPtLinks.Count - 1 - iLongestSectionInd;
				for (int i = 0; i < iMovesToDo; i++)
				{
					CMPtLink	L = TopC.m_MPtLinks[0];
					TopC.m_MPtLinks.RemoveAt(0);
					TopC.m_MPtLinks.Add(L);
				}
			}
		}
		/// <summary>
		/// Scans the links in a circle from iStartInd for one carrying a section-terminating hint
		/// in either direction. Returns its index, or -1 when the list is null, the start is out of
		/// range or no link terminates. With 5 links and a start of 3, the order checked is 3, 4,
		/// 0, 1, 2.
		/// </summary>
		private int	GetNextSectionLinkInd(CCustom2DContour CTop, int iStartInd)
		{
			int	r = iStartInd;
			if (CTop.m_MPtLinks == null)
				return -1;
			if (iStartInd >= CTop.m_MPtLinks.Count)
				return -1;
			// The start index itself is checked first, so a terminator at the start returns at
			// once.
			do 
			{
				CMPtLink	RL = CTop.m_MPtLinks[r];
				if (RL.m_BHBack != null && RL.m_BHBack.IsSectionTerminator())
					return r;
				if (RL.m_BHFwd != null && RL.m_BHFwd.IsSectionTerminator())
					return r;
				r++;
				// Wraps from the last index back to 0; the loop ends when it comes round to the
				// start again.
				if (r >= CTop.m_MPtLinks.Count)
					r  = 0;
			} while(r != iStartInd);
			return -1;
		}
		/// <summary>
		/// Resets edit flags to None on the hints of every link of every top contour, outline
		/// included.
		/// </summary>
		public void ClearBurnHintFlags()
		{
			for (int iProf = -1; iProf < m_TopProfile.m_Holes.Count; iProf++)
			{
				CCustom2DContour	ContourT = m_TopProfile.GetContourByID(iProf);
				if (ContourT.m_MPtLinks != null)
				foreach (CMPtLink L in ContourT.m_MPtLinks)
				{
					if (L.m_BHFwd != null) 
						L.m_BHFwd.m_eFlags = EEditFlags.None;
					if (L.m_BHBack != null) 
						L.m_BHBack.m_eFlags = EEditFlags.None;
				}
			}
		}
		/// <summary>
		/// Removes the given flag bits only from hints on links whose endpoint on the point's plane
		/// has the same point index.
		/// </summary>
		public void ClearBurnHintFlags(CMatchPoint MPt, EEditFlags eFlag)
		{
			CCustom2DProfile	Profile = MPt.m_iProfID == 0 ? m_TopProfile : m_BotProfile;
			CCustom2DContour	Cont	= Profile.GetContourByID(MPt.m_iContourInd);
			if (Cont == null)
				return;
			if (Cont.m_MPtLinks == null)
				return;
			if (MPt.m_iProfID == 0)
				foreach (CMPtLink L in Cont.m_MPtLinks)
				{
					if (L.m_TopPt.m_iPtInd == MPt.m_iPtInd)
					{
						if (L.m_BHFwd != null) 
							L.m_BHFwd.m_eFlags &= ~eFlag;
						if (L.m_BHBack != null) 
							L.m_BHBack.m_eFlags &= ~eFlag;
					}
				}
			else
				foreach (CMPtLink L in Cont.m_MPtLinks)
				{
					if (L.m_BotPt.m_iPtInd == MPt.m_iPtInd)
					{
						if (L.m_BHFwd != null) 
							L.m_BHFwd.m_eFlags &= ~eFlag;
						if (L.m_BHBack != null) 
							L.m_BHBack.m_eFlags &= ~eFlag;
					}
				}
		}
		/// <summary>
		/// Mirrors ClearBurnHintFlags(MPt, eFlag) but ORs the bits in; a missing contour or link
		/// list makes it do nothing.
		/// </summary>
		public void SetBurnHintFlags(CMatchPoint MPt, EEditFlags eFlag)
		{
			CCustom2DProfile	Profile = MPt.m_iProfID == 0 ? m_TopProfile : m_BotProfile;
			CCustom2DContour	Cont	= Profile.GetContourByID(MPt.m_iContourInd);
			if (Cont == null || Cont.m_MPtLinks == null)
				return;
			if (MPt.m_iProfID == 0)
				foreach (CMPtLink L in Cont.m_MPtLinks)
				{
					if (L.m_TopPt.m_iPtInd == MPt.m_iPtInd)
					{
						if (L.m_BHFwd != null) 
							L.m_BHFwd.m_eFlags |= eFlag;
						if (L.m_BHBack != null) 
							L.m_BHBack.m_eFlags |= eFlag;
					}
				}
			else
				foreach (CMPtLink L in Cont.m_MPtLinks)
				{
					if (L.m_BotPt.m_iPtInd == MPt.m_iPtInd)
					{
						if (L.m_BHFwd != null) 
							L.m_BHFwd.m_eFlags |= eFlag;
						if (L.m_BHBack != null) 
							L.m_BHBack.m_eFlags |= eFlag;
					}
				}
		}
		/// <summary>
		/// True when at least one free direction slot exists on a link at this point that has no
		/// run hint.
		/// </summary>
		public bool CanAddTerminationHint(CMatchPoint MPt)
		{
			CSelector	Sel  = new CSelector();
			int			iNum = GenTerminationHintSelectionList(MPt, Sel, true);
			return iNum > 0;
		}
		/// <summary>
		/// True when some link at this point has no hints and is neither start nor end of a
		/// section.
		/// </summary>
		public bool CanAddRunHint(CMatchPoint MPt)
		{
			CSelector	Sel  = new CSelector();
			int			iNum = GenRunHintSelectionList(MPt, Sel);
			return iNum > 0;
		}
		/// <summary>
		/// Counts the direction slots that hold a hint on links at this point; the selector is
		/// thrown away.
		/// </summary>
		public int GetAttachedBurnHintCount(CMatchPoint MPt)
		{
			CSelector	Sel  = new CSelector();
			return GenExistingHintSelectionList(MPt, Sel);
		}
		/// <summary>
		/// Adds a track-in hint whose start points are duplicates of its end points, so its lead-in
		/// has zero length. The burn order effect is analysed before the hint is stored, so the
		/// analysis sees the link before the change.
		/// </summary>
		public void	AddBurnOffHint(CSelectRec Place, CEditContext EC)
		{
			int						iPos;
			CTraceInHint			In = EC.m_BHTemplTrackIn.CreateFromTemplate(Place, this) as CTraceInHint;
			// Duplicate is used so start and end are separate point objects.
			In.m_ptTopStart = In.m_ptTopEnd.Duplicate();
			In.m_ptBotStart = In.m_ptBotEnd.Duplicate();
			// AnalyzeAddBurnHint tests the other direction's slot on the link, and the result
			// decides how the section list is updated.
			EBurnHintUpdateAction eUpdate = AnalyzeAddBurnHint(Place, out iPos);
			// An m_eDir of neither Direct nor Opposite stores nothing, but the burn order update
			// below still runs.
			if (Place.m_eDir == ESectionOri.Direct)
				Place.m_Link.m_BHFwd = In;
			if (Place.m_eDir == ESectionOri.Opposite)
				Place.m_Link.m_BHBack = In;
			UpdateBurnOrder_HintAdded(Place, eUpdate, iPos);
		}
		/// <summary>
		/// Same flow as AddBurnOffHint, but the template's start points are kept.
		/// </summary>
		public void	AddStartHint(CSelectRec Place, CEditContext EC)
		{
			int						iPos;
			CTraceInHint			In = EC.m_BHTemplTrackIn.CreateFromTemplate(Place, this) as CTraceInHint;
			EBurnHintUpdateAction eUpdate = AnalyzeAddBurnHint(Place, out iPos);
			if (Place.m_eDir == ESectionOri.Direct)
				Place.m_Link.m_BHFwd = In;
			if (Place.m_eDir == ESectionOri.Opposite)
				Place.m_Link.m_BHBack = In;
			UpdateBurnOrder_HintAdded(Place, eUpdate, iPos);
		}
		/// <summary>
		/// Same flow as AddStartHint, using the track-out template.
		/// </summary>
		public void	AddEndHint(CSelectRec Place, CEditContext EC)
		{
			int						iPos;
			CTraceOutHint			Out = EC.m_BHTemplTrackOut.CreateFromTemplate(Place, this) as CTraceOutHint;
			EBurnHintUpdateAction eUpdate = AnalyzeAddBurnHint(Place, out iPos);
			if (Place.m_eDir == ESectionOri.Direct)
				Place.m_Link.m_BHFwd = Out;
			if (Place.m_eDir == ESectionOri.Opposite)
				Place.m_Link.m_BHBack = Out;
			UpdateBurnOrder_HintAdded(Place, eUpdate, iPos);
		}
		/// <summary>
		/// A run hint is always stored in the forward slot and does not touch the burn order;
		/// GenRunHintSelectionList only offers links with both slots empty.
		/// </summary>
		public void	AddRunHint(CSelectRec Place, CEditContext EC)
		{
			CLoopHint	Lp = EC.m_BHTemplLoop.CreateFromTemplate(Place, this) as CLoopHint;
			Place.m_Link.m_BHFwd = Lp;
		}
		/// <summary>
		/// The analysis reads Place.Hint and the link's slots before the slot is cleared, then the
		/// burn order is merged if needed.
		/// </summary>
		public void	DeleteBurnHint(CSelectRec Place)
		{
			int			iRem1, iRem2;
			EBurnHintUpdateAction eUpdate = AnalyzeDeleteBurnHint(Place, out iRem1, out iRem2);
			if (Place.m_eDir == ESectionOri.Direct)
				Place.m_Link.m_BHFwd = null;
			if (Place.m_eDir == ESectionOri.Opposite)
				Place.m_Link.m_BHBack = null;
			UpdateBurnOrder_HintDeleted(Place, eUpdate, iRem1, iRem2);
		}
		/// <summary>
		/// Adds a selection record for the requested direction only when that slot is empty;
		/// returns whether one was added.
		/// </summary>
		private bool	CheckAndAddSelection(CMPtLink L, ESectionOri eOri, CSelector Sel)
		{
			if (eOri == ESectionOri.Direct && L.m_BHFwd == null)
			{
				CSelectRec	SelRec = new CSelectRec(L, ESectionOri.Direct);
				Sel.AddSelRec(SelRec);
				return true;
			}
			if (eOri == ESectionOri.Opposite && L.m_BHBack == null)
			{
				CSelectRec	SelRec = new CSelectRec(L, ESectionOri.Opposite);
				Sel.AddSelRec(SelRec);
				return true;
			}
			return false;
		}
		/// <summary>
		/// Lists the free termination slots on links whose endpoint is exactly this point object.
		/// Links holding a run hint are skipped, and bDirectFirst sets which direction is listed
		/// first. The count of added records is returned.
		/// </summary>
		public int	GenTerminationHintSelectionList(CMatchPoint MPt, CSelector Sel, bool bDirectFirst)
		{
			CCustom2DContour	C;
			int			iNumAdded = 0;
			if (MPt.m_iProfID == 0)
			{
				C = m_TopProfile.GetContourByID(MPt.m_iContourInd);
				if (C.m_MPtLinks == null)
					return 0;
				foreach (CMPtLink L in C.m_MPtLinks)
				{
					// Matched by reference, so only the contour's own match point object counts,
					// not an equal copy.
					if (L.m_TopPt == MPt)
						if (L.RunBurnHint == null)
						{
							// The order only decides which record comes first in the selector.
							if (bDirectFirst)
							{
								if (CheckAndAddSelection(L, ESectionOri.Direct, Sel) == true)
									iNumAdded++;
								if (CheckAndAddSelection(L, ESectionOri.Opposite, Sel) == true)
									iNumAdded++;
							}
							else
							{
								if (CheckAndAddSelection(L, ESectionOri.Opposite, Sel) == true)
									iNumAdded++;
								if (CheckAndAddSelection(L, ESectionOri.Direct, Sel) == true)
									iNumAdded++;
							}
						}
				}
			}
			if (MPt.m_iProfID == 1)
			{
				C = m_BotProfile.GetContourByID(MPt.m_iContourInd);
				if (C.m_MPtLinks == null)
					return 0;
				foreach (CMPtLink L in C.m_MPtLinks)
				{
					if (L.m_BotPt == MPt)
						if (L.RunBurnHint == null)
						{
							if (bDirectFirst)
							{
								if (CheckAndAddSelection(L, ESectionOri.Direct, Sel) == true)
									iNumAdded++;
								if (CheckAndAddSelection(L, ESectionOri.Opposite, Sel) == true)
									iNumAdded++;
							}
							else
							{
								if (CheckAndAddSelection(L, ESectionOri.Opposite, Sel) == true)
									iNumAdded++;
								if (CheckAndAddSelection(L, ESectionOri.Direct, Sel) == true)
									iNumAdded++;
							}
						}
				}
			}
			return iNumAdded;
		}
		/// <summary>
		/// Lists links at this point with both hint slots empty that are neither the start nor the
		/// end link of any section on their top contour. Records use ESectionOri.Unused, since a
		/// run hint has no direction.
		/// </summary>
		public int	GenRunHintSelectionList(CMatchPoint MPt, CSelector Sel)
		{
			int			iNumAdded = 0;
			bool		bAddCandidate;
			CCustom2DContour	C;
			if (MPt.m_iProfID == 0)
			{
				C = m_TopProfile.GetContourByID(MPt.m_iContourInd);
				if (C.m_MPtLinks == null)
					return 0;
				foreach (CMPtLink L in C.m_MPtLinks)
				{
					// For a bottom point, sections are looked up through the link's top contour
					// ID, because sections are kept per top contour.
					if (L.m_TopPt == MPt)
					{
						// omit if this Link is currently the part of a Section
						List<CBurnSection>	lSect = m_BurnOrder.GetContourSections(L.m_TopPt.m_iContourInd);
						bAddCandidate = false;
						// The flag is set when the link is a section boundary, and such links are
						// left out of the list.
						foreach (CBurnSection BS in lSect)
						{
							if (BS.m_StartLink == L)
								bAddCandidate = true;
							if (BS.m_EndLink == L)
								bAddCandidate = true;
						}
						
						// A link with any hint in either slot is also left out.
						if (L.m_BHFwd == null && L.m_BHBack == null && bAddCandidate == false)
						{
							CSelectRec	SelRec = new CSelectRec(L, ESectionOri.Unused);
							Sel.AddSelRec(SelRec);
							iNumAdded++;
						}
					}
				}
			}
			if (MPt.m_iProfID == 1)
			{
				C = m_BotProfile.GetContourByID(MPt.m_iContourInd);
				if (C.m_MPtLinks == null)
					return 0;
				foreach (CMPtLink L in C.m_MPtLinks)
				{
					if (L.m_BotPt == MPt)
					{
						// omit if this Link is currently the part of a Section
						List<CBurnSection>	lSect = m_BurnOrder.GetContourSections(L.m_TopPt.m_iContourInd);
						bAddCandidate = false;
						foreach (CBurnSection BS in lSect)
						{
							if (BS.m_StartLink == L)
								bAddCandidate = true;
							if (BS.m_EndLink == L)
								bAddCandidate = true;
						}
						
						if (L.m_BHFwd == null && L.m_BHBack == null && bAddCandidate == false)
						{
							CSelectRec	SelRec = new CSelectRec(L, ESectionOri.Unused);
							Sel.AddSelRec(SelRec);
							iNumAdded++;
						}
					}
				}
			}
			return iNumAdded;
		}
		/// <summary>
		/// Adds one record per filled hint slot on links whose endpoint is this point, Direct
		/// before Opposite, and returns how many were added.
		/// </summary>
		public int	GenExistingHintSelectionList(CMatchPoint MPt, CSelector Sel)
		{
			int			iNumAdded = 0;
			List<CMPtLink>		lLinks;
			if (MPt.m_iProfID == 0)
			{
				lLinks = m_TopProfile.GetContourByID(MPt.m_iContourInd).m_MPtLinks;
				if (lLinks == null)
					return 0;
				foreach (CMPtLink L in lLinks)
				{
					if (L.m_TopPt == MPt)
					{
						if (L.m_BHFwd != null)
						{
							CSelectRec	SelRec = new CSelectRec(L, ESectionOri.Direct);
							Sel.AddSelRec(SelRec);
							iNumAdded++;
						}
						if (L.m_BHBack != null)
						{
							CSelectRec	SelRec = new CSelectRec(L, ESectionOri.Opposite);
							Sel.AddSelRec(SelRec);
							iNumAdded++;
						}
					}
				}
			}
			if (MPt.m_iProfID == 1)
			{
				lLinks = m_BotProfile.GetContourByID(MPt.m_iContourInd).m_MPtLinks;
				if (lLinks == null)
					return 0;
				foreach (CMPtLink L in lLinks)
				{
					if (L.m_BotPt == MPt)
					{
						if (L.m_BHFwd != null)
						{
							CSelectRec	SelRec = new CSelectRec(L, ESectionOri.Direct);
							Sel.AddSelRec(SelRec);
							iNumAdded++;
						}
						if (L.m_BHBack != null)
						{
							CSelectRec	SelRec = new CSelectRec(L, ESectionOri.Opposite);
							Sel.AddSelRec(SelRec);
							iNumAdded++;
						}
					}
				}
			}
			return iNumAdded;
		}
		/// <summary>
		/// Inserts default sections for a linked top contour at iPos, one after another. With no
		/// terminating hints, one section covers the whole contour from link 0 back to itself. With
		/// terminators, each section runs from one terminator to the next around the contour.
		/// </summary>
		private void	GenDefaultBurnSections(CCustom2DContour CTop, int iPos)
		{
			// csak linkelt konturra lehet generalni
			if (CTop.IsLinked() == false)
				return;
			// The search starts at index 0, so the first section begins at the first terminator in
			// list order.
			int			iStartInd = GetNextSectionLinkInd(CTop, 0);
			if (iStartInd < 0)
			{	// nincs szakasz lezaro hint, egyetlen szakasz a teljes konturra
				// A start equal to the end means the section runs once around the contour.
				CBurnSection	B = new CBurnSection(this);
				B.m_StartLink = CTop.m_MPtLinks[0];
				B.m_EndLink   = B.m_StartLink;
				m_BurnOrder.Insert(iPos, B);
				return;
			}

			// With terminators at links 1 and 3 out of 5, this makes section 1→3 and then 3→1. A
			// single terminator at k makes one section k→k.
			CMPtLink		FirstL = CTop.m_MPtLinks[iStartInd];
			CMPtLink		L = FirstL;
			CMPtLink		PrevL;
			do
			{
				PrevL = L;
				iStartInd++;
				if (iStartInd >= CTop.m_MPtLinks.Count)
					iStartInd = 0;
				// A terminator was found above, so this search always finds one and never returns
				// -1.
				iStartInd = GetNextSectionLinkInd(CTop, iStartInd);
				L = CTop.m_MPtLinks[iStartInd];
				CBurnSection	B = new CBurnSection(this);
				B.m_StartLink = PrevL;
				B.m_EndLink   = L;
				m_BurnOrder.Insert(iPos, B);
				iPos++;
			} while (L != FirstL);
		}
		/// <summary>
		/// Rebuilds the burn order from scratch: every hole's default sections in hole order, then
		/// the outline's at the end. Unlinked contours add nothing.
		/// </summary>
		public void	GenBurnOrder()
		{
			m_BurnOrder.Clear();
			// a generalas a belso konturokkal kezdodik. 
			for (int iProf = 0; iProf < m_TopProfile.m_Holes.Count; iProf++)
				GenDefaultBurnSections(m_TopProfile.GetContourByID(iProf), m_BurnOrder.Count);
			// a kulso kontura csak az vegen generalodik
			GenDefaultBurnSections(m_TopProfile.m_Outline as CCustom2DContour, m_BurnOrder.Count);
		}
		/// <summary>
		/// Always returns true; no section is inspected.
		/// </summary>
		public bool CheckBurnSections()
		{
			return true;
		}
		public EBurnHintUpdateAction	AnalyzeAddBurnHint(CSelectRec Place, out int iInd)
		{
			iInd = -1;
			if (Place.m_eDir == ESectionOri.Direct && Place.m_Link.m_BHBack != null)
				return EBurnHintUpdateAction.None;
			if (Place.m_eDir == ESectionOri.Opposite && Place.m_Link.m_BHFwd != null)
				return EBurnHintUpdateAction.None;
			List<CBurnSection>	lSectionList = m_BurnOrder.GetContourSections(Place.m_Link.m_TopPt.m_iContourInd);
			if (lSectionList.Count == 0)
			{
				if (Place.m_Link.m_TopPt.m_iContourInd == -1)	// outer
				{
					iInd = m_BurnOrder.Count;
					return EBurnHintUpdateAction.Add;
				}
				else											// hole
				{
					iInd = m_BurnOrder.GetOutlinePos();
					return EBurnHintUpdateAction.Add;
				}
			}
			// A single section covers the whole contour, so the link must lie inside it.
			if (lSectionList.Count == 1)
			{
				iInd = m_BurnOrder.IndexOf(lSectionList[0]);
				if (lSectionList[0].IsAutoGenerated())
					return EBurnHintUpdateAction.Replace;
				else					// Split existing section into two
					return EBurnHintUpdateAction.Split;
			}
			// The first section that reports the link as contained is the one that gets split.
			foreach (CBurnSection CurSec in lSectionList)
			{
				if (CurSec.ContainsLink(Place.m_Link))
				{
					iInd = m_BurnOrder.IndexOf(CurSec);
					return EBurnHintUpdateAction.Split;
				}
			}
			// Reached when no section contains the link; a new one-link section is appended at the
			// end.
			iInd = m_BurnOrder.Count;
			return EBurnHintUpdateAction.Add;
		}
		/// <summary>
		/// Applies the action chosen by AnalyzeAddBurnHint at iSectionInd. Add and Replace put in a
		/// section that starts and ends at the hinted link.
		/// </summary>
		public void	UpdateBurnOrder_HintAdded(CSelectRec Place, EBurnHintUpdateAction eAction, int iSectionInd)
		{
			CBurnSection	S;
			switch (eAction)
			{
				case EBurnHintUpdateAction.Add:
					S = new CBurnSection(this);
					S.m_StartLink = Place.m_Link;
					S.m_EndLink = Place.m_Link;
					m_BurnOrder.Insert(iSectionInd, S);
					break;
				case EBurnHintUpdateAction.Replace:
					S = new CBurnSection(this);
					S.m_StartLink = Place.m_Link;
					S.m_EndLink = Place.m_Link;
					m_BurnOrder.Replace(iSectionInd, S);
					break;
				// Before the split, the old section runs from A to B. After it, the new section
				// runs from the link to B and is inserted at the old index, ahead of the old
				// section, which now runs from A to the link.
				case EBurnHintUpdateAction.Split:
					S = new CBurnSection(this);
					S.m_StartLink = Place.m_Link;
					S.m_EndLink = m_BurnOrder[iSectionInd].m_EndLink;
					m_BurnOrder[iSectionInd].m_EndLink = Place.m_Link;
					m_BurnOrder[iSectionInd].Invalidate();
					// The insert moves the shortened section to iSectionInd+1, so it must come
					// after the edits made through the old index.
					m_BurnOrder.Insert(iSectionInd, S);
					m_BurnOrder.UpdateSections();
					break;
				case EBurnHintUpdateAction.None:
					break;
			}
		}
		/// <summary>
		/// Works out whether deleting a hint should merge two sections. Only terminating hints
		/// matter. A link that also holds the opposite-direction hint stays a boundary, and a
		/// contour with a single section has nothing to merge with.
		/// </summary>
		public EBurnHintUpdateAction	AnalyzeDeleteBurnHint(CSelectRec Place, out int iInd1, out int iInd2)
		{
			CBurnHint	Hint = Place.Hint;
			iInd1 = -1;
			iInd2 = -1;
			if (Hint.IsSectionTerminator() == false)
				return EBurnHintUpdateAction.None;
			// When both slots are filled, deleting one still leaves a terminator on the link.
			if (Place.m_Link.m_BHFwd != null && Place.m_Link.m_BHBack != null)
				return EBurnHintUpdateAction.None;
			List<CBurnSection>	lSectionList = m_BurnOrder.GetContourSections(Place.m_Link.m_TopPt.m_iContourInd);
			if (lSectionList.Count == 1)
				return EBurnHintUpdateAction.None;
			// iInd1 is the section ending at the link and iInd2 the one starting there; both must
			// exist to merge.
			foreach (CBurnSection CurSec in lSectionList)
			{
				if (CurSec.m_EndLink == Place.m_Link)
					iInd1 = m_BurnOrder.IndexOf(CurSec);
				if (CurSec.m_StartLink == Place.m_Link)
					iInd2 = m_BurnOrder.IndexOf(CurSec);
			}
			if (iInd1 >= 0 && iInd2 >= 0)
				return EBurnHintUpdateAction.Merge;
			return EBurnHintUpdateAction.None;
		}
		/// <summary>
		/// For Merge, joins the two sections that meet at the link and removes one of them. Other
		/// actions change nothing.
		/// </summary>
		public void	UpdateBurnOrder_HintDeleted(CSelectRec Place, EBurnHintUpdateAction eAction, int iSect1Ind, int iSect2Ind)
		{
			CBurnSection	Sect1, Sect2;
			switch (eAction)
			{
				case EBurnHintUpdateAction.Merge:
					Sect1 = m_BurnOrder[iSect1Ind];
					Sect2 = m_BurnOrder[iSect2Ind];
					// When the second section runs Opposite and the first is not Direct, the
					// second takes the first's start and the first is removed. Otherwise the first
					// takes the second's end.
					if (Sect2.Direction == ESectionOri.Opposite && Sect1.Direction != ESectionOri.Direct)
					{
						Sect2.m_StartLink = Sect1.m_StartLink;
						m_BurnOrder.RemoveAt(iSect1Ind);
						Sect2.Invalidate();
					}
					else
					{
						// Removing by index is fine here because only one removal happens per
						// call.
						Sect1.m_EndLink = Sect2.m_EndLink;
						m_BurnOrder.RemoveAt(iSect2Ind);
						Sect1.Invalidate();
					}
					break;
				case EBurnHintUpdateAction.None:
					break;
			}
		}
		/// <summary>
		/// True only when both planes have the same hole count, the top outline is linked to the
		/// bottom outline and every top hole has some partner.
		/// </summary>
		public bool	AreAllContoursLinked()
		{
			int i;
			if (m_TopProfile.m_Holes.Count != m_BotProfile.m_Holes.Count)
				return false;
			// The outline must pair with ID -1, the bottom outline, and not with a hole.
			i = (m_TopProfile.m_Outline as CCustom2DContour).GetLinkContourID();
			if (i == int.MinValue)
				return false;
			if (i != -1)
				return false;
			// Holes only need some partner here; CanLink already keeps hole partners one to one.
			foreach (C2DContour C in m_TopProfile.m_Holes)
			{
				i = (C as CCustom2DContour).GetLinkContourID();
				if (i == int.MinValue)
					return false;
			}
			
			return true;
		}
		/// <summary>
		/// Builds flat OpenGL surfaces for both planes from the contours' approximation lists, so
		/// Approximate or SimpleApproximate must run first. The tessellated profiles' segments are
		/// replaced by the approximations and their holes are rebuilt on every call.
		/// </summary>
		public void Tesselate(CEditContext EC)
		{
			C2DTesselator		T = new C2DTesselator();
			// Outline and holes are both taken from m_Approx, so the surface follows the sampled
			// shape at m_dMaxDelta.
			m_TopTessProf.m_Outline.m_Segs = m_TopProfile.Outline.m_Approx;
			m_TopTessProf.m_Holes.Clear();
			foreach (C2DContour C in m_TopProfile.m_Holes)
			{
				C2DContour newC = new C2DContour();
				newC.m_Segs = (C as CCustom2DContour).m_Approx;
				m_TopTessProf.m_Holes.Add(newC);
			}
			m_TopSurface = T.TesselatePolygon(m_TopTessProf);
			// Both planes get the normal (0,0,1), including the bottom plane.
			m_TopSurface.SetNormal(0, 0, 1);
			// Colour bytes are divided by 255 to map them into OpenGL's 0..1 range.
			m_TopSurface.SetColor(EC.clTop.R / 255.0f, EC.clTop.G / 255.0f, EC.clTop.B / 255.0f, 1.0f);
			m_BotTessProf.m_Outline.m_Segs = m_BotProfile.Outline.m_Approx;
			m_BotTessProf.m_Holes.Clear();
			foreach (C2DContour C in m_BotProfile.m_Holes)
			{
				C2DContour newC = new C2DContour();
				newC.m_Segs = (C as CCustom2DContour).m_Approx;
				m_BotTessProf.m_Holes.Add(newC);
			}
			m_BotSurface = T.TesselatePolygon(m_BotTessProf);
			m_BotSurface.SetNormal(0, 0, 1);
			m_BotSurface.SetColor(EC.clBottom.R / 255.0f, EC.clBottom.G / 255.0f, EC.clBottom.B / 255.0f, 1.0f);
		}

		/// <summary>
		/// Draws the wire wall between each linked contour pair as smooth one-pixel lines, top at z
		/// 0 and bottom at -m_dThick, inside one glBegin/glEnd pair.
		/// </summary>
		public void	DrawWiredWrap()
		{
			OGL.glEnable(OGL.GL_LINE_SMOOTH);
			OGL.glHint(OGL.GL_LINE_SMOOTH_HINT,OGL.GL_NICEST);
			OGL.glLineWidth(1.0f);
			OGL.glBegin(OGL.GL_LINES);
			// Only contours whose partner lookup returns a contour are drawn, so unlinked contours
			// draw nothing.
			for (int iTop = -1; iTop < m_TopProfile.m_Holes.Count; iTop++)
			{
				CCustom2DContour	TopC = m_TopProfile.GetContourByID(iTop);
				int					iLinked = TopC.GetLinkContourID();
				CCustom2DContour	BotC = m_BotProfile.GetContourByID(iLinked);
				if (BotC != null)
					TopC.DrawWireWrap(0, BotC, -m_dThick);
			}
			OGL.glEnd();
			OGL.glDisable(OGL.GL_LINE_SMOOTH);
		}
		/// <summary>
		/// Draws the filled wall for every linked pair inside one glBegin with quads. Each contour
		/// returns a primitive type that is passed to the next contour, but the glBegin mode stays
		/// GL_QUADS.
		/// </summary>
		public void	DrawWrap()
		{
			uint	glDType = OGL.GL_QUADS;

			OGL.glBegin(glDType);
			for (int iTop = -1; iTop < m_TopProfile.m_Holes.Count; iTop++)
			{
				CCustom2DContour	TopC = m_TopProfile.GetContourByID(iTop);
				int					iLinked = TopC.GetLinkContourID();
				CCustom2DContour	BotC = m_BotProfile.GetContourByID(iLinked);
				// glDType is handed on from one contour to the next and is not used after the
				// loop.
				if (BotC != null)
					glDType = TopC.DrawWrap(0, BotC, -m_dThick, glDType);
			}
			OGL.glEnd();
		}
	}
}
