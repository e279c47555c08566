// Stand-in for UniFileBrowser (a file dialog asset): the open and save windows ask for the path on standard input.
using System;

public class UniFileBrowser
{
    public static UniFileBrowser use = new UniFileBrowser();

    public string defaultFileName = "";
    Action windowCloseMessage;

    public void SetFileExtensions(string[] extensions) { }
    public void SetFileExtensions(string extension) { }

    /// <summary>Called whenever a window closes, whether a file was chosen or not.</summary>
    public void SendWindowCloseMessage(Action closeMessage) { windowCloseMessage = closeMessage; }

    public void OpenFileWindow(Action<string> fileAction) { AskForFile(fileAction); }
    public void SaveFileWindow(Action<string> fileAction) { AskForFile(fileAction); }

    /// <summary>Prints "file? " and reads one line from standard input: a path is handed to the action, then the window closes; an empty line (or the end of input) cancels, and only the window closes.</summary>
    void AskForFile(Action<string> fileAction)
    {
        Console.Out.WriteLine("file? ");
        Console.Out.Flush();
        string path = Console.In.ReadLine();
        path = path == null ? "" : path.Trim();
        if (path.Length > 0 && fileAction != null) fileAction(path);
        if (windowCloseMessage != null) windowCloseMessage();
    }
}
