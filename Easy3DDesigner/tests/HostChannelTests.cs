/*
 * Tests the designer's shared-memory channel to a host CNC program by playing the host's side
 * here: two memory-mapped rings and two named auto-reset events, one of each per direction. A
 * record is an ID byte, a four-byte length and the payload. The writer puts the ID in last and the
 * reader zeroes each byte it takes, so a nonzero byte at the read position means a whole record
 * waits, and ID 0 reads as empty. The designer's communicator is reached by reflection, through a
 * running main window and its timer or opened directly on a small ring.
 */
using System.IO.MemoryMappedFiles;
using Easy3DDesigner;
using GalnoNix;
using IPCommNETSlave;

// The channel to the host CNC program, with the host's end made here.
public class HostChannelTests
{
    const byte ACTIVATE = 16, PROFILE = 64, UNWRAP = 65, RAYS = 66;
    static readonly Type CommT = typeof(MainForm).Assembly.GetType("IPCommNETSlave.CSharedMemoryCommunicator");

    /// <summary>The host's end: it creates both rings and events, writes to _MS and reads _SM.</summary>
    sealed class Host : IDisposable
    {
        readonly uint m_uSize;
        readonly MemoryMappedFile m_SM, m_MS;
        readonly MemoryMappedViewAccessor m_In, m_Out;
        readonly EventWaitHandle m_SMEvt, m_MSEvt;
        /// <summary>
        /// The host's own read and write cursors, starting at 0; they live only in this object, not
        /// in the shared memory.
        /// </summary>
        uint m_uRead, m_uWrite;

        public Host(string sBase, uint uSize = 1048576)
        {
            m_uSize = uSize;
            // CreateNew fails if a map of that name already exists, which is why windows must
            // release theirs on quit and the ring test uses a unique base name.
            m_SM = MemoryMappedFile.CreateNew(sBase + "_SM.dat", uSize);
            m_MS = MemoryMappedFile.CreateNew(sBase + "_MS.dat", uSize);
            m_In = m_SM.CreateViewAccessor(0, uSize);
            m_Out = m_MS.CreateViewAccessor(0, uSize);
            m_SMEvt = new EventWaitHandle(false, EventResetMode.AutoReset, sBase + "_SM");
            m_MSEvt = new EventWaitHandle(false, EventResetMode.AutoReset, sBase + "_MS");
        }

        public void Send(byte ucID, byte[] Data)
        {
            // The length goes first as four bytes in BitConverter order, then the payload: a
            // 3-byte payload gives 7 bytes here, 8 in the ring with the ID slot.
            byte[] Rec = BitConverter.GetBytes(Data.Length).Concat(Data).ToArray();
            for (uint i = 0; i < Rec.Length; i++)
                m_Out.Write((m_uWrite + 1 + i) % m_uSize, Rec[i]);
            m_Out.Write(m_uWrite, ucID);   // last: the record is complete
            // Advances past the ID and the body: with a 32-byte ring, writing 8 bytes at 28 leaves
            // the cursor at 4.
            m_uWrite = (m_uWrite + 1 + (uint)Rec.Length) % m_uSize;
            m_MSEvt.Set();
        }

        /// <summary>The next record the designer wrote (zeroed after reading), or null.</summary>
        public (byte ID, byte[] Data)? Take()
        {
            // Next reads one byte, zeroes it so the slot reads as free again, and advances with
            // wrap-around.
            byte Next() { uint i = m_uRead; m_uRead = (m_uRead + 1) % m_uSize; byte b = m_In.ReadByte(i); m_In.Write(i, (byte)0); return b; }
            if (m_In.ReadByte(m_uRead) == 0)
                return null;
            byte ucID = Next();
            int iLen = BitConverter.ToInt32(new[] { Next(), Next(), Next(), Next() }, 0);
            return (ucID, Enumerable.Range(0, iLen).Select(i => Next()).ToArray());
        }

        /// <summary>
        /// WaitOne(0) only polls, and on an auto-reset event a true result also clears the signal,
        /// so a second check reads false until the designer sets it again.
        /// </summary>
        public bool TxSignalled => m_SMEvt.WaitOne(0);
        /// <summary>
        /// Scans the whole host-to-designer ring; every byte zero means the designer took and
        /// zeroed all that was sent.
        /// </summary>
        public bool OutEmpty => Enumerable.Range(0, (int)m_uSize).All(i => m_Out.ReadByte(i) == 0);

        public void Dispose()
        {
            foreach (IDisposable D in new IDisposable[] { m_In, m_Out, m_SM, m_MS, m_SMEvt, m_MSEvt })
                D.Dispose();
        }
    }

    static object Open(string sBase, uint uSize) => Activator.CreateInstance(CommT, sBase, uSize);
    static ESMCResult Send(object C, byte ucID, byte[] Data) => (ESMCResult)T.Call(C, "SendMsg", ucID, (uint)Data.Length, Data);
    static ESMCResult Peek(object C, out byte ucID, out byte[] Data)
    {
        // MethodInfo.Invoke writes out arguments back into this array, so the ID and data are read
        // from it after the call; the uint slot is left unread.
        object[] A = { (byte)0, 0u, null };
        ESMCResult eRes = (ESMCResult)CommT.GetMethod("PeekMsg").Invoke(C, A);
        ucID = (byte)A[0];
        Data = (byte[])A[2];
        return eRes;
    }

    /// <summary>
    /// Deterministic payload: seed 0, length 3 gives 1, 8, 15; a negative seed wraps on the byte
    /// cast, e.g. -1 gives 250.
    /// </summary>
    static byte[] Msg(int iLen, int iSeed) => Enumerable.Range(iSeed, iLen).Select(i => (byte)(i * 7 + 1)).ToArray();

    /// <summary>Closes the window; its timer stops and its channel objects go, so the names are free again.</summary>
    static void Quit(MainForm F)
    {
        if (F == null)
            return;
        object C = T.Get(F, "m_Host");
        ((System.Windows.Forms.Timer)T.Get(F, "m_HostTimer"))?.Stop();
        T.Quit(F);
        // Disposed by field name: both buffers, both map files and both events.
        if (C != null)
            foreach (string s in new[] { "m_OutBuf", "m_InBuf", "m_OutFile", "m_InFile", "m_TXEvt", "m_RXEvt" })
                ((IDisposable)T.Get(C, s)).Dispose();
    }

    static ToolStripItem SendItem(MainForm F)
        => ((ToolStripMenuItem)F.MainMenuStrip.Items[0]).DropDownItems.Cast<ToolStripItem>().First(i => i.Text == "Send to &host");

    [Fact]
    public void Start_WithoutHostRunsAlone_WithHostConnectsAndEnablesSendToHost()
    {
        MainForm F = T.Start(), G = null;
        try
        {
            Assert.Null(T.Get(F, "m_Host"));
            Assert.False(SendItem(F).Enabled);
            using (new Host("Easy3DDesigner"))
            {
                G = T.Start();
                Assert.NotNull(T.Get(G, "m_Host"));
                Assert.True(SendItem(G).Enabled);
            }
        }
        finally { Quit(F); Quit(G); }
    }

    [Fact]
    public void HostSendsActivateAndProfile_TimerTakesThem_ProfileLandsInTheChosenLayer()
    {
        MainForm F = null;
        // The host exists before the window starts, so the window finds it; Quit in finally runs
        // before the host is disposed.
        using (Host H = new Host("Easy3DDesigner"))
        try
        {
            F = T.Start();
            H.Send(ACTIVATE, new byte[0]);
            H.Send(PROFILE, T.ContourFile(1));
            // The import dialog is answered with layer 2, the bottom.
            using (T.Dialogs D = new T.Dialogs(T.Layer(2)))
            {
                // The window's timer reads the ring, so messages are pumped for up to 100 rounds
                // of 20 ms, stopping once the bottom profile fills.
                for (int i = 0; i < 100 && F.m_Wpc.m_BotProfile.IsEmpty(); i++)
                {
                    Application.DoEvents();
                    Thread.Sleep(20);
                }
                Assert.Equal(new[] { "ImportProfileDlg" }, D.Seen);
            }
            Assert.True(H.OutEmpty);   // ACTIVATE and the profile consumed
            Assert.True(F.m_Wpc.m_TopProfile.IsEmpty());
            Assert.Equal(100, F.m_Wpc.m_BotProfile.Outline.m_Segs.Max(g => g.StartPt.dX), 6);
            Assert.Equal(2, F.m_Wpc.m_BotProfile.m_Holes.Count);
        }
        finally { Quit(F); }
    }

    static CDataSezPrvku[] Records(byte[] Data)
    {
        Assert.Equal(0, Data.Length % 72);
        BinaryReader R = new BinaryReader(new MemoryStream(Data));
        return Enumerable.Range(0, Data.Length / 72).Select(i => { CDataSezPrvku D = new CDataSezPrvku(); D.Read(R); return D; }).ToArray();
    }

    [Fact]
    public void SendToHost_UnfinishedDesignShowsNotDesignedAndSendsNothing_LinkedDesignSendsRaysThenUnwrap()
    {
        MainForm F = null;
        using (Host H = new Host("Easy3DDesigner"))
        try
        {
            F = T.Start();
            T.Design(F);   // hole 1 unlinked
            string sCaption = null;
            // The message window is answered by reading its caption and clicking OK.
            using (T.Dialogs D = new T.Dialogs(W => { sCaption = ((Control)T.Get(W, "MsgCaptionLab")).Text; T.Click("OKBtn")(W); }))
            {
                SendItem(F).PerformClick();
                Assert.Equal(new[] { "MsgWin" }, D.Seen);
            }
            Assert.Equal("Invalid workpiece design", sCaption);
            Assert.Null(H.Take());
            Assert.False(H.TxSignalled);

            CEasy3DWpc W = F.m_Wpc;
            Assert.True(W.AddNewLink(W.m_TopProfile.Holes(1).m_MatchPts[0], W.m_BotProfile.Holes(1).m_MatchPts[0]));
            W.m_dThick = 12.5;
            F.Rebuild();
            using (T.Dialogs D = new T.Dialogs())
            {
                SendItem(F).PerformClick();
                Assert.Empty(D.Seen);
            }
            Assert.True(H.TxSignalled);

            var Rays = H.Take();
            Assert.Equal(RAYS, Rays.Value.ID);
            CDataSezPrvku[] Rec = Records(Rays.Value.Data);
            // Records with 1e30 in wr[4] mark section ends and the end of the data; the rest are
            // points.
            CDataSezPrvku[] Pts = Rec.Where(r => r.wr[4] != 1e30).ToArray();
            Assert.Equal(1e30, Rec.Last().wr[4]);
            Assert.Equal(W.m_BurnOrder.Count + 1, Rec.Length - Pts.Length);   // one per section, one at the end
            Assert.True(Pts.Length > 12);
            foreach (CDataSezPrvku P in Pts)   // the bottom is the top scaled by 0.8
            {
                // Each point carries the thickness in wr[4], top x and y in wr[0] and wr[1], and
                // bottom x and y in wr[2] and wr[3].
                Assert.Equal(12.5, P.wr[4]);
                Assert.Equal(0.8 * P.wr[0], P.wr[2], 6);
                Assert.Equal(0.8 * P.wr[1], P.wr[3], 6);
            }
            Assert.Contains(Pts, P => P.wr[0] == 100 && P.wr[1] == 50);

            // Unwrap follows the rays, and its payload is byte for byte the shell's own Save
            // output.
            var Unwrap = H.Take();
            Assert.Equal(UNWRAP, Unwrap.Value.ID);
            MemoryStream S = new MemoryStream();
            W.m_Shell.Save(new BinaryWriter(S));
            Assert.True(S.Length > 72);
            Assert.Equal(S.ToArray(), Unwrap.Value.Data);
            Assert.Null(H.Take());
        }
        finally { Quit(F); }
    }

    /// <summary>
    /// Records print as ID:hex, e.g. ID 5 with bytes 1, 8 gives 5:01-08; a missing record prints
    /// none, and a failed peek prints its result name.
    /// </summary>
    static string S(byte ucID, byte[] Data) => ucID + ":" + BitConverter.ToString(Data);
    static string S((byte ID, byte[] Data)? R) => R == null ? "none" : S(R.Value.ID, R.Value.Data);
    static string Peek(object C)
    {
        ESMCResult eRes = Peek(C, out byte ucID, out byte[] Data);
        return eRes == ESMCResult.OK ? S(ucID, Data) : eRes.ToString();
    }

    [Fact]
    public void Ring_MessagesInOrder_WrapAroundEnd_FullWhileHostIsBehind_TooLarge_Empty()
    {
        // A unique base name keeps this ring apart from the one a main window would open.
        string sBase = "HostChannelTests" + Guid.NewGuid().ToString("N");
        using (Host H = new Host(sBase, 32))
        {
            object C = Open(sBase, 32);
            Assert.Equal("BufEmpty", Peek(C));

            // each way, records of 5..13 bytes starting at every ring position: IDs, lengths and
            // payloads straddle the ring end
            for (int i = 0; i < 40; i++)
            {
                // Records are the ID, four length bytes and i % 9 payload bytes, 5 to 13 in all,
                // then an 8-byte one; e.g. i = 8 moves the host's cursor 21 bytes.
                string s1 = S((byte)(100 + i), Msg(i % 9, i)), s2 = S((byte)(200 - i), Msg(3, -i));
                H.Send((byte)(100 + i), Msg(i % 9, i));
                H.Send((byte)(200 - i), Msg(3, -i));
                Assert.Equal(new[] { s1, s2, "BufEmpty" }, new[] { Peek(C), Peek(C), Peek(C) });
                Assert.True(H.OutEmpty);   // the reader zeroed what it took

                Assert.Equal(ESMCResult.OK, Send(C, (byte)(100 + i), Msg(i % 9, i)));
                Assert.Equal(ESMCResult.OK, Send(C, (byte)(200 - i), Msg(3, -i)));
                Assert.Equal(new[] { s1, s2, "none" }, new[] { S(H.Take()), S(H.Take()), S(H.Take()) });
            }

            // 15-byte records: two fit while the host reads none, the third fits after it reads one
            Assert.Equal(ESMCResult.OK, Send(C, 1, Msg(10, 1)));
            Assert.Equal(ESMCResult.OK, Send(C, 2, Msg(10, 2)));
            // BufFull means there is no room while the host lags; it clears once the host takes a
            // record, unlike BufTooSmall below.
            Assert.Equal(ESMCResult.BufFull, Send(C, 3, Msg(10, 3)));
            Assert.Equal(S(1, Msg(10, 1)), S(H.Take()));
            Assert.Equal(ESMCResult.OK, Send(C, 3, Msg(10, 3)));
            Assert.Equal(new[] { S(2, Msg(10, 2)), S(3, Msg(10, 3)), "none" }, new[] { S(H.Take()), S(H.Take()), S(H.Take()) });

            Assert.Equal(ESMCResult.BufTooSmall, Send(C, 4, Msg(27, 4)));   // 27 + 6 > 32
            Assert.Equal(ESMCResult.OK, Send(C, 5, Msg(26, 5)));           // fills the ring exactly
            Assert.Equal(new[] { S(5, Msg(26, 5)), "none" }, new[] { S(H.Take()), S(H.Take()) });
        }
    }
}
