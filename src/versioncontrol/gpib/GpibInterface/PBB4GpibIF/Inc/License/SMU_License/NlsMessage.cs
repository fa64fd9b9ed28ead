using System.Resources;

namespace Agilent.B1500.Nls
{
	/// <summary>
	/// A message of the NLS message table, filled with its values.
	/// </summary>
	public class NlsMessage
	{
		// private fields
		private static readonly ResourceManager table = new ResourceManager(typeof(NlsMessage));
		private string key;
		private object[] values;

		// constructors
		public NlsMessage(string key, params object[] values)
		{
			this.key = key;
			// Fills the table's {0}, {1}, … placeholders in the order given.
			this.values = values;
		}

		// methods
		/// <summary>
		/// Returns the table's entry for the key with the values filled in.
		/// </summary>
		public override string ToString()
		{
			// A key missing from the table gives null, and string.Format then throws
			// ArgumentNullException.
			return string.Format(table.GetString(key), values);
		}
	}
}
