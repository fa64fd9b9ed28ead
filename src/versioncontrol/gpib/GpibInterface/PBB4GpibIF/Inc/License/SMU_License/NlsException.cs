using System;

namespace Agilent.B1500.Nls
{
	/// <summary>
	/// A root class of errors whose message is taken from the NLS message table.
	/// </summary>
	[Serializable]
	public abstract class NlsException : Exception
	{
		// constructors
		protected NlsException() { }
		/// <summary>
		/// The base message is null because Message always comes from the table instead.
		/// </summary>
		protected NlsException(SystemException e) : base(null, e) { }
		protected NlsException(NlsException e) : base(null, e) { }
		protected NlsException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

		// properties
		/// <summary>
		/// Returns the NLS message kept under the name of the exception's class.
		/// </summary>
		public override string Message
		{
			// The lookup key is the runtime class name, so each subclass needs its own table
			// entry, and renaming a subclass changes its message.
			get { return CreateNlsMessage(GetType().Name).ToString(); }
		}

		// methods
		/// <summary>
		/// Returns the name under which a field of a subclass is kept in SerializationInfo.
		/// </summary>
		protected static string Qualify(string name)
		{
			// The prefix keeps subclass field names apart from the entries Exception itself
			// writes.
			return typeof(NlsException).FullName + "." + name;
		}

		/// <summary>
		/// Creates the message of the given key; subclasses pass their values to it.
		/// </summary>
		protected virtual NlsMessage CreateNlsMessage(string key)
			=> new NlsMessage(key);
	}
}
