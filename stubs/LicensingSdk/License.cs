/*
 * Stand-in for the third-party licensing SDK's licence classes (com.softwarekey.Client.Licensing),
 * which no registry serves; only the members that the project calls. A licence file is signed and
 * encrypted with the product's author key, which the project's files don't hold and which is not
 * made here: so LoadFile reports through LastError why a file can't be opened (a missing file, or
 * no author key), and a licence that loaded nothing keeps empty product, option and customer data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using com.softwarekey.Client.WebService.XmlLicenseFileService;

namespace com.softwarekey.Client.Licensing
{
    /// <summary>
    /// The author key that opens and signs the product's licence files.
    /// </summary>
    public class AuthorKey
    {
        /// <summary>
        /// Creates the key object; this stand-in reads no key data, so it reports that none is held.
        /// </summary>
        public AuthorKey()
        {
            this.LastError = new LicenseError(LicenseError.NoAuthorKey);
        }

        public LicenseError LastError { get; private set; }
    }

    /// <summary>
    /// A licence read from a licence file.
    /// </summary>
    public class License
    {
        private readonly AuthorKey authorKey;
        private readonly string productVersion;
        private readonly List<SystemIdentifierAlgorithm> identifierAlgorithms;

        internal License(AuthorKey authorKey, int productId, string productVersion, List<SystemIdentifierAlgorithm> identifierAlgorithms)
        {
            this.authorKey = authorKey;
            this.ThisProductID = productId;
            this.productVersion = productVersion;
            this.identifierAlgorithms = identifierAlgorithms ?? new List<SystemIdentifierAlgorithm>();
            this.LastError = new LicenseError(0);
            this.Product = new LicenseProduct();
            this.ProductOption = new LicenseProductOption();
            this.Customer = new LicenseCustomer();
            this.AuthorizedIdentifiers = new List<SystemIdentifier>();
            this.LicenseCustomData = string.Empty;
        }

        public LicenseError LastError { get; set; }

        public int ThisProductID { get; set; }

        public int LicenseID { get; set; }

        public int TriggerCode { get; set; }

        public DateTime SignatureDate { get; set; }

        public DateTime UserDefinedDate1 { get; set; }

        public DateTime EffectiveStartDate { get; private set; }

        public bool IsTestLicense { get; private set; }

        public string LicenseCustomData { get; private set; }

        public LicenseProduct Product { get; private set; }

        public LicenseProductOption ProductOption { get; private set; }

        public LicenseCustomer Customer { get; private set; }

        /// <summary>
        /// Gets the identifiers that the licence file authorises (none when nothing was loaded).
        /// </summary>
        public List<SystemIdentifier> AuthorizedIdentifiers { get; private set; }

        /// <summary>
        /// Gets this machine's identifiers, as the algorithms given at construction read them.
        /// </summary>
        public List<SystemIdentifier> CurrentIdentifiers
        {
            get
            {
                return this.identifierAlgorithms.SelectMany(algorithm => algorithm.GetIdentifier()).ToList();
            }
        }

        /// <summary>
        /// Gets an id for this product version on this machine: a hash of the product id, the
        /// version and the machine's identifiers.
        /// </summary>
        public string InstallationID
        {
            get
            {
                string source = this.ThisProductID + "|" + this.productVersion + "|" +
                    string.Join("|", this.CurrentIdentifiers.Select(identifier => identifier.ToString()));
                using (SHA256 sha = SHA256.Create())
                {
                    return BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(source)), 0, 16).Replace("-", string.Empty);
                }
            }
        }

        internal AuthorKey AuthorKey
        {
            get { return this.authorKey; }
        }

        /// <summary>
        /// Opens a licence file. It must be decrypted and its signature checked with the author key.
        /// </summary>
        public bool LoadFile(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                this.LastError = new LicenseError(LicenseError.LicenseFileNotFound, new FileNotFoundException(null, path));
                return false;
            }

            // With no author key the file can be neither decrypted nor verified.
            this.LastError = this.authorKey.LastError;
            return false;
        }

        /// <summary>
        /// Asks the licence server for the licence's current content.
        /// </summary>
        public bool RefreshLicense(XmlLicenseFileService webService, ref string licenseContent)
        {
            this.LastError = webService.Request();
            return this.LastError.ErrorNumber == 0;
        }
    }

    /// <summary>
    /// A licence that can be written back to a licence file.
    /// </summary>
    public class WritableLicense : License
    {
        /// <param name="authorKey">Opens and signs the licence files.</param>
        /// <param name="verifySignature">Whether a loaded file's signature must be checked.</param>
        /// <param name="encryptLicenseFile">Whether written files are encrypted.</param>
        /// <param name="productId">The product the licence is for.</param>
        /// <param name="productVersion">The product's version.</param>
        /// <param name="identifierAlgorithms">Read this machine's identifiers.</param>
        public WritableLicense(AuthorKey authorKey, bool verifySignature, bool encryptLicenseFile, int productId, string productVersion, List<SystemIdentifierAlgorithm> identifierAlgorithms)
            : base(authorKey, productId, productVersion, identifierAlgorithms)
        {
        }

        /// <summary>
        /// Writes the licence to a file, which must be signed with the author key.
        /// </summary>
        public bool WriteLicenseFile(string path)
        {
            this.LastError = this.AuthorKey.LastError;
            return this.LastError.ErrorNumber == 0;
        }
    }

    public class LicenseProduct
    {
        public LicenseProduct()
        {
            this.ProductName = string.Empty;
        }

        public int ProductID { get; private set; }

        public string ProductName { get; private set; }
    }

    public class LicenseProductOption
    {
        public LicenseProductOption()
        {
            this.OptionName = string.Empty;
            this.CustomData = string.Empty;
        }

        /// <summary>
        /// Kinds of product option; a licence that loaded nothing has none of them (0).
        /// </summary>
        public enum ProductOptionType
        {
            Evaluation = 1,
            DownloadableLicenseWithTriggerCodeValidation = 2,
            VolumeLicense = 3,
        }

        public ProductOptionType OptionType { get; private set; }

        public string OptionName { get; private set; }

        public string CustomData { get; private set; }
    }

    public class LicenseCustomer
    {
        public bool Unregistered { get; private set; }

        public string FirstName { get; private set; }

        public string LastName { get; private set; }

        public string CompanyName { get; private set; }
    }

    /// <summary>
    /// A numbered licensing error, with the web service's own number where the server answered.
    /// </summary>
    public class LicenseError
    {
        internal const int LicenseFileNotFound = 9001;
        internal const int NoAuthorKey = 9002;
        internal const int ClockSetBack = 9003;
        internal const int ProductMismatch = 9011;
        internal const int WebServiceError = 9102;
        internal const int NotYetEffective = 9202;
        internal const int IdentifierMismatch = 9400;

        private static readonly Dictionary<int, string> Messages = new Dictionary<int, string>
        {
            { 0, "No error." },
            { LicenseFileNotFound, "The licence file was not found." },
            { NoAuthorKey, "The licence file can't be opened: no author key is installed." },
            { ClockSetBack, "The system clock has been set back." },
            { ProductMismatch, "The licence is for another product." },
            { WebServiceError, "The licence server returned an error." },
            { NotYetEffective, "The licence is not effective yet." },
            { IdentifierMismatch, "The licence is not authorised for this machine." },
        };

        public LicenseError(int errorNumber)
            : this(errorNumber, 0, null)
        {
        }

        public LicenseError(int errorNumber, Exception exception)
            : this(errorNumber, 0, exception)
        {
        }

        internal LicenseError(int errorNumber, int extendedErrorNumber, Exception exception)
        {
            string message;
            this.ErrorNumber = errorNumber;
            this.ExtendedErrorNumber = extendedErrorNumber;
            this.ErrorString = Messages.TryGetValue(errorNumber, out message) ? message : "Licence error " + errorNumber + ".";
            if (extendedErrorNumber != 0)
            {
                this.ErrorString += " " + GetWebServiceErrorMessage(extendedErrorNumber);
            }

            if (exception != null)
            {
                this.ErrorString += " " + exception.Message;
            }
        }

        public int ErrorNumber { get; private set; }

        public int ExtendedErrorNumber { get; private set; }

        public string ErrorString { get; private set; }

        public static string GetWebServiceErrorMessage(int extendedErrorNumber)
        {
            return extendedErrorNumber == XmlLicenseFileService.RequestRefused ?
                "The licence server refused the request (" + extendedErrorNumber + ")." :
                "Web service error " + extendedErrorNumber + ".";
        }

        public override string ToString()
        {
            return this.ErrorString;
        }
    }
}
