// Stand-in for WMI (Windows Management Instrumentation), which Mono does not implement.
// The devices come from the text file named by the environment variable WMI_DEVICES, one object
// a line: Class|Property=Value|Property=Value. An association is a line of its association class
// whose Antecedent and Dependent are the DeviceIDs of its two ends. Unset, or no such file: no objects.
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace System.Management
{
	public class ManagementObjectSearcher
	{
		const RegexOptions Options = RegexOptions.IgnoreCase;
		static readonly Regex SelectQuery = new Regex(@"^\s*select\s+\*\s+from\s+(\w+)\s*(?:where\s+(\w+)\s*=\s*'([^']*)'\s*)?$", Options);
		static readonly Regex AssociatorsQuery = new Regex(@"^\s*associators\s+of\s+\{(\w+)\.DeviceID\s*=\s*'([^']*)'\}\s*where\s+AssocClass\s*=\s*(\w+)\s*$", Options);

		private string query;

		public ManagementObjectSearcher(string queryString)
		{
			query = queryString;
		}

		public ManagementObjectCollection Get()
		{
			List<ManagementObject> all = ReadDevices();
			List<ManagementObject> found = new List<ManagementObject>();
			Match select = SelectQuery.Match(query);
			Match associators = AssociatorsQuery.Match(query);
			if (select.Success)
			{
				foreach (ManagementObject obj in all)
					if (obj.IsOf(select.Groups[1].Value)
						&& (!select.Groups[2].Success || (string)obj[select.Groups[2].Value] == select.Groups[3].Value))
						found.Add(obj);
			}
			else if (associators.Success)
			{
				string id = associators.Groups[2].Value;
				foreach (ManagementObject link in all)
				{
					if (!link.IsOf(associators.Groups[3].Value))
						continue;
					string otherEnd = (string)link["Antecedent"] == id ? (string)link["Dependent"]
						: (string)link["Dependent"] == id ? (string)link["Antecedent"] : null;
					if (otherEnd == null)
						continue;
					foreach (ManagementObject obj in all)
						if ((string)obj["DeviceID"] == otherEnd)
							found.Add(obj);
				}
			}
			else
				throw new ArgumentException("Query not answered by the WMI stand-in: " + query);
			return new ManagementObjectCollection(found);
		}

		static List<ManagementObject> ReadDevices()
		{
			List<ManagementObject> objects = new List<ManagementObject>();
			string file = Environment.GetEnvironmentVariable("WMI_DEVICES");
			if (string.IsNullOrEmpty(file) || !File.Exists(file))
				return objects;
			foreach (string line in File.ReadAllLines(file))
			{
				if (line.Trim() == "")
					continue;
				string[] parts = line.Split('|');
				ManagementObject obj = new ManagementObject(parts[0].Trim());
				for (int i = 1; i < parts.Length; i++)
				{
					int eq = parts[i].IndexOf('=');
					if (eq > 0)
						obj.Properties[parts[i].Substring(0, eq)] = parts[i].Substring(eq + 1);
				}
				objects.Add(obj);
			}
			return objects;
		}
	}
}
