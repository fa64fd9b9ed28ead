using System;
using System.Collections;
using Agilent.B1500.Nls;

namespace Agilent.B1500.License.ServiceInterface
{
	/// <summary>
	/// Provides an interface of an EXE server which provides license feature services.
	/// </summary>
	public interface ILicenseServiceProvider
	{
		/// <summary>
		/// Returns descriptor set of features supported by the server.
		/// </summary>
		IFeatureDescriptorSet Features { get; }
		
		/// <summary>
		/// Returns HOSTID of the system which is running the server.
		/// </summary>
		string HostId { get; }
	}

	/// <summary>
	/// Provides an interface of a read-only collection of feature descriptors.
	/// </summary>
	public interface IFeatureDescriptorSet
	{
		/// <summary>
		/// Returns the i-th descriptor in the collection.
		/// </summary>
		IFeatureDescriptor this[int index] { get; }

		/// <summary>
		/// Returns the number of descriptors in the collection.
		/// </summary>
		int Count { get; }
	}

	/// <summary>
	/// Provides an interface of a feature descriptor.
	/// </summary>
	public interface IFeatureDescriptor
		: ICloneable
	{
		/// <summary>
		/// Returns a value indicating whether the feature is licensed in the current system environment.
		/// </summary>
		bool Licensed { get; }
		
		/// <summary>
		/// Returns the feature name.
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Returns the model number.
		/// </summary>
		string Model { get; }

		/// <summary>
		/// Returns its description.
		/// </summary>
		string Description { get; }
	}


	/// <summary>
	/// A root class which represents an error during a license function.
	/// </summary>
	[Serializable]
	public abstract class LicenseFunctionException : NlsException
	{
		// constructors
		protected LicenseFunctionException() { }
		/// <summary>
		/// The wrapping constructors are exposed only by LicenseFileInstallationFailureException;
		/// the other errors here carry their own fields instead.
		/// </summary>
		protected LicenseFunctionException(System.SystemException e) : base(e) { }
		protected LicenseFunctionException(NlsException e) : base(e) { }
		protected LicenseFunctionException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
	}
	
	/// <summary>
	/// An error caused by a failure of extension authentication.
	/// </summary>
	[Serializable]
	public class ExtensionAuthenticationFailureException : LicenseFunctionException {
		public ExtensionAuthenticationFailureException() { }
		public ExtensionAuthenticationFailureException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
	}

	/// <summary>
	/// An error caused by a failure of feature licensing.
	/// </summary>
	[Serializable]
	public abstract class FeatureLicensingException
		: LicenseFunctionException 
	{
		// protected fields
		protected string feature;
		
		// constructors
		protected FeatureLicensingException(string feature) {
			// A null feature is stored as empty, so Feature, the message argument and the
			// serialized value are never null.
			this.feature = feature == null ? string.Empty : feature;
		}
		protected FeatureLicensingException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) {
			// This key must match the one written in GetObjectData; a renamed key breaks reading
			// instances serialized under the old name.
			feature = info.GetString(Qualify("feature"));
		}

		// properties
		public string Feature
		{
			get { return feature; }
		}

		public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			// The base writes its own data first. Subclasses chain the same way, so each level
			// adds only its own qualified keys. Reusing a name the base already added would make
			// AddValue throw.
			base.GetObjectData(info, context);
			info.AddValue(Qualify("feature"), feature);
		}

		/// <summary>
		/// The feature is the only message argument here. Subclasses override this to pass extra
		/// arguments, and the message text for each key must expect that count and order.
		/// </summary>
		protected override NlsMessage CreateNlsMessage(string key) 
			=> new NlsMessage(key, feature);
	}
	
	/// <summary>
	/// An error caused by a failure of feature licensing.
	/// </summary>
	[Serializable]
	public class FeatureLicenseLockedException
		: FeatureLicensingException
	{
		// protected fields
		protected string reason;

		// constructors
		public FeatureLicenseLockedException(string feature, string reason) : base(feature) {
			// A null reason becomes empty, so the two-argument message and the serialized reason
			// are never null.
			this.reason = reason==null ? string.Empty : reason;
		}
		public FeatureLicenseLockedException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) {
			// The base constructor has already restored the feature, so only the reason is read
			// here.
			reason = info.GetString(Qualify("reason"));
		}

		// properties
		public string Reason
		{
			get { return reason; }
		}

		public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			base.GetObjectData(info, context);
			// The reason is added under its own key after the base has written the feature.
			info.AddValue(Qualify("reason"), reason);
		}
		
		protected override NlsMessage CreateNlsMessage(string key) 
			=> new NlsMessage(key, feature, reason);
	}


	/// <summary>
	/// An error caused by failure to find the feature license.
	/// </summary>
	[Serializable]
	public class FeatureNotLicensedException
		: FeatureLicensingException
	{
		// constructors
		public FeatureNotLicensedException(string feature) : base(feature) { }
		public FeatureNotLicensedException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
	}

	/// <summary>
	/// An error caused by a reference to a certain function without its feature license
	/// </summary>
	[Serializable]
	public class FunctionNotLicensedException
		: FeatureLicensingException
	{
		// protected fields
		protected string function;
		
		// constructors
		public FunctionNotLicensedException(string feature, string function) : base(feature) {
			this.function = function==null ? string.Empty : function;
		}
		/// <summary>
		/// A null function becomes empty in the two-argument constructor.
		/// </summary>
		public FunctionNotLicensedException(string feature) : this (feature,null) {}
		
		// properties
		public string Function
		{
			get { return function; }
			// Function can be set after construction. Null becomes empty, so the message argument
			// and the serialized value stay non-null.
			set { function = value==null ? string.Empty : value; }
		}

		public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue(Qualify("function"), function);
		}

		public FunctionNotLicensedException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) {
			function = info.GetString(Qualify("function"));
		}
		
		/// <summary>
		/// The argument order is function first, then feature. That is the reverse of the other
		/// overrides, which put feature first, so templates for this key are laid out differently.
		/// </summary>
		protected override NlsMessage CreateNlsMessage(string key) 
			=> new NlsMessage(key, function, feature);
	}

	/// <summary>
	/// An error caused by changing of HOSTID of the system which have been licensed for features.
	/// </summary>
	[Serializable]
	public class HostIdMismatchingException
		: LicenseFunctionException
	{
		// public fields
		public readonly string HostId;
		
		// constructors
		public HostIdMismatchingException(string hostId) {
			// A null host id is stored as empty, so the readonly field, the message argument and
			// the serialized value are never null.
			HostId = hostId==null ? string.Empty : hostId;
		}
		public HostIdMismatchingException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) {
			// The key is spelled "HostId", unlike the lowercase keys used elsewhere. It must match
			// the name written in GetObjectData exactly.
			HostId = info.GetString(Qualify("HostId"));
		}
		
		public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue(Qualify("HostId"), HostId);
		}
		
		protected override NlsMessage CreateNlsMessage(string key) 
			=> new NlsMessage(key, HostId);
	}

	/// <summary>
	/// An error caused by a failure of installing the license file.
	/// </summary>
	[Serializable]
	public class LicenseFileInstallationFailureException
		: LicenseFunctionException
	{
		// constructors
		public LicenseFileInstallationFailureException(System.SystemException inner) : base(inner) { }
		public LicenseFileInstallationFailureException(NlsException inner) : base(inner) { }
		public LicenseFileInstallationFailureException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
	}
	
	/// <summary>
	/// An error caused by failure of releasing the license.
	/// </summary>
	[Serializable]
	public abstract class LicenseOperationException
		: LicenseFunctionException
	{
		// protected fields
		protected string feature;
		/// <summary>
		/// This class has the same shape as LicenseServiceException, but the two are separate
		/// branches. Catching one does not catch the other; only LicenseFunctionException covers
		/// both.
		/// </summary>
		protected string reason;
		
		// constructors
		protected LicenseOperationException(string feature, string reason) {
			this.feature = feature == null ? string.Empty : feature;
			// A null reason is stored as empty, so both message arguments are always non-null.
			this.reason = reason == null ? string.Empty : reason;
		}
		protected LicenseOperationException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) {
			feature = info.GetString(Qualify("feature"));
			reason = info.GetString(Qualify("reason"));
		}

		// properties
		public string Feature
		{
			get { return feature; }
		}
		
		public string Reason
		{
			get { return reason; }
		}
		
		public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue(Qualify("feature"), feature);
			info.AddValue(Qualify("reason"), reason);
		}
		
		protected override NlsMessage CreateNlsMessage(string key) 
			=> new NlsMessage(key, feature, reason);
	}
	
	
	/// <summary>
	/// An error caused by requesting a service operation which is forbiden.
	/// </summary>
	[Serializable]
	public class LicenseInvalidOperationException
		: LicenseOperationException
	{
		// constructors
		public LicenseInvalidOperationException(string feature) : this (feature,string.Empty) {}
		public LicenseInvalidOperationException(string feature, string reason) : base (feature,reason) { }
		public LicenseInvalidOperationException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
	}
	
	/// <summary>
	/// An error caused by a failure to release the license.
	/// </summary>
	[Serializable]
	public class LicenseOperationFailureException
		: LicenseOperationException
	{
		// constructors
		public LicenseOperationFailureException(string feature, string reason) : base (feature,reason) { }
		public LicenseOperationFailureException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
	}

	/// <summary>
	/// An error caused by a failure to perform any license service.
	/// </summary>
	[Serializable]
	public abstract class LicenseServiceException 
		: LicenseFunctionException {
		// protected fields
		protected  string feature;
		protected  string reason;
		
		// constructors
		protected LicenseServiceException(string feature, string reason)
		{
			this.feature = feature==null ? string.Empty : feature;
			// Null inputs are stored as empty, so Feature and Reason never return null.
			this.reason = reason==null ? string.Empty : reason;
		}
		protected LicenseServiceException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) {
			feature = info.GetString(Qualify("feature"));
			reason = info.GetString(Qualify("reason"));
		}
		
		// properties
		public string Feature
		{
			get { return feature; }
		}
	
		public string Reason
		{
			get { return reason; }
		}

		public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue(Qualify("feature"), feature);
			info.AddValue(Qualify("reason"), reason);
		}

		protected override NlsMessage CreateNlsMessage(string key) 
			=> new NlsMessage(key, feature, reason);
	}

	/// <summary>
	/// An error caused by failing to find the license device.
	/// </summary>
	[Serializable]
	public class LicenseDeviceNotFoundException
		: LicenseServiceException
	{
		// constructors
		public LicenseDeviceNotFoundException(string feature, string reason) : base (feature,reason) { }
		public LicenseDeviceNotFoundException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
	}
	
	/// <summary>
	/// An error caused by failing to acquire the license device due to concurrent competition.
	/// </summary>
	[Serializable]
	public class LicenseDeviceBusyException
		: LicenseServiceException
	{
		// constructors
		public LicenseDeviceBusyException(string feature, string reason) : base (feature,reason) { }
		public LicenseDeviceBusyException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
	}

	/// <summary>
	/// An error caused by an attempt to start a licensed function without successful extension authentication.
	/// </summary>
	[Serializable]
	public class InvocationBlockedForExtensionAuthenticationFailureException : LicenseFunctionException {
		public InvocationBlockedForExtensionAuthenticationFailureException() { }
		public InvocationBlockedForExtensionAuthenticationFailureException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
	}

	/// <summary>
	/// An error caused by an attempt to license acquisition with installing an invalid license file.
	/// </summary>
	[Serializable]
	public class InstallationBlockedForExtensionAuthenticationFailureException : LicenseFunctionException {
		public InstallationBlockedForExtensionAuthenticationFailureException() { }
		public InstallationBlockedForExtensionAuthenticationFailureException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
	}

	/// <summary>
	/// An error caused by reference to an unknown feature name.
	/// </summary>
	[Serializable]
	public class UnknownLicenseFeatureException
		: FeatureLicensingException
	{
		// constructors
		public UnknownLicenseFeatureException(string feature) : base(feature) {}
		public UnknownLicenseFeatureException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
	}

	/// <summary>
	/// A root class which represents a down-loadable feature license.
	/// </summary>
	[Serializable]
	public class FeatureDescriptor :
		IFeatureDescriptor,
		ICloneable
	{
		// private fields
		private	bool licensed;
		private string name;
		private string model;
		private string description;
		
		// constructors
		public FeatureDescriptor()
			: this (null,null,null) {}
		public FeatureDescriptor(string name)
			: this (name,null,null) {}
		public FeatureDescriptor(string name, string model, string description)
		{
			// Every descriptor starts unlicensed; only the Licensed setter changes it.
			licensed = false;
			this.name = name==null ? string.Empty : name;
			// When model or description is null, the constructor falls back to the name, unlike
			// the setters, which fall back to empty. For example, new FeatureDescriptor("X") has
			// Model "X" and Description "X".
			this.model = model==null ? this.name : model;
			this.description = description==null ? this.name : description;
		}
		protected FeatureDescriptor(FeatureDescriptor x)
		{
			licensed = x.licensed;
			name = x.name;
			model = x.model;
			description = x.description;
		}
		
		// public properties
		[System.Xml.Serialization.XmlIgnore]
		public bool Licensed {
			get { return licensed; }
			set { licensed = value; }
		}
		
		public string Name {
			get { return name; }
			set { name = value==null ? string.Empty : value; }
		}

		public string Model {
			get { return model; }
			set { model = value==null ? string.Empty : value; }
		}
		
		public string Description {
			get { return description; }
			set { description = value==null ? string.Empty : value; }
		}
		
		// methods
		public override bool Equals(object obj)
		{
			// Identity is the name alone, compared ordinally and case-sensitively. Licensed, Model
			// and Description are ignored, and any IFeatureDescriptor with the same name counts as
			// equal.
			IFeatureDescriptor x = obj as IFeatureDescriptor;
			return x!=null && name==x.Name;
		}

		public override int GetHashCode()
		{
			// The name is never null because the constructor and setter both map null to empty, so
			// no null check is needed. Changing Name changes both equality and hash.
			return name.GetHashCode ();
		}

		public object Clone()
		{
			// The copy constructor copies every field, including Licensed. The result is always a
			// FeatureDescriptor, even when called on a derived instance.
			return new FeatureDescriptor(this);
		}
			
	}

	/// <summary>
	/// A collection of the FeatureDescriptor objects.
	/// </summary>
	[Serializable]
	public class FeatureDescriptorSet
		: IFeatureDescriptorSet
	{
		// private fields
		ArrayList items;
		
		// constructors
		public FeatureDescriptorSet() : base()
		{
			// Add is the only way to insert, so items holds only unique, non-null
			// FeatureDescriptor instances.
			items = new ArrayList();
		}
		
		// interface implementations
		public int Count
		{
			get { return items.Count; }
		}
		IFeatureDescriptor IFeatureDescriptorSet.this[int index]
		{
			// The interface indexer returns the same objects as the typed indexer, just seen
			// through IFeatureDescriptor.
			get { return (IFeatureDescriptor)items[index]; }
		}


		// public properties
		public FeatureDescriptor this[int index]
		{
			// An index outside 0..Count-1 throws ArgumentOutOfRangeException from ArrayList.
			get { return (FeatureDescriptor)items[index]; }
		}
			
		// methods
		public bool Contains(FeatureDescriptor item)
		{
			// Membership is by name, using the same Equals rule as Add.
			return items.Contains(item);
		}

		public void Add(FeatureDescriptor item)
		{
			// Rejecting null keeps every stored item a non-null FeatureDescriptor, so the casts in
			// the indexers cannot fail.
			if (item == null) {
				throw new ArgumentNullException();
			}
			// Duplicates are detected through Equals, so a second descriptor with the same name
			// but a different model is rejected. The check is a linear scan.
			if (items.Contains(item)) {
				throw new ArgumentException("The item already exists.");
			}
			items.Add(item);
		}

		public void Clear() 
		{
			items.Clear();
		}

		public FeatureDescriptor[] ToArray()
		{
			// Each call returns a new array, but the descriptors in it are the set's own
			// instances, so changing one changes the set's item.
			return (FeatureDescriptor[])items.ToArray(typeof(FeatureDescriptor));
		}
	}
}
