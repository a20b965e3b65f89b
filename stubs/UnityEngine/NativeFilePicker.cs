// Stand-in for the NativeFilePicker store asset: the phone's file picker returns the file that the PICKED_FILE setting names, or null (cancelled).
using System;

public static class NativeFilePicker
{
    public enum Permission { Denied = 0, Granted = 1, ShouldAsk = 2 }
    public delegate void FilePickedCallback(string path);

    public static string ConvertExtensionToFileType(string extension) => extension == "mp3" ? "audio/mpeg" : "application/octet-stream";

    public static Permission PickFile(FilePickedCallback callback, string allowedFileType)
    {
        string path = Environment.GetEnvironmentVariable("PICKED_FILE");
        callback(string.IsNullOrEmpty(path) ? null : path);
        return Permission.Granted;
    }
}
