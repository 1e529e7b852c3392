/*
 * Checks that a licence's brand list shares at least one value with an expected brand list. It
 * runs as a SystemValidation whose Validate returns the result and records licence error 9012 on
 * failure.
 */
using System.Collections.Generic;
using com.softwarekey.Client.Licensing;
using System.Linq;

namespace SylaRen.Common.SoftwareLicensing
{
	/// <summary>
	/// Used to validate the DerivedBrand requirement.  This allows 
	/// us to limit our exposure rather than having 
	/// a list of Brands defined in the LicenseDefinition.
	/// </summary>
	public class BrandValidation : SystemValidation
	{
		private IEnumerable<int> brandsToValidate;
		private IEnumerable<int> brands;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="brandsToValidate">List of brands we used defined in LicenseDefinition</param>
		/// <param name="brands">List of brands returned from DerivedBrand</param>
		public BrandValidation(IEnumerable<int> brandsToValidate, 
								IEnumerable<int> brands)
		{
			this.brandsToValidate = brandsToValidate;
			this.brands = brands;
		}

		/// <summary>
		/// Brand validation logic
		/// </summary>
		/// <returns></returns>
		public override bool Validate()
		{
			bool valid = false;
			if ( ( brands != null ) && ( brandsToValidate != null ) )
			{
				// Example: brands {3, 7} and brandsToValidate {7, 9} share 7, so valid is true.
				// Brands {3} and {9} share nothing and set the error. Duplicate values do not
				// change the result.
				valid = brands.Intersect(brandsToValidate).Count() > 0;
			if ( !valid )
				this.LastError = new LicenseError( 9012 );
			}
			// When either list is null, false is returned without setting LastError.
			return valid;
		}
	}
}
