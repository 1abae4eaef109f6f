// Stand-in for WMI (Windows Management Instrumentation): the objects a query found.
using System.Collections;
using System.Collections.Generic;

namespace System.Management
{
	public class ManagementObjectCollection : IEnumerable
	{
		private List<ManagementObject> objects;

		internal ManagementObjectCollection(List<ManagementObject> objects)
		{
			this.objects = objects;
		}

		public IEnumerator GetEnumerator()
		{
			return objects.GetEnumerator();
		}
	}
}
