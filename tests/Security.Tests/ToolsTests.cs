/*
 * Checks the shared tool helpers through their public behaviour: assembly information read from
 * whichever program started the process, big-endian byte conversion, and the change-notifying
 * BindingProperty wrapper. The assembly information test runs the example program as a child
 * process under mono, so that program is the entry assembly, and matches its standard output line
 * by line. The other tests call the helpers directly.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization;
using SylaRen.Tools;
using SylaRen.WFWCommon.Tools.Generics;
using Xunit;
using BigEndian = SylaRen.WFWCommon.Tools.BitConverter;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Security.Tests
{
    public class ToolsTests
    {
        [Fact]
        public void AssemblyInfoReadsTheEntryProgramsAttributes()
        {
            // The example program is the entry program here, as a calling program would be.
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ToolsExample.exe") + "\" 258")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            string output;
            using (Process example = Process.Start(start))
            {
                // Standard output is read to the end before waiting, because a child blocked on a
                // full output pipe would never exit.
                output = example.StandardOutput.ReadToEnd();
                example.WaitForExit();
                // On a non-zero exit code, the child's standard error becomes the failure message.
                Assert.True(example.ExitCode == 0, example.StandardError.ReadToEnd());
            }

            Assert.Contains("Title: Tools example\n", output);
            Assert.Contains("Version: 1.2.3.4\n", output);
            Assert.Contains("Copyright: Copyright (c) SylaRen\n", output);
            Assert.Contains("Default alias: TOOLS\n", output);
            Assert.Contains("Big-endian bytes: 00-00-01-02\nRead back: 258\n", output);
        }

        [Fact]
        public void AssemblyInfoIsEmptyWithoutAnEntryProgram()
        {
            // The test host loads the tests into a domain that has no entry assembly.
            Assert.Null(System.Reflection.Assembly.GetEntryAssembly());
            // With no entry assembly, title and version come back as empty strings, not null.
            Assert.Equal(string.Empty, AssemblyInfo.AssemblyTitle);
            Assert.Equal(string.Empty, AssemblyInfo.AssemblyVersion);
        }

        [Fact]
        public void BitConverterRoundTripsBigEndian()
        {
            // The most significant byte comes first: 0x1234 becomes 0x12 then 0x34, and 256
            // (0x00000100) becomes 0, 0, 1, 0.
            Assert.Equal(new byte[] { 0x12, 0x34 }, BigEndian.GetBytes((short)0x1234));
            Assert.Equal(new byte[] { 0, 0, 1, 0 }, BigEndian.GetBytes(256));
            Assert.Equal(0x1234, BigEndian.ToInt16BigEndian(new byte[] { 0x12, 0x34 }));
            Assert.Equal(256, BigEndian.ToInt32BigEndian(BigEndian.GetBytes(256)));
            Assert.Equal(65534, BigEndian.ToUInt16BigEndian(BigEndian.GetBytes((ushort)65534)));
            Assert.Equal(4294967295u, BigEndian.ToUInt32BigEndian(BigEndian.GetBytes(uint.MaxValue)));
        }

        [Fact]
        public void BitConverterSignedAndUnsignedReadingsDiffer()
        {
            // The same bytes 0xFF 0xFE read as 0xFFFE, which is -2 as a signed short and 65534 as
            // an unsigned one; 0x80000000 likewise splits into int.MinValue and 2147483648.
            Assert.Equal(-2, BigEndian.ToInt16BigEndian(new byte[] { 0xFF, 0xFE }));
            Assert.Equal(65534, BigEndian.ToUInt16BigEndian(new byte[] { 0xFF, 0xFE }));
            Assert.Equal(int.MinValue, BigEndian.ToInt32BigEndian(new byte[] { 0x80, 0, 0, 0 }));
            Assert.Equal(2147483648u, BigEndian.ToUInt32BigEndian(new byte[] { 0x80, 0, 0, 0 }));
        }

        [Fact]
        public void BitConverterReadsFromTheStartIndexAndRefusesNullOrShortData()
        {
            var data = new byte[] { 9, 9, 0, 0, 1, 0 };
            // Reading starts at the given index: from index 2 the bytes 0, 0, 1, 0 give 256, and
            // from index 3 the two bytes 0, 1 give 1.
            Assert.Equal(256, BigEndian.ToInt32BigEndian(data, 2));
            Assert.Equal(256u, BigEndian.ToUInt32BigEndian(data, 2));
            Assert.Equal(1, BigEndian.ToInt16BigEndian(data, 3));
            Assert.Equal(0x0909, BigEndian.ToUInt16BigEndian(data, 0));
            // From index 3 only three bytes remain, one short of an Int32, so an ArgumentException
            // is expected rather than a partial read.
            Assert.Throws<ArgumentException>(() => BigEndian.ToInt32BigEndian(data, 3));
            Assert.Throws<ArgumentNullException>(() => BigEndian.ToInt16BigEndian(null));
            Assert.Throws<ArgumentNullException>(() => BigEndian.ToUInt16BigEndian(null, 0));
            Assert.Throws<ArgumentNullException>(() => BigEndian.ToInt32BigEndian(null));
            Assert.Throws<ArgumentNullException>(() => BigEndian.ToUInt32BigEndian(null, 0));
        }

        [Fact]
        public void BindingPropertyRaisesChangeWithThePreviousValue()
        {
            var property = new BindingProperty<int>(this, 3);
            var seen = new List<string>();
            // The handler gets PreviousValue from the sender, so the event's sender must be the
            // property itself, not its owner.
            property.PropertyChanged += (sender, e) =>
                seen.Add(e.PropertyName + ":" + ((BindingProperty<int>)sender).PreviousValue + "->" + property.Value);

            property.Value = 5;
            // The property converts implicitly to its value type.
            int value = property;

            Assert.Equal(new[] { "Value:3->5" }, seen);
            Assert.Equal(5, value);
            Assert.Equal("5", property.ToString());
        }

        [Fact]
        public void BindingPropertyIgnoresEqualValuesAndAssignsFromAnother()
        {
            var property = new BindingProperty<string>(null, "a");
            int changes = 0;
            property.PropertyChanged += (sender, e) => changes++;

            // Setting a value equal to the current one raises no change event.
            property.Value = "a";
            Assert.Equal(0, changes);
            // A null value prints as an empty string, and converting a null property gives null
            // instead of throwing.
            Assert.Equal(string.Empty, new BindingProperty<string>(null).ToString());
            Assert.Null((string)(BindingProperty<string>)null);

            // Assign takes the other property's value through the normal setter, so it raises one
            // event and keeps "a" as PreviousValue.
            property.Assign(new BindingProperty<string>(null, "b"));
            Assert.Equal(1, changes);
            Assert.Equal("a", property.PreviousValue);
            Assert.Equal("b", property.Value);
            Assert.Throws<ArgumentNullException>(() => property.Assign(null));
        }

        [Fact]
        public void BindingPropertySerializesItsValue()
        {
            var serializer = new DataContractSerializer(typeof(BindingProperty<int>));
            using (var stream = new MemoryStream())
            {
                serializer.WriteObject(stream, new BindingProperty<int>(this, 42));
                // The stream is rewound so the read starts at the written object.
                stream.Position = 0;
                Assert.Equal(42, ((BindingProperty<int>)serializer.ReadObject(stream)).Value);
            }
        }
    }
}
