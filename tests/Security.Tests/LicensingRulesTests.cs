/*
 * Checks licence rules on input built inside each test: the custom data parser and how it falls
 * back to defaults, the brand and system identifier validators, the clock move validation, and the
 * manual action data cipher's round trip. Validators are judged by both their result and the exact
 * error number they leave in LastError.
 */
using System.Collections.Generic;
using System.Xml;
using com.softwarekey.Client.Gui;
using com.softwarekey.Client.Licensing;
using SylaRen.Common.SoftwareLicensing;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// The parser, the validations and the manual action data cipher, on input made here.
    /// </summary>
    public class LicensingRulesTests
    {
        [Fact]
        public void ParserReadsFeaturesAndLimits()
        {
            // The input mixes entity-escaped text, true given for a connection count, a flag
            // padded with spaces in PROG_WALKTEST, and no passcode element, so each case is
            // checked below.
            var parser = new CustomParametersParser(
                "<CustomData><SOLRAVIKVersion>&quot;4.2&quot; &amp; up</SOLRAVIKVersion><ControlEnabled>true</ControlEnabled>" +
                "<DACR>True</DACR><RemoteClientAllowed>4</RemoteClientAllowed><ThirdPartyClientAllowed>2</ThirdPartyClientAllowed>" +
                "<MobileConnectionsAllowed>true</MobileConnectionsAllowed><SerialNumber>1234</SerialNumber><SuppTraffic>false</SuppTraffic>" +
                "<SMAActive>true</SMAActive><SMAEndDate>2027-01-31</SMAEndDate><PROG_FULLFUNCTION>true</PROG_FULLFUNCTION>" +
                "<PROG_WALKTEST> true </PROG_WALKTEST><PROG_CUSTOM_LABEL>true</PROG_CUSTOM_LABEL></CustomData>");

            // Entities come back decoded: &quot; as a quote and &amp; as an ampersand.
            Assert.Equal("\"4.2\" & up", parser.SOLRAVIKVersion);
            Assert.True(parser.ControlEnabled);
            Assert.True(parser.DACR);
            Assert.Equal(4, parser.RemoteClientAllowed);
            Assert.Equal(2, parser.ThirdPartyClientAllowed);
            // The input holds true here, and the parser is expected to give 1.
            Assert.Equal(1, parser.MobileConnectionsAllowed);
            Assert.Equal(1234, parser.SerialNumber);
            Assert.False(parser.SuppTrafficEnabled);
            Assert.True(parser.SMAActive);
            Assert.Equal("2027-01-31", parser.SMAEndDate);
            Assert.True(parser.ProgFullFunction);
            // The input value is " true ", so the surrounding spaces must not stop it counting as
            // true.
            Assert.True(parser.ProgWalkTest);
            Assert.True(parser.ProgCustomLabelEdit);
            // The input has no element for this feature, so it keeps its default of false.
            Assert.False(parser.ProgPasscode);
        }

        [Fact]
        public void ParserKeepsDefaultsForBadValuesMalformedAndEmptyInput()
        {
            var badValues = new CustomParametersParser(
                "<CustomData><RemoteClientAllowed>12.5</RemoteClientAllowed><SerialNumber>99999999999</SerialNumber>" +
                "<SMAActive>yes</SMAActive><DACR>1</DACR></CustomData>");
            // 12.5 is not an integer, so the count stays 0 rather than being rounded.
            Assert.Equal(0, badValues.RemoteClientAllowed);
            // 99999999999 is above int.MaxValue (2147483647), so the serial number falls back to
            // 0.
            Assert.Equal(0, badValues.SerialNumber);
            // SMAActive is nullable: a value such as yes leaves it null, while the plain DACR flag
            // reads 1 as false.
            Assert.Null(badValues.SMAActive);
            Assert.False(badValues.DACR);

            // An unclosed element, an empty string and null each give the same defaults.
            foreach (string input in new[] { "<CustomData><DACR>true</CustomData>", string.Empty, null })
            {
                var parser = new CustomParametersParser(input);
                Assert.Equal(string.Empty, parser.SOLRAVIKVersion);
                Assert.False(parser.DACR);
                Assert.Null(parser.SMAActive);
                Assert.Equal(string.Empty, parser.SMAEndDate);
            }

            // Malformed XML gives null, but an empty string gives a document with no root element,
            // so callers meet two shapes of no data.
            Assert.Null(CustomParametersParser.GetDataXmlObject("<CustomData><DACR>true</CustomData>"));
            Assert.Null(((XmlDocument)CustomParametersParser.GetDataXmlObject(string.Empty)).DocumentElement);
            // Even with a b element in this document, ParseValue is expected to give an empty
            // string.
            Assert.Equal(string.Empty, CustomParametersParser.ParseValue(CustomParametersParser.GetDataXmlObject("<a><b>x</b></a>"), "b"));
            Assert.Equal("DACR", CustomParametersParser.GetEnumDescription(SOLRAVIKFeature.DACR));
            Assert.Equal("PROG_CUSTOM_LABEL", CustomParametersParser.GetEnumDescription(ProgFeature.CustomLabelEdit));
        }

        [Fact]
        public void BrandValidationNeedsASharedBrand()
        {
            // The lists share 7, so the check passes and the error number stays 0.
            var shared = new BrandValidation(new[] { 7, 9 }, new[] { 3, 7 });
            Assert.True(shared.Validate());
            Assert.Equal(0, shared.LastError.ErrorNumber);

            var disjoint = new BrandValidation(new[] { 9 }, new[] { 3 });
            Assert.False(disjoint.Validate());
            Assert.Equal(9012, disjoint.LastError.ErrorNumber);

            // A null first list fails, yet no error number is expected, unlike the disjoint case.
            var missing = new BrandValidation(null, new[] { 3 });
            Assert.False(missing.Validate());
            Assert.Equal(0, missing.LastError.ErrorNumber);
        }

        [Fact]
        public void SystemIdentifierValidatorChecksMacAndOtherIdentifiersApart()
        {
            var macA = new SystemIdentifier("MACAddress", "0011223344AA", true);
            var macALower = new SystemIdentifier("MACAddress", "0011223344aa", true);
            var macB = new SystemIdentifier("MACAddress", "0011223344BB", true);
            var license5 = new LicenseIDIdentifierAlgorithm().GetIdentifier(5);
            var license6 = new LicenseIDIdentifierAlgorithm().GetIdentifier(6);

            // Though the required count is -1, one of the two authorised MAC addresses is enough,
            // and 0011223344aa matches 0011223344AA since case is ignored.
            var matching = new SystemIdentifierValidator(new List<SystemIdentifier> { macB, macA }, new List<SystemIdentifier> { macALower }, -1);
            Assert.True(matching.Validate());

            var noMatch = new SystemIdentifierValidator(new List<SystemIdentifier> { macA }, new List<SystemIdentifier> { macB }, -1);
            Assert.False(noMatch.Validate());
            Assert.Equal(9400, noMatch.LastError.ErrorNumber);

            // The list constructor copies license5 before the initializer adds macB, so license5
            // stays one element. With no authorised MAC address, the extra current one must not
            // matter.
            var noAuthorisedMac = new SystemIdentifierValidator(new List<SystemIdentifier>(license5), new List<SystemIdentifier>(license5) { macB }, -1);
            Assert.True(noAuthorisedMac.Validate());

            // The MAC addresses match but licence IDs 5 and 6 don't, which alone fails with the
            // same number as a MAC mismatch.
            var otherLicense = new SystemIdentifierValidator(new List<SystemIdentifier>(license5) { macA }, new List<SystemIdentifier>(license6) { macA }, -1);
            Assert.False(otherLicense.Validate());
            Assert.Equal(9400, otherLicense.LastError.ErrorNumber);
        }

        [Fact]
        public void SystemClockMoveValidationFailsWithoutAStoredMarker()
        {
            // Both with no manager and with one built from a default LicensingGui, the check fails
            // with 9301.
            var withoutManager = new SystemClockMoveValidation(null);
            Assert.False(withoutManager.Validate());
            Assert.Equal(9301, withoutManager.LastError.ErrorNumber);

            var withManager = new SystemClockMoveValidation(SoftwareLicenseManager.CreateFromGui(new LicensingGui()));
            Assert.False(withManager.Validate());
            Assert.Equal(9301, withManager.LastError.ErrorNumber);
        }

        [Fact]
        public void ManualActionDataDecryptsToTheTextThatWasEncrypted()
        {
            // The password holds non-ASCII letters, so the round trip checks they survive.
            string text = "<ManualActivationRequest><LicenseID>123</LicenseID><Password>pässwörd</Password></ManualActivationRequest>";

            string cipher = SoftwareLicenseManager.EncryptManualActionData(text);

            Assert.DoesNotContain("LicenseID", cipher);
            Assert.Equal(text, SoftwareLicenseManager.DecryptManualActionData(cipher));
            // A null cipher gives an empty string, not null.
            Assert.Equal(string.Empty, SoftwareLicenseManager.DecryptManualActionData(null));
        }
    }
}
