/*
 * Implements the end of a two-way message channel that opens, rather than creates, two named
 * memory-mapped ring buffers, one per direction, each paired with a named event. The constructor
 * opens objects the host must already have created. SendMsg then appends records of an ID byte, a
 * 4-byte length and the payload to the outgoing ring and sets the transmit event, while PeekMsg,
 * WaitForMsg and DropMessage take records from the incoming ring. Each side keeps only a private
 * index: zero bytes mark free space, so readers zero what they consume and writers only fill
 * zeroed bytes.
 */
using System;
using System.IO.MemoryMappedFiles;
using System.Threading;

namespace IPCommNETSlave
{
    class CSharedMemoryCommunicator
    {
        /// <summary>
        /// A zero byte at the read position means no message is waiting; zeroed bytes are also what
        /// the writer counts as free.
        /// </summary>
        public const byte IPCC_QUEUE_END = 0;
        public const byte IPCC_WRAP_BUF  = 1;

        public const byte IPCC_BUF_LEN = 2;
        public const byte IPCC_NOP     = 3;

        public const byte IPCC_ACTIVATE     = 16;

        public const byte IPCC_PROFILE_DATA = 64;
        public const byte IPCC_UNWRAP_DATA  = 65;
        public const byte IPCC_3DWPC_RAYS   = 66;


        private string                         m_sNameBase;
        /// <summary>
        /// Size of each ring; every index is kept below it by taking it modulo this value.
        /// </summary>
        private uint                           m_dwBufSize;
        private bool                           m_bMaster;
        private MemoryMappedFile               m_OutFile;
        private MemoryMappedFile               m_InFile;
        private MemoryMappedViewAccessor       m_OutBuf;
        private MemoryMappedViewAccessor       m_InBuf;
        /// <summary>
        /// Where the next outgoing ID byte goes. Only this process knows it; the host finds new
        /// records by their non-zero ID bytes.
        /// </summary>
        private uint                           m_dwOutHead;
        private uint                           m_dwInTail;
        private EventWaitHandle                m_TXEvt;
        private EventWaitHandle                m_RXEvt;

        public CSharedMemoryCommunicator(string sNameBase, uint uBufSize)
        {
            m_dwBufSize     = uBufSize;
            m_bMaster       = false;
            m_OutFile       = null;
            m_InFile        = null;
            m_OutBuf        = null;
            m_InBuf         = null;
            m_dwOutHead     = 0;
            m_dwInTail      = 0;
            m_TXEvt         = null;
            m_RXEvt         = null;

            m_sNameBase = sNameBase;

            // OpenExisting throws if the host has not created the named objects yet.
            CreateSlaveCommObjects();

        }

        private bool CreateSlaveCommObjects()
        {
            string sName = string.Format("{0}_SM.dat", m_sNameBase);
            m_OutFile = MemoryMappedFile.OpenExisting(sName, MemoryMappedFileRights.FullControl);
            if (m_OutFile != null)
                m_OutBuf  = m_OutFile.CreateViewAccessor(0, m_dwBufSize);
            sName = string.Format("{0}_MS.dat", m_sNameBase);
            m_InFile  = MemoryMappedFile.OpenExisting(sName, MemoryMappedFileRights.FullControl);
            if (m_InFile != null)
                m_InBuf   = m_InFile.CreateViewAccessor(0, m_dwBufSize);
            sName  = string.Format("{0}_SM", m_sNameBase);
            m_TXEvt = EventWaitHandle.OpenExisting(sName, System.Security.AccessControl.EventWaitHandleRights.Modify | System.Security.AccessControl.EventWaitHandleRights.Synchronize);
            sName  = string.Format("{0}_MS", m_sNameBase);
            m_RXEvt = EventWaitHandle.OpenExisting(sName, System.Security.AccessControl.EventWaitHandleRights.Modify | System.Security.AccessControl.EventWaitHandleRights.Synchronize);
   
            return m_OutFile != null && m_OutBuf != null && m_InFile != null && m_InBuf != null && m_TXEvt != null && m_RXEvt != null;
        }



        public ESMCResult SendMsg(byte ucID, UInt32 dwLen, byte[] aMsg)
        {
            if (m_OutBuf == null || m_TXEvt == null)
                return ESMCResult.NotInitialized;

            // ID byte, 4-byte length, payload, plus one byte: the free-space check also demands
            // that the byte after the record be zero, so every record is followed by an end
            // marker. Example: a 10-byte payload needs 16 free bytes and advances the head by 15.
            UInt32 dwFullLen = dwLen + 1 + 4 + 1;

            if (dwFullLen > m_dwBufSize)
                return ESMCResult.BufTooSmall;

            if (!CheckCycBufFreeSpace(m_OutBuf, m_dwOutHead, dwFullLen))
                return ESMCResult.BufFull;

            // The ID byte is written last because a non-zero ID tells the reader the record is
            // complete.
            SetCycBufRange(BitConverter.GetBytes(dwLen), m_OutBuf, (m_dwOutHead + 1)%m_dwBufSize, 4);
            SetCycBufRange(aMsg, m_OutBuf, (m_dwOutHead + 5) % m_dwBufSize, dwLen);
            m_OutBuf.Write(m_dwOutHead, ucID);

            m_dwOutHead = (m_dwOutHead + 1 + 4 + dwLen) % m_dwBufSize;

            m_TXEvt.Set();

            return ESMCResult.OK;
        }





        /// <summary>
        /// Reads and also removes the next incoming record; returns BufEmpty when the ID at the
        /// tail is zero.
        /// </summary>
        public ESMCResult PeekMsg(out byte ucID, out UInt32 dwLen, out byte[] aMsg)
        {
            if (m_InBuf == null)
            {
                ucID    = 0;
                dwLen   = 0;
                aMsg    = null;
                return ESMCResult.NotInitialized;
            }

            ucID = m_InBuf.ReadByte(m_dwInTail);

            if (ucID == IPCC_QUEUE_END)
            {
                dwLen   = 0;
                aMsg    = null;
                return ESMCResult.BufEmpty;
            }

            dwLen = GetInMsgLen(m_dwInTail);
            // Summed in ulong so a length near UInt32.MaxValue cannot wrap and pass the check;
            // such a record stays in place.
            if ((ulong)dwLen + 1 + 4 > m_dwBufSize)
            {
                dwLen   = 0;
                aMsg    = null;
                return ESMCResult.BufTooSmall;
            }
            aMsg = new byte[dwLen];
            GetCycBufRange(aMsg, m_InBuf, (m_dwInTail + 5) % m_dwBufSize, dwLen);

            // Zeroing the consumed bytes frees them for the host's writer.
            ClearBufRange(m_InBuf, m_dwInTail, dwLen + 1 + 4);

            m_dwInTail = (m_dwInTail + 1 + 4 + dwLen) % m_dwBufSize;
            return ESMCResult.OK;
        }





        public ESMCResult WaitForMsg(out byte ucID, out UInt32 dwLen, out byte[] aMsg, UInt32 dwTimeout)
        {
            if (m_InBuf == null || m_RXEvt == null)
            {
                ucID    = 0;
                dwLen   = 0;
                aMsg    = null;
                return ESMCResult.NotInitialized;
            }

            // Resetting before the first check means a Set by the host after this point wakes the
            // wait, while an earlier record is found by PeekMsg.
            m_RXEvt.Reset();

            ESMCResult Res = PeekMsg(out ucID, out dwLen, out aMsg);

            if (Res != ESMCResult.BufEmpty)
                return Res;

            // UInt32.MaxValue casts to -1, which WaitOne treats as waiting forever.
            bool bRes = m_RXEvt.WaitOne((int)dwTimeout);


            if (bRes)
            {
                m_RXEvt.Reset();
            }


            // Runs whether or not the event fired, so a timeout with nothing new returns BufEmpty.
            return PeekMsg(out ucID, out dwLen, out aMsg);
        }









        public ESMCResult DropMessage()
        {
            if (m_InBuf == null)
                return ESMCResult.NotInitialized;

            if (m_InBuf.ReadByte(m_dwInTail) == IPCC_QUEUE_END)
                return ESMCResult.BufEmpty;

            if ((ulong)GetInMsgLen(m_dwInTail) + 1 + 4 > m_dwBufSize)
                return ESMCResult.BufTooSmall;

            DropMessageNoCheck();

            return ESMCResult.OK;
        }

        /// <summary>
        /// Assumes a non-empty record with a length that fits; DropMessage checks both first.
        /// </summary>
        private void DropMessageNoCheck()
        {
            UInt32 dwLen = GetInMsgLen(m_dwInTail);

            ClearBufRange(m_InBuf, m_dwInTail, dwLen + 1 + 4);
            m_dwInTail = (m_dwInTail + 1 + 4 + dwLen) % m_dwBufSize;
        }






        private UInt32 GetInMsgLen(UInt32 dwStartInd)
        {
            UInt32 dwLen;

            if (dwStartInd + 1 + 4 <= m_dwBufSize) //a bit straightforward normal approach
            {
                dwLen = m_InBuf.ReadUInt32(dwStartInd + 1); 
            }
            else //a bit wrapped around
            {
                // The header crosses the ring end, so each length byte is read with its own
                // wrapped index, and b1 is the lowest byte. Example with size 100 and start 97:
                // the bytes come from 98, 99, 0 and 1.
                dwStartInd++;
                if (dwStartInd >= m_dwBufSize)
                    dwStartInd = 0;
                byte b1 = m_InBuf.ReadByte(dwStartInd);
                dwStartInd++;
                if (dwStartInd >= m_dwBufSize)
                    dwStartInd = 0;
                byte b2 = m_InBuf.ReadByte(dwStartInd);
                dwStartInd++;
                if (dwStartInd >= m_dwBufSize)
                    dwStartInd = 0;
                byte b3 = m_InBuf.ReadByte(dwStartInd);
                dwStartInd++;
                if (dwStartInd >= m_dwBufSize)
                    dwStartInd = 0;
                byte b4 = m_InBuf.ReadByte(dwStartInd);


                dwLen = b4;
                dwLen<<=8;
                dwLen |= b3;
                dwLen<<=8;
                dwLen |= b2;
                dwLen<<=8;
                dwLen |= b1;
            }

            return dwLen;
        }

        private void ClearBufRange(MemoryMappedViewAccessor Buf, UInt32 dwInd, UInt32 dwLen)
        {
            UInt32 uI;
            UInt32 uJ;

            if (dwLen > m_dwBufSize)
                dwLen = m_dwBufSize;

            if (dwInd + dwLen <= m_dwBufSize)
            {
                for (uI = 0; uI < dwLen; uI++)
                {
                    Buf.Write(dwInd, (byte)0);
                    dwInd++;
                }
            }
            else
            {
             // Splits at the ring end: uJ bytes up to it, then the rest from 0. Example with size
             // 100, index 98, length 5: bytes 98 and 99, then 0 to 2.
             uJ = m_dwBufSize - dwInd;
             for (uI = 0; uI < uJ; uI++)
                {
                    Buf.Write(dwInd, (byte)0);
                    dwInd++;
                }

             dwInd = 0;
             for (uI = 0; uI < dwLen - uJ; uI++)
                {
                    Buf.Write(dwInd, (byte)0);
                    dwInd++;
                }
            }
        }

        /// <summary>
        /// Copies dwLen ring bytes from dwInd into aDst in one or two reads, split at the ring end
        /// as in ClearBufRange; lengths over a full ring are clamped.
        /// </summary>
        private void GetCycBufRange(byte[] aDst, MemoryMappedViewAccessor CycBuf, UInt32 dwInd, UInt32 dwLen)
        {
            if (dwLen > m_dwBufSize)
                dwLen = m_dwBufSize;

            if (dwInd + dwLen <= m_dwBufSize)
            {
                CycBuf.ReadArray<byte>(dwInd, aDst, 0, (int)dwLen);
            }
            else
            {
                UInt32 dwFL = m_dwBufSize - dwInd;

                CycBuf.ReadArray<byte>(dwInd, aDst, 0, (int)dwFL);
                CycBuf.ReadArray<byte>(0, aDst, (int)dwFL, (int)(dwLen - dwFL));
            }
         }

        private void SetCycBufRange(byte[] aSrc, MemoryMappedViewAccessor CycBuf, UInt32 dwInd, UInt32 dwLen)
        {
            if (dwLen > m_dwBufSize)
                dwLen = m_dwBufSize;

            if (dwInd + dwLen <= m_dwBufSize)
            {
                CycBuf.WriteArray<byte>(dwInd, aSrc, 0, (int)dwLen);
            }
            else
            {
                UInt32 dwFL = m_dwBufSize - dwInd;

                CycBuf.WriteArray<byte>(dwInd, aSrc, 0, (int)dwFL);
                CycBuf.WriteArray<byte>(0, aSrc, (int)dwFL, (int)(dwLen - dwFL));
            }
        }



        /// <summary>
        /// Reports free space only if every one of the dwReqLen bytes from dwInd, wrapping at the
        /// end, reads as IPCC_QUEUE_END, that is, holds no unread data.
        /// </summary>
        private bool CheckCycBufFreeSpace(MemoryMappedViewAccessor CycBuf, UInt32 dwInd, UInt32 dwReqLen)
        {
            if (dwReqLen > m_dwBufSize)
                return false;

            for (UInt32 uI = 0; uI < dwReqLen; uI++)
            {
                if (CycBuf.ReadByte(dwInd) != IPCC_QUEUE_END)
                    return false;

                dwInd++;
                if (dwInd >= m_dwBufSize)
                    dwInd = 0;
            }

            return true;
        }


    }
}
