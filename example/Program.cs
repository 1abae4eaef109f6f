/*
 * Runs each helper once and prints what it yields: AppLog writes a log that is then printed,
 * cIniFile.Utils converts a date and codes a text both ways, USBUtility lists devices, derives a
 * stick code and round-trips a key file, and Utils.IniFile stores values in an INI file. The date
 * parsed early on and the stick code of E: are written together by WriteUltCode at the end, so
 * those steps must come first.
 */
using System;
using System.IO;
using CheckUSB;
using MatrixRomUtils;

class Program
{
    static void Main()
    {
        // AppLog: a fresh log file, with every message above Info echoed to the console.
        string logFile = Path.Combine(Path.GetTempPath(), "example-log.txt");
        // SetPath removes any log already at that path, as AppLogTests checks, so the printout
        // holds only this run.
        AppLog.SetPath(logFile);
        // The delegate gets the text and priority of each message except Info ones.
        AppLog.SetLogDelegate((text, priority) => Console.WriteLine("delegate " + priority + ": " + text));
        AppLog.ilog("program started");
        AppLog.wlog("disk almost full");
        AppLog.elog("could not open the settings");
        try { throw new InvalidOperationException("sample failure"); }
        catch (Exception ex) { AppLog.exlog(ex); }
        Console.WriteLine("--- " + logFile);
        Console.Write(File.ReadAllText(logFile));

        // cIniFile.Utils: Romanian dates, the reversible coding, MD5.
        DateTime date = cIniFile.Utils.ConvertToDateTimeFromRO("13/12/2026");
        Console.WriteLine("13/12/2026 -> " + date.ToString("yyyy-MM-dd") + " -> " + cIniFile.Utils.ConvertToDateTimeToRO(date));
        string coded = cIniFile.Utils.Encript("Cod 42");
        Console.WriteLine("Encript: " + coded + " Decript: " + cIniFile.Utils.Decript(coded));
        Console.WriteLine("CryptData length: " + cIniFile.Utils.CryptData("parola").Length);

        // CheckUSB: the devices that WMI (here the stand-in, fed by WMI_DEVICES) reports.
        USBUtility usb = new USBUtility();
        Main_Load devices = usb.Load_PNPs();
        Console.WriteLine("Cod_PNP: " + string.Join(", ", devices.Cod_PNP.ToArray()));
        Console.WriteLine("Drive: " + string.Join(", ", devices.Drive.ToArray()));
        Console.WriteLine("USBMSD: " + string.Join(", ", devices.USBMSD.ToArray()));
        string stickCode = usb.GetUSBStickCode("E:");
        Console.WriteLine("stick code of E: " + stickCode);
        string keyFolder = Path.Combine(Path.GetTempPath(), "example-key");
        Directory.CreateDirectory(keyFolder);
        usb.EncryptPNP(@"USBSTOR\DISK&VEN_NONE&PROD_NONE&REV_0.00\NOTATTACHED" + "Example", keyFolder, "key.dat");
        // Write, not WriteLine, because the decrypted text already ends with a newline.
        Console.Write("key file holds: " + usb.DecryptPNP(keyFolder, "key.dat"));
        Console.WriteLine("ValidateUSB: " + usb.ValidateUSB(keyFolder, "key.dat", "Example"));

        // Utils.IniFile: INI values through the profile functions (here the kernel32 stand-in).
        string iniFile = Path.Combine(Path.GetTempPath(), "example.ini");
        // Start from an empty INI; File.Delete does nothing when the file is absent.
        File.Delete(iniFile);
        Utils.IniFile.SetPath(iniFile);
        Utils.IniFile.WriteValue("Connection", "Server", "localhost");
        // With no section given, the value goes under [globals].
        Utils.IniFile.WriteValue("Language", "ro");
        Console.WriteLine("Server=" + Utils.IniFile.ReadValue("Connection", "Server") + " Language=" + Utils.IniFile.ReadValue("Language"));
        // Adds an [UltCod] section with Data, NrRata, CodGenerat and CodCoresp, the date written
        // day first as 13/12/2026.
        Utils.IniFile.WriteUltCode(date, 3, stickCode, "123456789");
        Console.WriteLine("--- " + iniFile);
        Console.Write(File.ReadAllText(iniFile));
    }
}
