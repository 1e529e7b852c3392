/*
 * Validates the current machine's identifiers against the authorized ones, handling MAC address
 * identifiers separately from all others. Both lists are split by IsMACAddressIdentifier. The
 * non-MAC halves go to a fresh base SystemIdentifierValidation, and the MAC halves must share at
 * least one entry. If either check fails, LastError is set to code 9400.
 */
using System.Collections.Generic;
using com.softwarekey.Client.Licensing;

namespace SylaRen.Common.SoftwareLicensing
{
    public class SystemIdentifierValidator : SystemIdentifierValidation
    {
        public SystemIdentifierValidator(List<SystemIdentifier> authorizedIdentifiers,
            List<SystemIdentifier> currentIdentifiers, int requiredMatches)
            : base(authorizedIdentifiers, currentIdentifiers, requiredMatches)
        {
        }

        #region SystemIdentifierValidation Members

        /// <summary>
        /// Validates the system identifiers. This override implementation will always return false if authorized MAC addresses exist and none of them match. 
        /// </summary>
        public override bool Validate()
        {
            var authorizedNonMacIdentifiers = new List<SystemIdentifier>();
            var currentNonMacIdentifiers = new List<SystemIdentifier>();
            var authorizedMacIdentifiers = new List<SystemIdentifier>();
            var currentMacIdentifiers = new List<SystemIdentifier>();

            // split the list of available identifiers into non-MAC and MAC identifiers
            AuthorizedIdentifiers.ForEach(delegate(SystemIdentifier sysID)
            {
                if (!sysID.IsMACAddressIdentifier)
                {
                    authorizedNonMacIdentifiers.Add(sysID);
                }
                else
                {
                    authorizedMacIdentifiers.Add(sysID);
                }
            });

            CurrentIdentifiers.ForEach(delegate(SystemIdentifier sysID)
            {
                if (!sysID.IsMACAddressIdentifier)
                {
                    currentNonMacIdentifiers.Add(sysID);
                }
                else
                {
                    currentMacIdentifiers.Add(sysID);
                }
            });

            // Verify that one of the authorized MAC addresses matches one of the current MAC addresses.
            var doesMacMatch = true;
            // With no authorized MAC identifiers the MAC check passes outright; otherwise an empty
            // current MAC list always fails it. Example: authorized {A, B} and current {C, B} find
            // no match for A, then match B and stop the outer loop.
            if (authorizedMacIdentifiers.Count > 0)
            {
                doesMacMatch = false;
                for (int i = 0; i < authorizedMacIdentifiers.Count && !doesMacMatch; i++)
                {
                    foreach (var id in currentMacIdentifiers)
                    {
                        // Matching relies on the == operator as applied to SystemIdentifier.
                        if (id == authorizedMacIdentifiers[i])
                        {
                            doesMacMatch = true;
                            break;
                        }
                    }
                }
            }

            var sysValidationVar = new SystemIdentifierValidation(authorizedNonMacIdentifiers, currentNonMacIdentifiers, -1);
            // The non-MAC check is evaluated first, so it always runs, and the result is true only
            // when both it and the MAC match succeed.
            var isValid = sysValidationVar.Validate() && doesMacMatch;

            if (!isValid)
            {
                LastError = new LicenseError(9400);
            }

            return isValid;
        }

        #endregion
    }
}
