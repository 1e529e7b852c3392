/*
 * Declares the queries a license provider answers: validity, dialogs, enabled features, connection
 * counts, version, SMA details, job type, and product, serial and license IDs. Most queries come
 * in pairs, one taking a single brand and one taking a sequence of brands. Every member also takes
 * the license path and product IDs.
 */
using System.Collections.Generic;

namespace SylaRen.Common.SoftwareLicensing
{
    public interface ISoftwareLicense
    {
        /// <summary>
        /// licensePath is passed by ref, so an implementation may hand a different path back to the
        /// caller. The showDialog default of false is compiled into each call site, so callers must
        /// be rebuilt if it changes.
        /// </summary>
        bool IsLicenseValid(ref string licensePath, int brandId, IEnumerable<int> productIds, bool showDialog = false);
        bool IsLicenseValid(ref string licensePath, IEnumerable<int> brandIds, IEnumerable<int> productIds, bool showDialog = false);
        string DisplayDialog(string licensePath, int brandId, IEnumerable<int> productIds);
        string DisplayDialog(string licensePath, IEnumerable<int> brandIds, IEnumerable<int> productIds);
        bool IsSOLRAVIKFeatureEnabled(string licensePath, int brand, IEnumerable<int> productIds, int featureId);
        bool IsSOLRAVIKFeatureEnabled(string licensePath, IEnumerable<int> brands, IEnumerable<int> productIds, int featureId);
        int ReadNumberOfRCAllowed(string licensePath, int brand, IEnumerable<int> productIds);
        int ReadNumberOfRCAllowed(string licensePath, IEnumerable<int> brands, IEnumerable<int> productIds);
        int ReadNumberOf3RDPartiesAllowed(string licensePath, int brand, IEnumerable<int> productIds);
        int ReadNumberOf3RDPartiesAllowed(string licensePath, IEnumerable<int> brands, IEnumerable<int> productIds);
        int ReadNumberOfMobileConnections(string licensePath, int brand, IEnumerable<int> productIds);
        int ReadNumberOfMobileConnections(string licensePath, IEnumerable<int> brands, IEnumerable<int> productIds);
        string ReadSOLRAVIKVersion(string licensePath, int brand, IEnumerable<int> productIds);
        string ReadSOLRAVIKVersion(string licensePath, IEnumerable<int> brands, IEnumerable<int> productIds);
        SMADetails GetSMADetails(string licensePath, int brand, IEnumerable<int> productIds);
        SMADetails GetSMADetails(string licensePath, IEnumerable<int> brands, IEnumerable<int> productIds);
        /// <summary>
        /// Only a single-brand form is declared for this query, while the five members below take
        /// only a sequence of brands.
        /// </summary>
        bool IsBasicControlEnabled(string licensePath, int brand, IEnumerable<int> productIds);
        bool IsTimeLimitedWarning(string licensePath, IEnumerable<int> brands, IEnumerable<int> productIds);
        bool ProgIsFeatureEnabled(string licensePath, IEnumerable<int> brands, IEnumerable<int> productIds, int featureId);
        int GetJobType(string licensePath, IEnumerable<int> brands, IEnumerable<int> productIds);
        int GetCurrentProductId(string licensePath, IEnumerable<int> brands, IEnumerable<int> productIds);
        int GetSerialNumber(string licensePath, IEnumerable<int> brands, IEnumerable<int> productIds);
        int GetCurrentLicenseId(string licensePath, int brand, IEnumerable<int> productIds);
        int GetCurrentLicenseId(string licensePath, IEnumerable<int> brands, IEnumerable<int> productIds);
    }
}
