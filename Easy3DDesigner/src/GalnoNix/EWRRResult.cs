namespace GalnoNix
{
    // result of binary write/read (Write/Read Result)
    public enum EWRRResult
    {
        OK = 0,
        EOF,                // clean end at a record boundary
        GenericError,
        InvalidFileFormat,
        FileOpenFailed,
        FileReadError,
        FileWriteError
    }
}
