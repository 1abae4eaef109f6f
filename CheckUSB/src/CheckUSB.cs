using System;
using System.IO;
using System.Collections;
using System.Management;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

namespace CheckUSB
{
	public class Main_Load
	{

		public ArrayList Cod_PNP;
		public ArrayList USBMSD;
		public ArrayList Drive;

		public Main_Load()
		{
			Cod_PNP = new ArrayList();
			Drive = new ArrayList();
		}
	}

	public class Load_PNP
	{
		public string Cod_PNP;

		public Load_PNP(string Cod_PNP)
		{
			this.Cod_PNP = Cod_PNP;
		}
	}

	public class Load_Drive
	{
		public string Drive;

		public Load_Drive(string Drive)
		{
			this.Drive = Drive;
		}
	}


	public class USBUtility
	{
		
		// Fixed Key & Vector.
		private byte[] Key = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
		private byte[] IV = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };


		public USBUtility()
		{
		
		}

		
	
		// This function loads the PNP of all the USB Drives Attached
		public Main_Load Load_PNPs()
		{
			try
			{
				Main_Load objMain_Load = new Main_Load();
				objMain_Load.USBMSD = new ArrayList();
				
				// Collect the USB Storage devices IDs
				string strPNPdeviceid ="";
				string strPNPdeviceidFinal ="";
				string strPNPdeviceidSub ="";

				// TO COLLECT THE PNP OF ALL STORAGE DEVICES ONLY,
				// Get the All the Win32_DiskDrives & get the 
				// associated disk partitions & their logical disks.
				ManagementObjectSearcher objectSearcher = new ManagementObjectSearcher(" Select * from Win32_PnPEntity ");
				string sDeviceID;
				ManagementObjectCollection deviceCollection = objectSearcher.Get();

				foreach(ManagementObject pnpDevice in deviceCollection)
				{
					sDeviceID = pnpDevice["DeviceID"].ToString();

					if(sDeviceID.IndexOf("\\") >= 0 )
					
					{
						sDeviceID = sDeviceID.Substring(sDeviceID.LastIndexOf("\\")+1);
					}
					
					if(sDeviceID.IndexOf("&") >= 0)
						sDeviceID = sDeviceID.Substring(0,sDeviceID.LastIndexOf("&"));

					objMain_Load.USBMSD.Add(sDeviceID);
				}

				objectSearcher = new ManagementObjectSearcher("select * from Win32_DiskDrive where InterfaceType='USB'");
				deviceCollection = objectSearcher.Get();

				foreach (ManagementObject usbDevice in deviceCollection)
				{
					foreach(ManagementObject partition in new ManagementObjectSearcher("ASSOCIATORS OF {Win32_DiskDrive.DeviceID='" + usbDevice["DeviceID"] + "'} WHERE AssocClass = Win32_DiskDriveToDiskPartition").Get())
					{
							
						foreach(ManagementObject logicalDisk in new ManagementObjectSearcher("ASSOCIATORS OF {Win32_DiskPartition.DeviceID='" + partition["DeviceID"] + @"'} WHERE AssocClass = Win32_LogicalDiskToPartition").Get())
						{
							
							strPNPdeviceid = usbDevice["PNPDeviceID"].ToString();
							
							strPNPdeviceidFinal = strPNPdeviceid.Substring(0,strPNPdeviceid.LastIndexOf("&"));

							strPNPdeviceidSub = strPNPdeviceidFinal.Substring(strPNPdeviceidFinal.LastIndexOf("\\")+1);

									
							int intPNPdeviceidFind = strPNPdeviceidSub.IndexOf("&",0,strPNPdeviceidSub.Length);

							if(intPNPdeviceidFind > 0)
							{
								objMain_Load.Cod_PNP.Add(strPNPdeviceidFinal.Substring(0,strPNPdeviceidFinal.LastIndexOf("\\")));
								objMain_Load.Drive.Add(logicalDisk["Name"]);
							}
							else
							{
								objMain_Load.Cod_PNP.Add(strPNPdeviceidFinal);
								objMain_Load.Drive.Add(logicalDisk["Name"]);
							}
							
						}
					}
				}

				
				return objMain_Load;
			}
			catch(Exception err)
			{
				throw err;
			}
		}

		

		// This function Encrypts the PNP of the USB Device plugged in and saves
		// the same using the filename provided.
		public void EncryptPNP(string strPNP, string path, string strFileName)
		{
			try
			{
				
				FileStream FileStream; 
				RijndaelManaged RM = new RijndaelManaged();

				// Encrypt the Key using the fixed key
				ICryptoTransform ICTransform = RM.CreateEncryptor(Key,IV); 

				strFileName = strFileName.Substring(strFileName.LastIndexOf("\\")+1);

				if(path != "")
					FileStream = new FileStream(path + "\\" + strFileName,FileMode.Create);
				else
					FileStream = new FileStream(strFileName,FileMode.Create);

				CryptoStream CryptoStream = new CryptoStream(FileStream, ICTransform, CryptoStreamMode.Write);

				StreamWriter StreamWriter = new StreamWriter(CryptoStream);

				// Save the Encrypted PNP to the file
				StreamWriter.WriteLine(strPNP);

				StreamWriter.Close();
				CryptoStream.Close();
				FileStream.Close();

			}
			catch(Exception Err)
			{
				throw Err;
			}
		}

		// Used to decrypt the encrypted file, which contains the PNP
		public string DecryptPNP(string path, string fileName)
		{
			try
			{

			
				FileStream FileStream;
				RijndaelManaged RM = new RijndaelManaged();
				ICryptoTransform ICTransform = RM.CreateDecryptor(Key,IV);

				fileName = fileName.Substring(fileName.LastIndexOf("\\")+1);

				// Open the encrypted key file
				if(path != "")
					FileStream = new FileStream(path + "\\" + fileName,FileMode.Open);
				else
					FileStream = new FileStream(fileName,FileMode.Open);

				CryptoStream CryptoStream = new CryptoStream(FileStream, ICTransform, CryptoStreamMode.Read);

				StreamReader StreamReader = new StreamReader(CryptoStream);

				// Read the PNP in the file
				string sPNP = StreamReader.ReadToEnd();

				StreamReader.Close();
				CryptoStream.Close();
				FileStream.Close();

				return sPNP;
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}


		// This function puts the USB Device PNP Checking logic together
		public bool ValidateUSB(string path, string fileName, string ApplicationName)
		{
			try
			{

				Main_Load objMain_Load = Load_PNPs();

				bool blnMatch = false;
				
				// Read Key File
				string sPNP = DecryptPNP(path, fileName);

				// Trim off the trailing \r\n
				sPNP = sPNP.Substring(0, sPNP.Length - 2);
				sPNP = sPNP.Replace("\r\n", "");

				// Find a match with list of available PNPs
				for (int i=0; i<objMain_Load.Cod_PNP.Count; i++)
				{
					string s = objMain_Load.Cod_PNP[i].ToString();
					s = s + ApplicationName;
					if (sPNP.CompareTo(s) == 0)
					{
						// Perform success action
						blnMatch = true;
						return blnMatch;
					}
				}

				for (int i=0; i<objMain_Load.USBMSD.Count; i++)
				{
					string s = objMain_Load.USBMSD[i].ToString();
					s = s + ApplicationName;
					sPNP = sPNP.Substring(sPNP.LastIndexOf("\\")+1);
					if(sPNP.CompareTo(s) == 0)
					{
						// Perform success action
						blnMatch = true;
						return blnMatch;
					}
				}

				return blnMatch;
			}
			catch(Exception)
			{
				return false;
			}
		}



		/// <summary>
		/// The following functions are used to generate spu codes on the fly- from the drive letter.
		/// </summary>
		public string GetUSBStickCode(string usbDrive)
		{
			try
			{
				Main_Load sOut = Load_PNPs();

				string inp = "";
				
				for(int i=0; i<sOut.Drive.Count; i++)
					if(sOut.Drive[i].ToString() == usbDrive)
						inp = sOut.Cod_PNP[i].ToString();

				if(inp == "")
					return "";

				return GetUSBStickCodeFromDriveCode(inp);
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.ToString());
				return "";
			}
		}


		public string GetUSBStickCodeFromDriveCode(string usbDriveCode)
		{
			try
			{
				if(usbDriveCode == "")
					return "";

				Load_PNPs();

				char[] charTemp = usbDriveCode.ToCharArray();

				int[] intTemp = new int[charTemp.Length];

				for (int i=0; i<charTemp.Length; i++)
					intTemp[i] = charTemp[i];

				// Extract three codes & append them

				// Least significant 3


				long lResult = 0L;
				string sPNPcode = "";
				for (int i=0; i<intTemp.Length; i++)
					lResult += Convert.ToInt64(intTemp[i]);

				lResult = lResult % 1000L;

				if(lResult < 100L)
				{
					sPNPcode += "0";
					sPNPcode += lResult.ToString();
				}
				else
					sPNPcode += lResult.ToString();

				// From index 17 onward
				long lResult2 = 0L;
				for (int i=17; i<intTemp.Length; i++)
					lResult2 += Convert.ToInt64(intTemp[i]);

				lResult2 = lResult2 % 1000L;

				if(lResult2 < 100L)
				{
					sPNPcode += "0";
					sPNPcode += lResult2.ToString();
				}
				else
					sPNPcode += lResult2.ToString();

				// From index 24 onward
				long lResult3 = 0L;
				for (int i=24; i<intTemp.Length; i++)
					lResult3 += Convert.ToInt64(intTemp[i]);

				lResult3 = lResult3 % 1000L;

				if(lResult3 < 100L)
				{
					sPNPcode += "0";
					sPNPcode += lResult3.ToString();
				}
				else
					sPNPcode += lResult3.ToString();

				return sPNPcode;
				
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.ToString());
				return "";
			}
		}
	}
}
