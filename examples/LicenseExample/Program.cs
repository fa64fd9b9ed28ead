using System;
using Agilent.B1500.License.ServiceInterface;
using LicenseExample;

// the license server's side: publish the features named on the command line
var server = new LicenseServerStandIn();
foreach (string name in args) {
	// A name given twice is reported and skipped, so the later names are still published.
	try {
		server.Publish(name);
	} catch (ArgumentException e) {
		Console.WriteLine($"{name}: {e.Message}");
	}
}

// the client's side: read the features through the contract only
ILicenseServiceProvider provider = server;
Console.WriteLine($"HostId: {provider.HostId}");
IFeatureDescriptorSet features = provider.Features;
for (int i = 0; i < features.Count; i++) {
	IFeatureDescriptor feature = features[i];
	Console.WriteLine($"{feature.Name} (model {feature.Model}): {(feature.Licensed ? "licensed" : "not licensed")}");
	if (!feature.Licensed) {
		try {
			// Thrown and caught only to print the message a client would get for this feature.
			throw new FeatureNotLicensedException(feature.Name);
		} catch (FeatureNotLicensedException e) {
			Console.WriteLine($"  {e.Message}");
		}
	}
}
