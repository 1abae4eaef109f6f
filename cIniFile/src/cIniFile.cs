/*
 * Helpers for a Windows Forms application. Utils converts between DateTime and day/month/year
 * text, turns strings into 4-digit character codes and back, and hashes text with MD5. IniFile
 * reads and writes INI key/value pairs through the Win32 profile functions. It uses one static
 * path shared by every call, set by the constructor or SetPath, so a path must be set before
 * reading or writing. The globals overloads, form-coordinate methods and WriteUltCode all end in
 * the same section/key read and write.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
namespace cIniFile
{ public class Utils
	{
		/// <summary>
		/// Parses text in day/month/year order split on "/", such as the text ConvertToDateTimeToRO
		/// produces. A missing "/" or non-numeric part throws, and so does an out-of-range day or
		/// month when the DateTime is built.
		/// </summary>
		public static DateTime ConvertToDateTimeFromRO(String Data)
		{
			int Zi=Convert.ToInt32(Data.Substring(0,Data.IndexOf("/")));

			Data=Data.Substring(Data.IndexOf("/")+1);
			int Luna=Convert.ToInt32(Data.Substring(0,Data.IndexOf("/")));
			Data=Data.Substring(Data.IndexOf("/")+1);
			int An=Convert.ToInt32(Data);
			return new DateTime(An,Luna,Zi);

			
		}
		public static string ConvertToDateTimeToRO(DateTime Data)
		{
			// Day and month are not zero-padded, so single-digit values give one digit.
			return Data.Day.ToString()+"/"+Data.Month.ToString()+"/"+Data.Year.ToString();
		}

		/// <summary>
		/// Adds 95 to each character code and left-pads it to four digits. For example, 'A' (65)
		/// becomes 160, written "0160". Any exception yields "".
		/// </summary>
		public static string Encript(String str)
		{
			try {
				char[] s=str.ToCharArray();

				string rs="";
				string tmp="";
				for (int i=0;i<s.Length;i++)

				{
					tmp=System.Convert.ToString(s[i]+95);
					while (tmp.Length<4) tmp="0"+tmp;
					rs+=tmp;

				}
				return rs;
			}
			catch(Exception ex)
			{
				return "";

			}

		}
		/// <summary>
		/// Reverses Encript by reading four digits at a time and subtracting 95, so "0160" gives
		/// 'A'. Input whose length is not a multiple of four makes Substring throw, and the method
		/// returns "".
		/// </summary>
		public static string Decript(String str)
		{
			try{
				string rs="";
				for (int i=0;i<str.Length;i+=4)
					rs+=System.Convert.ToChar(System.Convert.ToInt32(str.Substring(i,4))-95);
				return rs;
			}
			catch(Exception ex)
			{
				return "";
			}
		}
		public static string CryptData(string UncryptedData)
		{
			try {
			//Creez obiectul provider

			MD5CryptoServiceProvider prov=new MD5CryptoServiceProvider();
			 // Hashes the bytes of the input in the system default encoding, then maps the 16 hash
			 // bytes back to text with that same encoding.
			 return Encoding.Default.GetString(prov.ComputeHash(Encoding.Default.GetBytes(UncryptedData)));
			 

			}
			catch(Exception ex)
			{
				return "";
			}
		}
		public static string DecryptData(string CryptedData)
		{
			try {
			MD5CryptoServiceProvider prov=new MD5CryptoServiceProvider();
			return prov.Hash.ToString();
				
			}
			catch(Exception ex)
			{
				return "";
			}
		}


	}
}
	namespace Utils
	{
		public class IniFile
		{
			[DllImport("kernel32")]
		
			private static extern long WritePrivateProfileString(
				string section,
				string key,
				string val,
				string filePath);

		
			[DllImport("kernel32")]
		
			private static extern int GetPrivateProfileString(
				string section,
				string key,
				string def,
				StringBuilder retVal,
				int size,
				string filePath);



			/// <summary>
			/// Static, so every IniFile instance and every static call shares this one target file.
			/// </summary>
			public static string path;

			public IniFile(string INIPath)
			{
				path=INIPath;
			}

			public static void SetPath(string _path)
			{
				path=_path;
			}
			/// <summary>
			/// Writes to the file at the shared path.
			/// </summary>
			public static void WriteValue(string Section, string Key, string Value)
			{
			WritePrivateProfileString(Section, Key, Value, path);
			}
			public static void WriteValue(string section, string key, string Value,string file)
			{
				// Swaps in the given file for one write, then restores the previous path so later
				// calls still use it.
				string tmp=path;
				path=file;
				WriteValue(section,key,Value);
				path=tmp;
			}
			public static string ReadValue(string Section , string Key)
		
			{
		
				// Values longer than the 255-character buffer come back truncated. A missing key
				// returns the default "".
				StringBuilder temp = new StringBuilder(255);
		
				GetPrivateProfileString(Section, Key, "", temp, 
		
					255, path);
		
				return temp.ToString();		
		
			} 
		
		
			public static string ReadValue(string section, string key,string file)
		
			{
		
				// Swaps in the given file for one read, then restores the previous path before
				// returning.
				string tmp=path;
				path=file;
				string result=ReadValue(section,key);
				path=tmp;
				return result;
				} 
		
			public static string ReadValue(string key)
			{
				return ReadValue("globals",key);
			}

			public static void WriteValue(string key,string Value)
			{
				WriteValue("globals",key,Value);
			}



			/// <summary>
			/// Stores size, position and window state under a section named after the form.
			/// WindowState is stored as its integer value.
			/// </summary>
			public  static void SaveFormCoords(Form form)
			{
				WriteValue(form.Name,"width",form.Width.ToString());
				WriteValue(form.Name,"height",form.Height.ToString());
				WriteValue(form.Name,"top",form.Top.ToString());
				WriteValue(form.Name,"left",form.Left.ToString());
				WriteValue(form.Name,"WindowState",((int)form.WindowState).ToString());
	
			}
			public static void LoadFormCoords(Form form)
			{
				// Only width is checked. The other keys are assumed to exist, because int.Parse
				// throws on the "" returned for a missing key.
				if (ReadValue(form.Name,"width")=="") return; // nothing saved yet, such as on first launch
				form.Width=int.Parse(ReadValue(form.Name,"width")); 
				form.Height=int.Parse(ReadValue(form.Name,"height"));
				form.Top =int.Parse(ReadValue(form.Name,"top"));
				form.Left=int.Parse(ReadValue(form.Name,"left"));
				form.WindowState=(FormWindowState) int.Parse(ReadValue(form.Name,"WindowState"));
			}

			public static void WriteUltCode(DateTime Data,int NrRata,string GeneratedCode,string InstalationCode)
			{
				// Uses the same day/month/year form as ConvertToDateTimeToRO, so
				// ConvertToDateTimeFromRO can parse the value back.
				WriteValue("UltCod","Data",Data.Day.ToString()+"/"+Data.Month.ToString()+"/"+Data.Year.ToString());
				WriteValue("UltCod","NrRata",NrRata.ToString());
				WriteValue("UltCod","CodGenerat",GeneratedCode);
				WriteValue("UltCod","CodCoresp",InstalationCode);
			}	
		
		}
	}
