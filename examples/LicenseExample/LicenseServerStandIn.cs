// Stands in for the license server, an EXE that is not part of this code: it publishes the features it is
// given and refuses them all, so every feature stays unlicensed.
using System;
using Agilent.B1500.License.ServiceInterface;

namespace LicenseExample
{
	/// <summary>
	/// A stand-in for the license server which licenses no feature.
	/// </summary>
	public class LicenseServerStandIn : ILicenseServiceProvider
	{
		// private fields
		private FeatureDescriptorSet features = new FeatureDescriptorSet();

		// properties
		public IFeatureDescriptorSet Features => features;
		/// <summary>
		/// Read from the machine name on every access, so the client sees this computer's name as
		/// the host id.
		/// </summary>
		public string HostId => Environment.MachineName;

		// methods
		/// <summary>
		/// Publishes an unlicensed feature; throws ArgumentException when the name is already published.
		/// </summary>
		public void Publish(string name) => features.Add(new FeatureDescriptor(name));
	}
}
