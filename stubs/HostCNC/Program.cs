/*
 * Stands in for the host CNC program, which is not rebuilt here. It creates the two named
 * memory-mapped rings (<base>_SM.dat: designer to host, <base>_MS.dat: host to designer) and the
 * two named events (<base>_SM, <base>_MS) that the designer's CSharedMemoryCommunicator opens, then
 * runs Easy3DDesigner.exe's Main on an STA thread in this process (under Mono named objects are seen
 * only inside one process). A reader thread prints each record the designer sends (rays decoded);
 * console commands send a contour file (profile <file>), an activation (activate), or end (quit);
 * when stdin closes it runs on until the designer ends, and when the designer ends, so does the host.
 * Records: ID byte, 4-byte little-endian length, payload; zero bytes are free space; the writer
 * writes the ID last and keeps the byte after the record zero; the reader zeroes what it takes.
 */
using System;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Reflection;
using System.Threading;

static class HostCNC
{
    const string NameBase = "Easy3DDesigner";
    const uint Size = 1048576;
    const byte IPCC_ACTIVATE = 16, IPCC_PROFILE_DATA = 64, IPCC_UNWRAP_DATA = 65, IPCC_3DWPC_RAYS = 66;
    const int RecLen = 72;                      // one GalnoNix CDataSezPrvku record

    static MemoryMappedFile s_OutFile, s_InFile;  // kept in fields so they live as long as the host
    static MemoryMappedViewAccessor s_Out, s_In; // _MS.dat (we write), _SM.dat (we read)
    static EventWaitHandle s_OutEvt, s_InEvt;   // <base>_MS (we set), <base>_SM (we wait)
    static uint s_Head, s_Tail;                 // private indices, always below Size
    static readonly object s_Lock = new object();

    static int Main(string[] args)
    {
        string exe = Path.GetFullPath(args.Length > 0 ? args[0] : "Easy3DDesigner/bin/Debug/net48/Easy3DDesigner.exe");
        Console.WriteLine("commands: profile <file> | activate | quit");
        s_OutFile = MemoryMappedFile.CreateNew(NameBase + "_MS.dat", Size);
        s_InFile = MemoryMappedFile.CreateNew(NameBase + "_SM.dat", Size);
        s_Out = s_OutFile.CreateViewAccessor(0, Size);
        s_In = s_InFile.CreateViewAccessor(0, Size);
        s_OutEvt = new EventWaitHandle(false, EventResetMode.AutoReset, NameBase + "_MS");
        s_InEvt = new EventWaitHandle(false, EventResetMode.AutoReset, NameBase + "_SM");
        Console.WriteLine("connected: " + NameBase);

        // Stands in for the binding redirects in the designer's .exe.config, which this process
        // does not read: an assembly not found by its exact version is taken from the designer's folder.
        AppDomain.CurrentDomain.AssemblyResolve += (s, e) =>
        {
            string f = Path.Combine(Path.GetDirectoryName(exe), new AssemblyName(e.Name).Name + ".dll");
            return File.Exists(f) ? Assembly.LoadFrom(f) : null;
        };
        new Thread(ReadLoop) { IsBackground = true, Name = "host reader" }.Start();
        var designer = new Thread(() =>
        {
            int rc = 0;
            try
            {
                MethodInfo ep = Assembly.LoadFrom(exe).EntryPoint;
                object r = ep.Invoke(null, ep.GetParameters().Length == 0 ? null : new object[] { new string[0] });
                if (r is int i) rc = i;
            }
            catch (Exception e) { Console.WriteLine("designer failed: " + (e.InnerException ?? e)); rc = 1; }
            Console.WriteLine("designer ended");
            Environment.Exit(rc);
        }) { IsBackground = true, Name = "designer" };
        designer.SetApartmentState(ApartmentState.STA);
        designer.Start();

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            try
            {
                if (line == "quit") break;
                else if (line == "activate") Send(IPCC_ACTIVATE, new byte[0]);
                else if (line.StartsWith("profile ")) Send(IPCC_PROFILE_DATA, File.ReadAllBytes(line.Substring(8).Trim()));
                else if (line.Length > 0) Console.WriteLine("commands: profile <file> | activate | quit");
            }
            catch (Exception e) { Console.WriteLine("error: " + e.Message); }
        }
        if (line == null) designer.Join();     // stdin closed: keep going until the designer ends
        // Under Mono, Environment.Exit runs finalizers of the designer's still open forms (a modal
        // dialog's Dispose then throws), so the host ends the process at once, as a killed host would.
        if (Type.GetType("Mono.Runtime") != null) _exit(0);
        Environment.Exit(0);
        return 0;
    }

    [System.Runtime.InteropServices.DllImport("libc")] static extern void _exit(int code);

    static string IdName(byte id) => id switch
    {
        IPCC_ACTIVATE => "IPCC_ACTIVATE", IPCC_PROFILE_DATA => "IPCC_PROFILE_DATA",
        IPCC_UNWRAP_DATA => "IPCC_UNWRAP_DATA", IPCC_3DWPC_RAYS => "IPCC_3DWPC_RAYS", _ => "unknown",
    };

    /// <summary>Writes one record into the _MS.dat ring and sets the _MS event.</summary>
    static void Send(byte id, byte[] data)
    {
        lock (s_Lock)
        {
            ulong need = (ulong)data.Length + 1 + 4 + 1;   // record plus the zero byte after it
            if (need > Size) { Console.WriteLine("too long for the ring"); return; }
            for (uint i = 0; i < need; i++)
                if (s_Out.ReadByte((s_Head + i) % Size) != 0) { Console.WriteLine("ring full"); return; }
            byte[] len = BitConverter.GetBytes((uint)data.Length);
            for (uint i = 0; i < 4; i++) s_Out.Write((s_Head + 1 + i) % Size, len[i]);
            for (uint i = 0; i < data.Length; i++) s_Out.Write((s_Head + 5 + i) % Size, data[i]);
            Thread.MemoryBarrier();                          // payload before the ID byte
            s_Out.Write(s_Head, id);
            s_Head = (uint)((s_Head + 5 + (ulong)data.Length) % Size);
            s_OutEvt.Set();
            Console.WriteLine($"sent {IdName(id)} ({id}), {data.Length} bytes");
        }
    }

    /// <summary>Takes every record from the _SM.dat ring in order, waking on the _SM event or every 200 ms.</summary>
    static void ReadLoop()
    {
        while (true)
        {
            s_InEvt.WaitOne(200);
            byte id;
            while ((id = s_In.ReadByte(s_Tail)) != 0)
            {
                Thread.MemoryBarrier();
                byte[] lb = new byte[4];
                for (uint i = 0; i < 4; i++) lb[i] = s_In.ReadByte((s_Tail + 1 + i) % Size);
                uint len = BitConverter.ToUInt32(lb, 0);
                if ((ulong)len + 5 > Size) { Console.WriteLine($"bad record: ID {id}, length {len}"); break; }
                byte[] data = new byte[len];
                for (uint i = 0; i < len; i++) data[i] = s_In.ReadByte((s_Tail + 5 + i) % Size);
                for (uint i = 0; i < len + 5; i++) s_In.Write((s_Tail + i) % Size, (byte)0);
                s_Tail = (s_Tail + 5 + len) % Size;
                Print(id, data);
            }
        }
    }

    static void Print(byte id, byte[] data)
    {
        Console.WriteLine($"received {IdName(id)} ({id}), {data.Length} bytes");
        if (id == IPCC_UNWRAP_DATA)
            Console.WriteLine($"  {data.Length / RecLen} records of {RecLen} bytes" + (data.Length % RecLen != 0 ? $", {data.Length % RecLen} bytes left over" : ""));
        else if (id == IPCC_3DWPC_RAYS)
        {
            for (int o = 0; o + RecLen <= data.Length; o += RecLen)
            {
                double W(int k) => BitConverter.ToDouble(data, o + 16 + 8 * k);   // wr[k] after xr, yr
                Console.WriteLine(W(4) == 1e30 ? "  end" : $"  top {W(0):0.###} {W(1):0.###}  bottom {W(2):0.###} {W(3):0.###}  thickness {W(4):0.###}");
            }
            if (data.Length % RecLen != 0) Console.WriteLine($"  {data.Length % RecLen} bytes left over");
        }
    }
}
