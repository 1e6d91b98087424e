namespace OBNELIO
{
    internal static class Program
    {
        /// <summary>
        /// The language code is the first argument ("-en", "en"), or an empty string when none is given.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1(args.Length > 0 ? args[0] : ""));
        }
    }
}
