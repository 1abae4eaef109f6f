/*
 * Tests USBUtility against a WMI device list written to a temporary file named by WMI_DEVICES,
 * which ManagementObjectSearcher reads on every Get. The list holds one IDE disk and two USB
 * sticks, each linked to a drive letter through its partition, plus one device that is not a disk.
 */
using System;
using System.IO;
using System.Text;
using CheckUSB;
using Xunit;

public class USBUtilityTests
{
    const string StickA = @"USBSTOR\DISK&VEN_KINGSTON&PROD_DT&REV_1.00\0019E06B9C85F9A0F7720C1C&0";
    const string StickB = @"USBSTOR\DISK&VEN_GENERIC&PROD_FLASH&REV_1.00\7&2A3B4C5D&0";
    const string Ide = @"IDE\DISKWDC_WD5000AAKX\5&1A2B3C4D&0&0.0.0";

    readonly string dir;

    /// <summary>
    /// Writes disk n as six lines: the PnP entity, the drive, its partition and letter, and the two
    /// associations leading from drive to partition and from partition to letter.
    /// </summary>
    static string Disk(int n, string interfaceType, string pnp, string letter)
    {
        return "Win32_PnPEntity|DeviceID=" + pnp + "\n"
            + "Win32_DiskDrive|DeviceID=\\\\.\\PHYSICALDRIVE" + n + "|InterfaceType=" + interfaceType + "|PNPDeviceID=" + pnp + "\n"
            + "Win32_DiskPartition|DeviceID=Disk #" + n + ", Partition #0\n"
            + "Win32_LogicalDisk|DeviceID=" + letter + "|Name=" + letter + "\n"
            + "Win32_DiskDriveToDiskPartition|Antecedent=\\\\.\\PHYSICALDRIVE" + n + "|Dependent=Disk #" + n + ", Partition #0\n"
            + "Win32_LogicalDiskToPartition|Antecedent=Disk #" + n + ", Partition #0|Dependent=" + letter + "\n";
    }

    public USBUtilityTests()
    {
        dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        Directory.CreateDirectory(dir);
        string devices = Path.Combine(dir, "devices.txt");
        File.WriteAllText(devices, Disk(0, "IDE", Ide, "C:") + Disk(1, "USB", StickA, "E:") + Disk(2, "USB", StickB, "F:")
            + "Win32_PnPEntity|DeviceID=ROOT\\LEGACY_BEEP\\0000\n");
        // Set for the whole process, so every searcher in the test sees this file.
        Environment.SetEnvironmentVariable("WMI_DEVICES", devices);
    }

    [Fact]
    public void LoadPNPsCutsEachUSBDiskCodeByItsSerialAndListsEveryPnPEntity()
    {
        Main_Load loaded = new USBUtility().Load_PNPs();

        // Only USB disks appear; the Kingston code loses its trailing &0, while the generic one
        // loses its whole last segment.
        Assert.Equal(new object[] { @"USBSTOR\DISK&VEN_KINGSTON&PROD_DT&REV_1.00\0019E06B9C85F9A0F7720C1C",
            @"USBSTOR\DISK&VEN_GENERIC&PROD_FLASH&REV_1.00" }, loaded.Cod_PNP.ToArray());
        Assert.Equal(new object[] { "E:", "F:" }, loaded.Drive.ToArray());
        // Each PnP entity, in file order, gives the last segment of its code up to its final &, or
        // the whole segment where it has none.
        Assert.Equal(new object[] { "5&1A2B3C4D&0", "0019E06B9C85F9A0F7720C1C", "7&2A3B4C5D", "0000" }, loaded.USBMSD.ToArray());
    }

    [Fact]
    public void EncryptedKeyFileIsNotPlainTextAndDecryptsToTheText()
    {
        USBUtility usb = new USBUtility();
        usb.EncryptPNP("USBSTOR-KEY-TEXT", dir, "key.dat");

        Assert.DoesNotContain("USBSTOR-KEY-TEXT", Encoding.ASCII.GetString(File.ReadAllBytes(Path.Combine(dir, "key.dat"))));
        Assert.Equal("USBSTOR-KEY-TEXT" + Environment.NewLine, usb.DecryptPNP(dir, "key.dat"));
    }

    [Fact]
    public void ValidateUSBRefusesAKeyForADeviceNotAttachedAndAMissingKeyFile()
    {
        USBUtility usb = new USBUtility();
        usb.EncryptPNP(@"USBSTOR\DISK&VEN_OTHER&PROD_X&REV_1.00\NOTHERE" + "App", dir, "key.dat");

        Assert.False(usb.ValidateUSB(dir, "key.dat", "App"));
        // A missing key file gives false rather than an exception.
        Assert.False(usb.ValidateUSB(dir, "missing.dat", "App"));
    }

    [Fact]
    public void StickCodeIsDerivedFromTheAttachedDrivesPNPCode()
    {
        USBUtility usb = new USBUtility();

        Assert.Equal("560241698", usb.GetUSBStickCode("E:"));
        // A letter with no attached drive and an empty drive code both give an empty code.
        Assert.Equal("", usb.GetUSBStickCode("Z:"));
        Assert.Equal("", usb.GetUSBStickCodeFromDriveCode(""));
    }
}
