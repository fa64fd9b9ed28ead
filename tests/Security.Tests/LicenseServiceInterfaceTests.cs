/*
 * Tests the license contract types: FeatureDescriptor defaults, name-only equality, cloning and
 * XML form; FeatureDescriptorSet adding, rejecting and clearing; the message each license
 * exception builds from its values; and DataContractSerializer round trips of exceptions and
 * feature sets. Each test builds its own objects, so none depends on shared state or on another
 * test. Messages are compared as whole strings, so these tests also pin down the NLS message
 * table's entries.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Xunit;

namespace Agilent.B1500.License.ServiceInterface.Tests
{
	public class LicenseServiceInterfaceTests
	{
		// helpers
		private static T RoundTrip<T>(T value)
		{
			// Listing FeatureDescriptor as a known type lets the serializer write and read
			// descriptors even where T declares them only through a more general type.
			var serializer = new DataContractSerializer(typeof(T), new[] { typeof(FeatureDescriptor) });
			var stream = new MemoryStream();
			serializer.WriteObject(stream, value);
			// After WriteObject the stream sits at its end; without rewinding, ReadObject would
			// find nothing to read.
			stream.Position = 0;
			return (T)serializer.ReadObject(stream);
		}

		// describe a feature
		[Fact]
		public void FeatureDescriptorDefaultsComparesClonesAndWritesXmlWithoutLicensed()
		{
			var a = new FeatureDescriptor("N1");
			// A one-argument descriptor copies its name into Model and Description and starts
			// unlicensed; the next line shows a null name becomes empty.
			Assert.Equal(("N1", "N1", "N1", false), (a.Name, a.Model, a.Description, a.Licensed));
			Assert.Equal(string.Empty, new FeatureDescriptor(null).Name);

			var b = new FeatureDescriptor("N1", "B1500A", "other") { Licensed = true };
			// Equality and the hash code go by Name alone: b differs in Model, Description and
			// Licensed, yet equals a.
			Assert.Equal(a, b);
			Assert.Equal(a.GetHashCode(), b.GetHashCode());
			Assert.NotEqual(a, new FeatureDescriptor("N2"));

			// Clone copies all four values, Licensed included.
			var clone = (FeatureDescriptor)b.Clone();
			Assert.Equal(("N1", "B1500A", "other", true), (clone.Name, clone.Model, clone.Description, clone.Licensed));

			var set = new FeatureDescriptorSet();
			set.Add(b);
			var serializer = new XmlSerializer(typeof(FeatureDescriptor[]));
			var writer = new StringWriter();
			serializer.Serialize(writer, set.ToArray());
			var read = (FeatureDescriptor[])serializer.Deserialize(new StringReader(writer.ToString()));
			// Licensed reads back false although b was licensed, so the XML form leaves Licensed
			// out while keeping the other three values.
			Assert.Equal(("N1", "B1500A", "other", false), (read[0].Name, read[0].Model, read[0].Description, read[0].Licensed));
		}

		// collect features
		[Fact]
		public void FeatureDescriptorSetAddsRejectsNullAndRepeatedNamesAndClears()
		{
			var set = new FeatureDescriptorSet();
			var n1 = new FeatureDescriptor("N1");
			set.Add(n1);
			set.Add(new FeatureDescriptor("N2"));

			Assert.Throws<ArgumentNullException>(() => set.Add(null));
			// Repeats are found by the name-only equality, so a descriptor with another model and
			// description is still rejected, and the set keeps its two entries.
			Assert.Throws<ArgumentException>(() => set.Add(new FeatureDescriptor("N1", "other", "other")));
			Assert.Equal(2, set.Count);
			Assert.True(set.Contains(new FeatureDescriptor("N2")));
			// The indexer returns the very instance added, in the order of adding.
			Assert.Same(n1, set[0]);
			Assert.Equal("N2", ((IFeatureDescriptorSet)set)[1].Name);
			Assert.Equal(new[] { "N1", "N2" }, Array.ConvertAll(set.ToArray(), x => x.Name));

			set.Clear();
			Assert.Equal(0, set.Count);
			Assert.False(set.Contains(n1));
		}

		// report a license error in words
		[Fact]
		public void EachExceptionGivesItsNlsMessageWithItsValues()
		{
			// The class name picks the table entry and the constructor's values fill its
			// placeholders, e.g. FeatureLicenseLockedException("F", "R") gives "The license of
			// feature 'F' is locked. Reason: R".
			var cases = new (Exception, string)[] {
				(new ExtensionAuthenticationFailureException(), "Extension authentication failed."),
				(new FeatureLicenseLockedException("F", "R"), "The license of feature 'F' is locked. Reason: R"),
				(new FeatureNotLicensedException("F"), "Feature 'F' is not licensed."),
				(new FunctionNotLicensedException("F", "Fn"), "Function 'Fn' needs the license of feature 'F'."),
				(new HostIdMismatchingException("H"), "The features are not licensed for HOSTID 'H'."),
				(new LicenseFileInstallationFailureException(new IOException()), "The license file could not be installed."),
				(new LicenseInvalidOperationException("F", "R"), "The license operation on feature 'F' is forbidden. Reason: R"),
				(new LicenseOperationFailureException("F", "R"), "The license operation on feature 'F' failed. Reason: R"),
				(new LicenseDeviceNotFoundException("F", "R"), "The license device for feature 'F' was not found. Reason: R"),
				(new LicenseDeviceBusyException("F", "R"), "The license device for feature 'F' is busy. Reason: R"),
				(new InvocationBlockedForExtensionAuthenticationFailureException(), "The licensed function cannot be started, because extension authentication failed."),
				(new InstallationBlockedForExtensionAuthenticationFailureException(), "The license file cannot be installed, because extension authentication failed."),
				(new UnknownLicenseFeatureException("F"), "Unknown license feature 'F'."),
			};
			foreach (var (e, message) in cases) {
				Assert.Equal(message, e.Message);
			}
		}

		// carry a license error or a feature set across a process boundary
		[Fact]
		public void ExceptionsKeepTheirValuesAndMessageAcrossSerialization()
		{
			var notLicensed = RoundTrip(new FeatureNotLicensedException("F"));
			// The message is built from the deserialized Feature, so matching text shows the value
			// survived the trip.
			Assert.Equal(("F", "Feature 'F' is not licensed."), (notLicensed.Feature, notLicensed.Message));

			var locked = RoundTrip(new FeatureLicenseLockedException("F", "R"));
			Assert.Equal(("F", "R"), (locked.Feature, locked.Reason));

			var function = RoundTrip(new FunctionNotLicensedException("F", "Fn"));
			Assert.Equal(("F", "Fn", "Function 'Fn' needs the license of feature 'F'."), (function.Feature, function.Function, function.Message));

			Assert.Equal("H", RoundTrip(new HostIdMismatchingException("H")).HostId);

			var operation = RoundTrip(new LicenseOperationFailureException("F", "R"));
			Assert.Equal(("F", "R"), (operation.Feature, operation.Reason));

			var device = RoundTrip(new LicenseDeviceNotFoundException("F", "R"));
			Assert.Equal(("F", "R", "The license device for feature 'F' was not found. Reason: R"), (device.Feature, device.Reason, device.Message));
		}

		[Fact]
		public void FeatureDescriptorSetKeepsDescriptorsAndLicensedStateAcrossSerialization()
		{
			var set = new FeatureDescriptorSet();
			set.Add(new FeatureDescriptor("N1", "B1500A", "d") { Licensed = true });
			set.Add(new FeatureDescriptor("N2"));

			// Unlike the XML form, the data contract round trip keeps Licensed true on the first
			// descriptor.
			var read = RoundTrip(set);
			Assert.Equal(2, read.Count);
			Assert.Equal(("N1", "B1500A", "d", true), (read[0].Name, read[0].Model, read[0].Description, read[0].Licensed));
			Assert.False(read[1].Licensed);
		}

		// keep the cause
		[Fact]
		public void LicenseFileInstallationFailureKeepsItsCause()
		{
			var io = new IOException();
			// Both an IOException and a license exception are accepted as cause, and each is kept
			// as the same instance.
			Assert.Same(io, new LicenseFileInstallationFailureException(io).InnerException);
			var locked = new FeatureLicenseLockedException("F", "R");
			Assert.Same(locked, new LicenseFileInstallationFailureException(locked).InnerException);
		}
	}
}
