// Stand-in for SharePoint's server object model: only the members the web part calls.
using System.Web;

namespace Microsoft.SharePoint
{
    public class SPContext
    {
        /// <summary>
        /// Settable in this stub; SharePoint's SPContext.Current is read-only, taken from the
        /// request.
        /// </summary>
        public static SPContext Current { get; set; }
        public SPSite Site { get; set; }
    }

    public class SPSite
    {
        public SPWeb RootWeb { get; set; }
    }

    public class SPWeb
    {
        public string Url { get; set; }
    }
}

namespace Microsoft.SharePoint.Utilities
{
    public static class SPUrlUtility
    {
        public static string CombineUrl(string baseUrl, string relativeUrl)
        {
            return baseUrl.TrimEnd('/') + "/" + relativeUrl.TrimStart('/');
        }
    }

    public static class SPHttpUtility
    {
        public static string EcmaScriptStringLiteralEncode(string value)
        {
            return HttpUtility.JavaScriptStringEncode(value);
        }
    }
}
