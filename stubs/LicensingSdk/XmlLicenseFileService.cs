/*
 * Stand-in for the licensing SDK's licence server client (com.softwarekey.Client.WebService). The
 * licence server can't be had here: this client reaches no network and refuses every request with
 * a web service error that is not a transient one.
 */
using System;
using com.softwarekey.Client.Licensing;

namespace com.softwarekey.Client.WebService.XmlLicenseFileService
{
    public class XmlLicenseFileService : IDisposable
    {
        internal const int RequestRefused = 5001;

        public XmlLicenseFileService(Uri url)
        {
            this.Url = url;
        }

        public Uri Url { get; private set; }

        /// <summary>
        /// Sends a request to the licence server, which refuses it.
        /// </summary>
        internal LicenseError Request()
        {
            return new LicenseError(LicenseError.WebServiceError, RequestRefused, null);
        }

        public void Dispose()
        {
        }
    }
}
