/*
 * Tests Utils.IniFile against a fresh file per test. The tests cover values written, read and
 * replaced, the overloads that take another file, form size and state saved by form name, and the
 * last code record.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Utils;
using Xunit;

public class IniFileTests
{
    readonly string dir;
    readonly string ini;

    /// <summary>
    /// xUnit builds a new instance per test, so each test points the static path at its own empty
    /// folder.
    /// </summary>
    public IniFileTests()
    {
        dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        Directory.CreateDirectory(dir);
        ini = Path.Combine(dir, "settings.ini");
        IniFile.SetPath(ini);
    }

    [Fact]
    public void ValuesAreWrittenReadBackAndReplacedInPlace()
    {
        IniFile.WriteValue("Conn", "Server", "srv1");
        IniFile.WriteValue("Conn", "Port", "1433");
        // Section and key match case-insensitively; the line is replaced where it stands and keeps
        // the first spelling.
        IniFile.WriteValue("conn", "SERVER", "srv2");
        IniFile.WriteValue("User", "jan");

        Assert.Equal("srv2", IniFile.ReadValue("Conn", "server"));
        Assert.Equal("1433", IniFile.ReadValue("Conn", "Port"));
        Assert.Equal("jan", IniFile.ReadValue("globals", "User"));
        Assert.Equal("jan", IniFile.ReadValue("User"));
        // A missing key reads as an empty string.
        Assert.Equal("", IniFile.ReadValue("Conn", "Missing"));
        Assert.Equal(new[] { "[Conn]", "Server=srv2", "Port=1433", "[globals]", "User=jan" }, File.ReadAllLines(ini));
    }

    [Fact]
    public void OverloadsWithAFileUseThatFileAndKeepThePath()
    {
        string other = Path.Combine(dir, "other.ini");
        IniFile.WriteValue("S", "K", "v", other);

        // The overload writes the other file only, leaving both the static path and the default
        // file untouched.
        Assert.Equal(ini, IniFile.path);
        Assert.False(File.Exists(ini));
        Assert.Equal("v", IniFile.ReadValue("S", "K", other));
        Assert.Equal(ini, IniFile.path);
    }

    [Fact]
    public void FormCoordsAreSavedAndLoadedByFormName()
    {
        Form saved = new Form { Name = "MainForm", Width = 640, Height = 480, Top = 30, Left = 40, WindowState = FormWindowState.Minimized };
        IniFile.SaveFormCoords(saved);

        Form loaded = new Form { Name = "MainForm" };
        IniFile.LoadFormCoords(loaded);

        Assert.Equal(new[] { 640, 480, 30, 40 }, new[] { loaded.Width, loaded.Height, loaded.Top, loaded.Left });
        Assert.Equal(FormWindowState.Minimized, loaded.WindowState);

        Form first = new Form { Name = "NeverSaved", Width = 300 };
        IniFile.LoadFormCoords(first);
        // A form with no saved entry keeps its own size.
        Assert.Equal(300, first.Width);
    }

    [Fact]
    public void WriteUltCodeWritesTheLastCodeRecord()
    {
        IniFile.WriteUltCode(new DateTime(2026, 3, 5), 7, "123456789", "987654321");

        // Day and month are written without leading zeros, day first.
        Assert.Equal(new[] { "[UltCod]", "Data=5/3/2026", "NrRata=7", "CodGenerat=123456789", "CodCoresp=987654321" }, File.ReadAllLines(ini));
    }
}
