// Stand-in of the parts of UnityScript's runtime library (UnityScript.Lang) that the scripts call.
using System.Collections.Generic;

namespace UnityScript.Lang
{
	public class Array
	{
		readonly List<object> items = new List<object>();
		public void Push(object item) { items.Add(item); }

		public object Pop()
		{
			if (items.Count == 0) return null;
			object last = items[items.Count - 1];
			items.RemoveAt(items.Count - 1);
			return last;
		}
	}
}
