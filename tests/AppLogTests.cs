/*
 * Tests AppLog, whose path and delegate are static and so are set anew by each test. The tests
 * check one line per priority with tag, stamp and text, the delegate seeing all but Info, old logs
 * removed by SetPath, and exceptions logged with their stack.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MatrixRomUtils;
using Xunit;

public class AppLogTests
{
    /// <summary>
    /// A fresh folder per test keeps one test's log from deleting or mixing with another's.
    /// </summary>
    static string NewLog()
    {
        string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        Directory.CreateDirectory(dir);
        return Path.Combine(dir, "log.txt");
    }

    [Fact]
    public void EachPriorityWritesItsTagTimeAndTextAndTheDelegateGetsAllButInfo()
    {
        string path = NewLog();
        AppLog.SetPath(path);
        var got = new List<string>();
        AppLog.SetLogDelegate((text, priority) => got.Add(priority + ":" + text));

        AppLog.ilog("i");
        AppLog.wlog("w");
        AppLog.log("s", LogType.Status);
        AppLog.elog("e");
        AppLog.log("h", LogType.ErrorHalt);
        // An empty message adds no line, so six calls give five lines.
        AppLog.log("");
        // Cleared so later tests do not write into this list.
        AppLog.SetLogDelegate(null);

        string[] lines = File.ReadAllLines(path);
        string[] tags = { "[INFO]", "[WARN]", "[STATUS]", "[ERROR]", "[ERRORHALT]" };
        string[] texts = { "i", "w", "s", "e", "h" };
        Assert.Equal(5, lines.Length);
        for (int i = 0; i < 5; i++)
            Assert.Matches("^" + System.Text.RegularExpressions.Regex.Escape(tags[i]) + @"\[.+:\d{1,3}\]--->" + texts[i] + "$", lines[i]);
        Assert.Equal(new[] { "Warn:w", "Status:s", "Error:e", "ErrorHalt:h" }, got);
    }

    [Fact]
    public void SetPathDeletesTheOldLogAndAnEmptyPathWritesNothing()
    {
        string path = NewLog();
        File.WriteAllText(path, "old\n");
        AppLog.SetPath(path);
        Assert.False(File.Exists(path));

        AppLog.SetPath("");
        AppLog.elog("nowhere");
        Assert.False(File.Exists(path));
    }

    [Fact]
    public void ExlogWritesMessageAndStackTraceInOneErrorEntry()
    {
        string path = NewLog();
        AppLog.SetPath(path);
        Exception caught = null;
        try { throw new InvalidOperationException("boom"); }
        catch (Exception ex) { caught = ex; }

        AppLog.exlog(caught);

        string log = File.ReadAllText(path);
        Assert.StartsWith("[ERROR]", log);
        // Message, a space, then the stack trace's first line; TrimEnd drops a carriage return
        // left by CRLF line ends.
        Assert.Contains("--->boom " + caught.StackTrace.Split('\n')[0].TrimEnd('\r'), log);
    }
}
