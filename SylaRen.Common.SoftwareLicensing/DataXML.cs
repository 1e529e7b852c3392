/*
 * The entity references that GetDataXmlObject swaps in licence custom data before it is loaded:
 * each named reference for the numeric character reference of the same character, so text that
 * was well formed loads to the same document.
 */
namespace SylaRen.Common.SoftwareLicensing
{
    public static class DataXML
    {
        public const string ampersandNoUnicde = "&amp;";
        public const string ampersandUnicde = "&#38;";
        public const string quotesNoUnicde = "&quot;";
        public const string quotesUnicde = "&#34;";
        public const string greaterThanNoUnicde = "&gt;";
        public const string greaterThanUnicde = "&#62;";
    }
}
