// Stand-in for UnityScript's Array (UnityScript.Lang): made from values, read by index.
namespace UnityScript.Lang
{
	public class Array
	{
		private readonly object[] items;

		public Array(params object[] values)
		{
			items = values;
		}

		public object this[int index]
		{
			get { return items[index]; }
		}
	}
}
