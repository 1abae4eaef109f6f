// Stand-in for WMI (Windows Management Instrumentation): one object read from the WMI_DEVICES file.
using System.Collections.Generic;

namespace System.Management
{
	public class ManagementObject
	{
		private string className;
		internal Dictionary<string, string> Properties = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		internal ManagementObject(string className)
		{
			this.className = className;
		}

		internal bool IsOf(string name)
		{
			return string.Equals(className, name, StringComparison.OrdinalIgnoreCase);
		}

		// A property's value, or null where the object has no such property.
		public object this[string propertyName]
		{
			get
			{
				string value;
				return Properties.TryGetValue(propertyName, out value) ? value : null;
			}
		}
	}
}
