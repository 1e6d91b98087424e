/*
 * Checks rules the designer rests on: the 3D vector product and normalization, the burn-order
 * section list and how it follows its table, the 72-byte CDataSezPrvku record, and what AddNewLink
 * refuses. The link test builds its design with T.Design and closes the window in finally, even
 * when an assertion fails.
 */
using System.Data;
using Easy3DDesigner;
using GalnoNix;
using Geometry;

// Rules the designer rests on.
public class RuleTests
{
    static void AssertXyz(double dX, double dY, double dZ, C3DPoint P)
    {
        Assert.Equal(dX, P.dX, 12);
        Assert.Equal(dY, P.dY, 12);
        Assert.Equal(dZ, P.dZ, 12);
    }

    [Fact]
    public void C3DPoint_VectorProduct_WithC3DPoint_AndWithC2DPointAsXY0()
    {
        AssertXyz(-3, 6, -3, new C3DPoint(1, 2, 3).VectorProduct(new C3DPoint(4, 5, 6)));
        // (1,2,3)×(4,5,6) = (2·6−3·5, 3·4−1·6, 1·5−2·4) = (−3,6,−3), and the 2D point counts as
        // (4,5,0), giving (−15,12,−3).
        AssertXyz(-15, 12, -3, new C3DPoint(1, 2, 3).VectorProduct(new C2DPoint(4, 5)));
    }

    [Fact]
    public void C3DPoint_NormAndNormalize_ZeroVectorStaysZero()
    {
        C3DPoint V = new C3DPoint(3, 4, 12);
        // 3,4,12 has norm sqrt(9+16+144) = 13, and Normalize returns that old length while it
        // scales V in place.
        Assert.Equal(13, V.Norm, 12);
        Assert.Equal(13, V.Normalize(), 12);
        AssertXyz(3 / 13.0, 4 / 13.0, 12 / 13.0, V);
        C3DPoint Z = new C3DPoint(0, 0, 0);
        Assert.Equal(0, Z.Normalize());   // a degenerate normal: no NaN
        AssertXyz(0, 0, 0, Z);
    }

    /// <summary>
    /// Builds a section whose start link's top point carries iContour, where -1 marks an outline
    /// section and other values a hole.
    /// </summary>
    static CBurnSection Section(CEasy3DWpc W, int iContour)
        => new CBurnSection(W) { m_StartLink = new CMPtLink(new CMatchPoint { m_iContourInd = iContour }, new CMatchPoint()) };

    [Fact]
    public void SectionList_KeepsOrder_FindsContourSections_ReadsRowsMovedByTheBurnOrderWindow()
    {
        CEasy3DWpc W = new CEasy3DWpc();
        CSectionList L = W.m_BurnOrder;
        CBurnSection O1 = Section(W, -1), O2 = Section(W, -1), H0 = Section(W, 0), H1 = Section(W, 1);
        CBurnSection[] Items() => Enumerable.Range(0, L.Count).Select(i => L[i]).ToArray();

        Assert.Equal(0, L.GetOutlinePos());
        L.Add(O1);
        L.Add(O2);
        L.Insert(0, H1);
        L.Insert(1, H0);
        Assert.Equal(new[] { H1, H0, O1, O2 }, Items());
        Assert.Equal(1, L.IndexOf(H0));
        Assert.Equal(-1, L.IndexOf(Section(W, 0)));
        // The outline position is the index of the first section of contour -1; two hole sections
        // come first here, so it is 2.
        Assert.Equal(2, L.GetOutlinePos());
        Assert.Equal(new[] { O1, O2 }, L.GetContourSections(-1));
        L.RemoveAt(0);
        Assert.Equal(new[] { H0, O1, O2 }, Items());
        Assert.Equal(1, L.GetOutlinePos());

        // BurnOrderForm.MoveRow: a copy of the row goes in, the row goes out (O2 to the front)
        DataRow R = L.m_Sections.Rows[2], N = L.m_Sections.NewRow();
        // ItemArray is copied before RemoveAt because a removed DataRow loses its values; the list
        // then reads its new order from the rows of m_Sections.
        N.ItemArray = R.ItemArray;
        L.m_Sections.Rows.RemoveAt(2);
        L.m_Sections.Rows.InsertAt(N, 0);
        Assert.Equal(new[] { O2, H0, O1 }, Items());
        Assert.Equal(new[] { O2, O1 }, L.GetContourSections(-1));
        Assert.Equal(0, L.GetOutlinePos());
    }

    static long LE64(byte[] B, int iOfs)
    {
        long l = 0;
        // Takes the bytes from the highest offset down, so B[iOfs+7] ends up as the top byte:
        // little-endian.
        for (int i = 7; i >= 0; i--)
            l = (l << 8) | B[iOfs + i];
        return l;
    }

    [Fact]
    public void DataSezPrvku_Writes72ByteLittleEndianRecord_ReadReadsItBack()
    {
        CDataSezPrvku D = new CDataSezPrvku { xr = 1.5, yr = -2.25, kor = 7, typr = -1, var1 = 0xA1B2C3D4, var2 = 5 };
        for (int i = 0; i < 5; i++)
            D.wr[i] = 10 + i;
        MemoryStream S = new MemoryStream();
        Assert.Equal(EWRRResult.OK, D.Write(new BinaryWriter(S)));
        byte[] B = S.ToArray();

        // Seven doubles (xr, yr, wr[0..4]) take 56 bytes, then kor, typr, var1 and var2 take 4
        // bytes each: 56 + 16 = 72.
        Assert.Equal(72, B.Length);
        double[] Dbl = Enumerable.Range(0, 7).Select(i => BitConverter.Int64BitsToDouble(LE64(B, 8 * i))).ToArray();
        Assert.Equal(new[] { 1.5, -2.25, 10, 11, 12, 13, 14 }, Dbl);
        // typr = −1 is FF FF FF FF, and var1 0xA1B2C3D4 is stored low byte first as D4 C3 B2 A1.
        Assert.Equal(new byte[] { 7, 0, 0, 0, 0xFF, 0xFF, 0xFF, 0xFF, 0xD4, 0xC3, 0xB2, 0xA1, 5, 0, 0, 0 }, B.Skip(56));

        CDataSezPrvku E = new CDataSezPrvku();
        Assert.Equal(EWRRResult.OK, E.Read(new BinaryReader(new MemoryStream(B))));
        Assert.Equal((D.xr, D.yr, D.kor, D.typr, D.var1, D.var2), (E.xr, E.yr, E.kor, E.typr, E.var1, E.var2));
        Assert.Equal(D.wr, E.wr);
    }

    [Fact]
    public void DataSezPrvku_Read_EmptyStreamIsEOF_CutOffRecordIsInvalidFileFormat()
    {
        // An empty stream gives EOF, while 40 bytes, fewer than one 72-byte record, give
        // InvalidFileFormat.
        Assert.Equal(EWRRResult.EOF, new CDataSezPrvku().Read(new BinaryReader(new MemoryStream(new byte[0]))));
        Assert.Equal(EWRRResult.InvalidFileFormat, new CDataSezPrvku().Read(new BinaryReader(new MemoryStream(new byte[40]))));
    }

    [Fact]
    public void AddNewLink_RefusesWrongLayerOrKind_DuplicateCrossingAndSecondPartnerContour()
    {
        MainForm F = T.Start();
        try
        {
            // The outlines are linked at 0-0 and 2-2 and hole 0 at 1-1; hole 1 stays unlinked.
            T.Design(F);
            CEasy3DWpc W = F.m_Wpc;
            CCustom2DContour TopO = W.m_TopProfile.Outline, BotO = W.m_BotProfile.Outline;
            int iLinks = TopO.m_MPtLinks.Count;
            Assert.False(W.AddNewLink(BotO.m_MatchPts[1], TopO.m_MatchPts[1]));                         // layers swapped
            Assert.False(W.AddNewLink(TopO.m_MatchPts[1], W.m_BotProfile.Holes(1).m_MatchPts[0]));     // outline to hole
            Assert.False(W.AddNewLink(TopO.m_MatchPts[0], BotO.m_MatchPts[0]));                         // exists
            // Top point 1 lies between linked top points 0 and 2, but bottom point 3 lies past
            // bottom point 2, so the new link would cross link 2-2.
            Assert.False(W.AddNewLink(TopO.m_MatchPts[1], BotO.m_MatchPts[3]));                         // crosses 2-2
            Assert.False(W.AddNewLink(W.m_TopProfile.Holes(0).m_MatchPts[0], W.m_BotProfile.Holes(1).m_MatchPts[0])); // hole 0 has its partner
            Assert.Equal(iLinks, TopO.m_MPtLinks.Count);
            Assert.True(W.AddNewLink(TopO.m_MatchPts[1], BotO.m_MatchPts[1]));
            Assert.Equal(new[] { 0, 1, 2 }, TopO.m_MPtLinks.Select(L => L.m_TopPt.m_iPtInd).OrderBy(i => i));
        }
        finally { T.Quit(F); }
    }
}
