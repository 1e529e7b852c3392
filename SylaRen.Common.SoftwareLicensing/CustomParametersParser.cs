/*
 * Turns the custom-data XML string attached to a licence into typed feature switches and
 * connection limits. The constructor first resets the properties through InitDefault and then runs
 * Parse, so anything missing or unreadable keeps its default. Parse loads the text with
 * GetDataXmlObject. For each feature enum member it gets the element name from GetEnumDescription
 * and reads that element under the root with one of the ParseValue overloads. Malformed XML, bad
 * paths and unparseable values are swallowed rather than thrown.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.XPath;

namespace SylaRen.Common.SoftwareLicensing
{
	/// <summary>
	/// This class is used to parse the Custom License Parameters coming from the P2 Licensing Service
	/// </summary>
	public class CustomParametersParser
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="customDataContent">The Custom Parameter contents in XML format</param>
		public CustomParametersParser( string customDataContent )
		{
			// Defaults must be set first because Parse only overwrites what it reads and returns
			// silently when the XML cannot be loaded.
			this.InitDefault();
			this.Parse( customDataContent );
		}

		/// <summary>
		/// SOLRAVIK Version that the soft key was enabled for.
		/// </summary>
		public string SOLRAVIKVersion
		{
			// Empty string after InitDefault. Holds the raw inner text of the version element,
			// with no format check.
			get;
			set;
		}

		#region SOLRAVIK Features

		/// <summary>
		/// Whether or not control is enabled
		/// </summary>
		public bool ControlEnabled
		{
			get;
			set;
		}

		/// <summary>
		/// Whether or not DACR is enabled
		/// </summary>
		public bool DACR
		{
			get;
			set;
		}

		/// <summary>
		/// How many remote clients allowed
		/// </summary>
		public int RemoteClientAllowed
		{
			get;
			set;
		}

		/// <summary>
		/// How many IP connected clients are allowed
		/// </summary>
		public int ThirdPartyClientAllowed
		{
			get;
			set;
		}

		/// <summary>
		/// How many mobile (Explorer,WebUI) connections are allowed
		/// </summary>
		public int MobileConnectionsAllowed
		{
			get;
			set;
		}

		/// <summary>
		/// Whether or not Supp Traffic is enabled
		/// </summary>
		public bool SuppTrafficEnabled
		{
			get;
			set;
		}

		/// <summary>
		/// Whether or not SMA is enabled
		/// </summary>
		public bool? SMAActive
		{
			// Nullable, so null can mean the element was absent or not a valid boolean. Parse
			// keeps that apart from an explicit false.
			get;
			set;
		}

		/// <summary>
		/// SMA End Date (if defined)
		/// </summary>
		public string SMAEndDate
		{
			// Kept as the raw element text, not parsed as a date, and empty when the element is
			// missing.
			get;
			set;
		}

		/// <summary>
		/// Serial number
		/// </summary>
		public int SerialNumber
		{
			get;
			set;
		}
		#endregion

		#region Programming features

		/// <summary>
		/// Indicates if full function programming is enabled
		/// </summary>
		public bool ProgFullFunction
		{
			get;
			set;
		}

		/// <summary>
		/// Whether or not PortVector is enabled
		/// </summary>
		public bool ProgPortVector
		{
			get;
			set;
		}

		/// <summary>
		/// Whether or not Operators is enabled
		/// </summary>
		public bool ProgOperators
		{
			get;
			set;
		}

		/// <summary>
		/// Whether or not SMPL is enabled
		/// </summary>
		public bool ProgSMPL
		{
			get;
			set;
		}

		/// <summary>
		/// Indicates if walk test is enabled
		/// </summary>
		public bool ProgWalkTest
		{
			get;
			set;
		}

		/// <summary>
		/// Whether or not Passcode is enabled
		/// </summary>
		public bool ProgPasscode
		{
			get;
			set;
		}

		/// <summary>
		/// Indicates if job specific programming is enabled
		/// </summary>
		public bool ProgJobSpecific
		{
			get;
			set;
		}

		/// <summary>
		/// Whether or not AudioRecord is enabled
		/// </summary>
		public bool ProgAudioRecord
		{
			get;
			set;
		}

		/// <summary>
		/// Whether or not RestrictUser is enabled
		/// </summary>
		public bool ProgRestrictUser
		{
			get;
			set;
		}

		/// <summary>
		/// Whether or not CustomLabelEdit is enabled
		/// </summary>
		public bool ProgCustomLabelEdit
		{
			get;
			set;
		}
		#endregion
		/// <summary>
		/// Get the description from an Enum
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public static string GetEnumDescription( Enum value )
		{
			// Null input yields an empty string rather than throwing.
			string description = string.Empty;
			if ( value != null )
			{
			// GetMember finds a member only when ToString returns a single defined name. A
			// combined flags value or an undefined number finds none, and the method falls back to
			// ToString.
			MemberInfo fi = value.GetType().GetMember( value.ToString() ).FirstOrDefault();
			// Only the first DescriptionAttribute is used, and inherited attributes are not
			// searched.
			DescriptionAttribute attr = ( fi == null ) || ( fi.GetCustomAttributes( typeof( DescriptionAttribute ), false ).Count() < 1 ) ? null
										: fi.GetCustomAttributes( typeof( DescriptionAttribute ), false )[0] as DescriptionAttribute;
			// Example: a member marked [Description("Foo")] returns "Foo", and an unmarked member
			// returns its own name. Parse uses this text as the XPath of the element to read.
			description = attr == null ? value.ToString() : attr.Description;
			}
			return description;
		}


		/// <summary>
		/// Get the CustomData content as an IXPathNavigable Xml object so we can parse the parameters.
		/// </summary>
		/// <param name="customData"></param>
		/// <returns></returns>
		public static IXPathNavigable GetDataXmlObject( string customData )
		{
			XmlDocument csdXML = new XmlDocument();
			// With no resolver, LoadXml does not fetch external DTDs or entities referenced by the
			// text.
			csdXML.XmlResolver = null;
			//Loading XML into memory
			try
			{
				// Null or empty input returns the empty document, which has no DocumentElement, so
				// Parse skips it.
				if( !String.IsNullOrEmpty( customData ) )
				{
					//Create a valid XML file
					customData = customData.Replace( DataXML.ampersandNoUnicde, DataXML.ampersandUnicde );
					customData = customData.Replace( DataXML.quotesNoUnicde, DataXML.quotesUnicde );
					customData = customData.Replace( DataXML.greaterThanNoUnicde, DataXML.greaterThanUnicde );

					// LoadXml throws XmlException on malformed text, which is caught below.
					csdXML.LoadXml( customData );
				}
			}
			catch ( XmlException )
			{
				// Callers must handle two failure shapes: null for malformed text and an empty
				// document for empty input.
				csdXML = null;
			}

			return csdXML;
		}

		/// <summary>
		/// Parse a string value from the element
		/// </summary>
		/// <param name="element"></param>
		/// <param name="path"></param>
		/// <returns></returns>
		public static string ParseValue( IXPathNavigable element, string path )
		{
			// An empty string is also returned for a non-element input, a path matching nothing,
			// or an invalid XPath.
			string result = string.Empty;

			try
			{
				// An XmlDocument passed here is not an XmlElement and yields the default, so
				// callers must pass the root element, as Parse does.
				XmlElement xmlElement = element as XmlElement;
				if( xmlElement != null )
				{
					// The path is relative to this element, and with several matches only the
					// first in document order is read.
					XmlNode node = xmlElement.SelectSingleNode( path );
					if( node != null )
					{
						// InnerText joins all descendant text, so a nested element yields its
						// children's text run together.
						result = node.InnerText;
					}
				}
			}
			catch( XPathException ) { }

			return result;
		}

		/// <summary>
		/// Parse a boolean value from the element
		/// </summary>
		/// <param name="element"></param>
		/// <param name="path"></param>
		/// <param name="result"></param>
		/// <returns></returns>
		public static bool ParseValue( IXPathNavigable element, string path, out bool result )
		{
			// The return value tells whether a value was found and parsed. The result carries the
			// value, and is false when none was parsed.
			bool returnValue = false;
			result = false;
			try
			{
				XmlElement xmlElement = element as XmlElement;
				if( xmlElement != null )
				{
					XmlNode node = xmlElement.SelectSingleNode( path );
					if( node != null )
					{
						// Boolean.TryParse accepts "true" or "false" in any case, with surrounding
						// whitespace. Input such as "1" or "yes" returns false and sets result to
						// false.
						returnValue = Boolean.TryParse( node.InnerText, out result );
					}
				}
			}
			catch( XPathException ) { }

			return returnValue;
		}

		/// <summary>
		/// Parse an integer value from the element
		/// </summary>
		/// <param name="element"></param>
		/// <param name="path"></param>
		/// <param name="result"></param>
		/// <returns></returns>
		public static bool ParseValue( IXPathNavigable element, string path, out int result )
		{
			// The result is reset first, so a missing element or a failed parse leaves 0.
			result = 0;
			bool returnValue = false;
			try
			{
				XmlElement xmlElement = element as XmlElement;
				if( xmlElement != null )
				{
					XmlNode node = xmlElement.SelectSingleNode( path );
					if( node != null )
					{
						// Example: "12" gives 12. "12.5", or a number beyond the Int32 range,
						// returns false and leaves 0.
						returnValue = Int32.TryParse( node.InnerText, out result );
					}
				}
			}
			catch( XPathException ) { }

			return returnValue;
		}

		/// <summary>
		/// Parse the CustomData contents and fill in parameter properties
		/// </summary>
		/// <param name="customDataContent"></param>
		public void Parse( string customDataContent )
		{
			try
			{
				// Empty input leaves every property as it was, which after the constructor means
				// defaults.
				if( !String.IsNullOrEmpty( customDataContent ) )
				{
					XmlDocument requirementData = CustomParametersParser.GetDataXmlObject( customDataContent ) as XmlDocument;

					// A null document covers malformed XML, and a null DocumentElement covers
					// empty input.
					if( ( requirementData != null ) && ( requirementData.DocumentElement != null ) )
					{
						XmlElement element = requirementData.DocumentElement;
						// These are shared scratch values that every bool and int overload
						// overwrites on each call. A missing element therefore sets its property
						// to false or 0 rather than carrying over the previous reading.
						bool result = false;
						int intResult = 0;

						#region Parse SOLRAVIK Requirement Information
						// The string overload returns an empty string when the element is missing.
						SOLRAVIKVersion = CustomParametersParser.ParseValue( element, CustomParametersParser.GetEnumDescription( SOLRAVIKFeature.SOLRAVIKVersion ) );
						CustomParametersParser.ParseValue( element, CustomParametersParser.GetEnumDescription( SOLRAVIKFeature.ControlEnabled ), out result );
						ControlEnabled = result;
						CustomParametersParser.ParseValue( element, CustomParametersParser.GetEnumDescription( SOLRAVIKFeature.DACR ), out result );
						DACR = result;
						// Connection limits stay 0 when the element is missing or its text is not
						// a whole number.
						CustomParametersParser.ParseValue( element, CustomParametersParser.GetEnumDescription( SOLRAVIKFeature.RemoteClientAllowed ), out intResult );
						RemoteClientAllowed = intResult;
						CustomParametersParser.ParseValue( element, CustomParametersParser.GetEnumDescription( SOLRAVIKFeature.ThirdPartyClientAllowed ), out intResult );
						ThirdPartyClientAllowed = intResult;
						CustomParametersParser.ParseValue( element, CustomParametersParser.GetEnumDescription( SOLRAVIKFeature.MobileConnectionsAllowed ), out result );
						MobileConnectionsAllowed = result ? 1 : 0;
						CustomParametersParser.ParseValue( element, CustomParametersParser.GetEnumDescription( SOLRAVIKFeature.SerialNumber ), out intResult );
						SerialNumber = intResult;
						CustomParametersParser.ParseValue( element, CustomParametersParser.GetEnumDescription( SOLRAVIKFeature.SuppTraffic ), out result );
						SuppTrafficEnabled = result;
						// Only a successfully parsed value is stored, so SMAActive stays null
						// unless the element holds a valid boolean.
						if( CustomParametersParser.ParseValue( element, CustomParametersParser.GetEnumDescription( SOLRAVIKFeature.SMAActive ), out result ) )
						{
							SMAActive = result;
						}
						// The end date is stored as text, with no date parsing here.
						SMAEndDate = CustomParametersParser.ParseValue( element, CustomParametersParser.GetEnumDescription( SOLRAVIKFeature.SMAEndDate ) );
						#endregion

						#region Parse Programmer Requirement Information
						CustomParametersParser.ParseValue( element, CustomParametersParser.GetEnumDescription( ProgFeature.FullFunction ), out result );
						ProgFullFunction = result;

						CustomParametersParser.ParseValue( element, CustomParametersParser.GetEnumDescription( ProgFeature.PortVector ), out result );
						ProgPortVector = result;

						CustomParametersParser.ParseValue( element, CustomParametersParser.GetEnumDescription( ProgFeature.Operators ), out result );
						ProgOperators = result;

						CustomParametersParser.ParseValue( element, CustomParametersParser.GetEnumDescription( ProgFeature.SMPL ), out result );
						ProgSMPL = result;

						// requirementData.DocumentElement is the same node as element, so these
						// reads behave like the ones above.
						CustomParametersParser.ParseValue( requirementData.DocumentElement, CustomParametersParser.GetEnumDescription( ProgFeature.WalkTest ), out result );
						ProgWalkTest = result;

						CustomParametersParser.ParseValue( requirementData.DocumentElement, CustomParametersParser.GetEnumDescription( ProgFeature.Passcode ), out result );
						ProgPasscode = result;

						CustomParametersParser.ParseValue( requirementData.DocumentElement, CustomParametersParser.GetEnumDescription( ProgFeature.JobSpecific ), out result );
						ProgJobSpecific = result;

						CustomParametersParser.ParseValue( requirementData.DocumentElement, CustomParametersParser.GetEnumDescription( ProgFeature.AudioRecord ), out result );
						ProgAudioRecord = result;

						CustomParametersParser.ParseValue( requirementData.DocumentElement, CustomParametersParser.GetEnumDescription( ProgFeature.RestrictUser ), out result );
						ProgRestrictUser = result;

						CustomParametersParser.ParseValue( requirementData.DocumentElement, CustomParametersParser.GetEnumDescription( ProgFeature.CustomLabelEdit ), out result );
						ProgCustomLabelEdit = result;
						#endregion
					}
				}
			}
			catch( XmlException ) { }
		}

		/// <summary>
		/// Initialize parameters to base settings.
		/// </summary>
		public void InitDefault()
		{
			// Called by the constructor before Parse. It can also be called directly before
			// parsing other content, since Parse itself does not reset values.
			SOLRAVIKVersion = string.Empty;
			ControlEnabled = false;
			DACR = false;
			RemoteClientAllowed = 0;
			ThirdPartyClientAllowed = 0;
			SerialNumber = 0;
			// Null, not false, marks that no support-agreement state has been read.
			SMAActive = null;
			SMAEndDate = string.Empty;
			ProgFullFunction = false;
			ProgPortVector = false;
			ProgOperators = false;
			ProgSMPL = false;
			ProgWalkTest = false;
			ProgPasscode = false;
			ProgJobSpecific = false;
			ProgAudioRecord = false;
			ProgRestrictUser = false;
		}
	}
}
