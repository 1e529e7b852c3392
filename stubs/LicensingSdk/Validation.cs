/*
 * Stand-in for the licensing SDK's validations and system identifiers
 * (com.softwarekey.Client.Licensing); only the members that the project calls. Each validation
 * does its check on the values it is given or reads from this machine, and on failure leaves the
 * reason in LastError.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;

namespace com.softwarekey.Client.Licensing
{
    /// <summary>
    /// One check that a licence must pass.
    /// </summary>
    public abstract class SystemValidation
    {
        protected SystemValidation()
        {
            this.LastError = new LicenseError(0);
        }

        public LicenseError LastError { get; set; }

        public abstract bool Validate();
    }

    /// <summary>
    /// Passes when the current identifiers match enough of the authorised ones: all of them when
    /// the required number of matches is negative.
    /// </summary>
    public class SystemIdentifierValidation : SystemValidation
    {
        private readonly int requiredMatches;

        public SystemIdentifierValidation(List<SystemIdentifier> authorizedIdentifiers, List<SystemIdentifier> currentIdentifiers, int requiredMatches)
        {
            this.AuthorizedIdentifiers = authorizedIdentifiers;
            this.CurrentIdentifiers = currentIdentifiers;
            this.requiredMatches = requiredMatches;
        }

        public List<SystemIdentifier> AuthorizedIdentifiers { get; private set; }

        public List<SystemIdentifier> CurrentIdentifiers { get; private set; }

        public override bool Validate()
        {
            int matches = this.AuthorizedIdentifiers.Count(authorized => this.CurrentIdentifiers.Any(current => current == authorized));
            bool isValid = matches >= (this.requiredMatches < 0 ? this.AuthorizedIdentifiers.Count : this.requiredMatches);
            if (!isValid)
            {
                this.LastError = new LicenseError(LicenseError.IdentifierMismatch);
            }

            return isValid;
        }
    }

    /// <summary>
    /// Fails when the system clock has been set back: when a file in the temporary folder was
    /// written more than a day after the current time.
    /// </summary>
    public class SystemClockValidation : SystemValidation
    {
        public override bool Validate()
        {
            DateTime latest = DateTime.MinValue;
            try
            {
                foreach (FileSystemInfo entry in new DirectoryInfo(Path.GetTempPath()).EnumerateFileSystemInfos())
                {
                    latest = entry.LastWriteTimeUtc > latest ? entry.LastWriteTimeUtc : latest;
                }
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }

            bool isValid = latest <= DateTime.UtcNow.AddDays(1);
            if (!isValid)
            {
                this.LastError = new LicenseError(LicenseError.ClockSetBack);
            }

            return isValid;
        }
    }

    /// <summary>
    /// Passes when the licence is for one of the given products.
    /// </summary>
    public class LicenseProductValidation : SystemValidation
    {
        private readonly License license;
        private readonly IEnumerable<int> productIds;

        public LicenseProductValidation(License license, IEnumerable<int> productIds)
        {
            this.license = license;
            this.productIds = productIds;
        }

        public override bool Validate()
        {
            bool isValid = this.productIds != null && this.productIds.Contains(this.license.Product.ProductID);
            if (!isValid)
            {
                this.LastError = new LicenseError(LicenseError.ProductMismatch);
            }

            return isValid;
        }
    }

    /// <summary>
    /// Passes once the licence's effective start date (UTC) has come.
    /// </summary>
    public class LicenseEffectiveDateValidation : SystemValidation
    {
        private readonly License license;

        public LicenseEffectiveDateValidation(License license)
        {
            this.license = license;
        }

        public override bool Validate()
        {
            bool isValid = DateTime.UtcNow >= this.license.EffectiveStartDate;
            if (!isValid)
            {
                this.LastError = new LicenseError(LicenseError.NotYetEffective);
            }

            return isValid;
        }
    }

    /// <summary>
    /// One identifier of a machine or licence: a kind and a value. Two identifiers are equal when
    /// both match, the value without regard to case.
    /// </summary>
    public class SystemIdentifier
    {
        private readonly string identifierType;
        private readonly string value;

        public SystemIdentifier(string identifierType, string value, bool isMACAddressIdentifier)
        {
            this.identifierType = identifierType;
            this.value = value;
            this.IsMACAddressIdentifier = isMACAddressIdentifier;
        }

        public bool IsMACAddressIdentifier { get; private set; }

        public static bool operator ==(SystemIdentifier left, SystemIdentifier right)
        {
            return ReferenceEquals(left, right) || (!ReferenceEquals(left, null) && left.Equals(right));
        }

        public static bool operator !=(SystemIdentifier left, SystemIdentifier right)
        {
            return !(left == right);
        }

        public override bool Equals(object obj)
        {
            SystemIdentifier other = obj as SystemIdentifier;
            return !ReferenceEquals(other, null) && other.identifierType == this.identifierType &&
                string.Equals(other.value, this.value, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            return (this.identifierType + "|" + this.value).ToUpperInvariant().GetHashCode();
        }

        public override string ToString()
        {
            return this.identifierType + ":" + this.value;
        }
    }

    /// <summary>
    /// Reads one kind of identifier from this machine.
    /// </summary>
    public abstract class SystemIdentifierAlgorithm
    {
        public abstract List<SystemIdentifier> GetIdentifier();
    }

    /// <summary>
    /// The MAC addresses of this machine's network adapters, loopback left out.
    /// </summary>
    public class NetworkAdapterIdentifierAlgorithm : SystemIdentifierAlgorithm
    {
        public override List<SystemIdentifier> GetIdentifier()
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(adapter => adapter.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .Select(adapter => adapter.GetPhysicalAddress().ToString())
                .Where(address => address.Length > 0 && address.Any(digit => digit != '0'))
                .Distinct()
                .Select(address => new SystemIdentifier("MACAddress", address, true))
                .ToList();
        }
    }

    /// <summary>
    /// The licence ID as an identifier, for licences that are bound to their ID and not a machine.
    /// </summary>
    public class LicenseIDIdentifierAlgorithm
    {
        public List<SystemIdentifier> GetIdentifier(int licenseId)
        {
            return new List<SystemIdentifier> { new SystemIdentifier("LicenseID", licenseId.ToString(System.Globalization.CultureInfo.InvariantCulture), false) };
        }
    }
}
