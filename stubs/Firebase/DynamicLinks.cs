// Stand-in for the Firebase Dynamic Links SDK (Firebase.DynamicLinks): short links made from a hash of
// the long link, under the given domain; no link ever opens the app here.
using System;
using System.Threading.Tasks;

namespace Firebase.DynamicLinks
{
    public static class DynamicLinks
    {
        /// <summary>
        /// This stub never raises the event, so no received link reaches its handlers; the real SDK
        /// raises it when the app is opened from a dynamic link.
        /// </summary>
        public static event EventHandler<ReceivedDynamicLinkEventArgs> DynamicLinkReceived;

        /// <summary>
        /// The same components always give the same link: 17 characters of path (4 for Short).
        /// </summary>
        public static Task<ShortDynamicLink> GetShortLinkAsync(DynamicLinkComponents components, DynamicLinkOptions options)
        {
            if (string.IsNullOrEmpty(components.Domain))
                return Task.FromException<ShortDynamicLink>(new Exception("Invalid domain."));

            int length = options != null && options.PathLength == DynamicLinkPathLength.Short ? 4 : 17;
            string path = StandInHash.Make(components.LongLink(), length);
            // The short link is made locally from a hash of the long link, with no network call,
            // while the real SDK asks the Firebase service for it.
            return Task.FromResult(new ShortDynamicLink { Url = new Uri(components.DomainBase() + "/" + path) });
        }
    }

    public class DynamicLinkComponents
    {
        internal readonly Uri Link;
        internal readonly string Domain;

        public DynamicLinkComponents(Uri link, string domain)
        {
            Link = link;
            Domain = domain;
        }

        public IOSParameters IOSParameters { get; set; }

        public AndroidParameters AndroidParameters { get; set; }

        /// <summary>
        /// The domain may be given with or without a scheme ("abc.app.goo.gl" or "https://abc.page.link").
        /// </summary>
        internal string DomainBase()
        {
            string domain = Domain.TrimEnd('/');
            return domain.Contains("://") ? domain : "https://" + domain;
        }

        internal string LongLink()
        {
            string text = DomainBase() + "/?link=" + Uri.EscapeDataString(Link.ToString());
            if (AndroidParameters != null)
            {
                text += "&apn=" + Uri.EscapeDataString(AndroidParameters.PackageName ?? string.Empty);
            }
            if (IOSParameters != null)
            {
                text += "&ibi=" + Uri.EscapeDataString(IOSParameters.BundleId ?? string.Empty);
                if (IOSParameters.FallbackUrl != null)
                {
                    text += "&ifl=" + Uri.EscapeDataString(IOSParameters.FallbackUrl.ToString());
                }
            }
            return text;
        }
    }

    public class IOSParameters
    {
        internal readonly string BundleId;

        public IOSParameters(string bundleId)
        {
            BundleId = bundleId;
        }

        public Uri FallbackUrl { get; set; }
    }

    public class AndroidParameters
    {
        internal readonly string PackageName;

        public AndroidParameters(string packageName)
        {
            PackageName = packageName;
        }
    }

    public enum DynamicLinkPathLength
    {
        Default,
        Unguessable,
        Short,
    }

    public class DynamicLinkOptions
    {
        public DynamicLinkPathLength PathLength { get; set; }
    }

    public class ShortDynamicLink
    {
        public Uri Url { get; internal set; }
    }

    public class ReceivedDynamicLink
    {
        public Uri Url { get; internal set; }
    }

    public class ReceivedDynamicLinkEventArgs : EventArgs
    {
        public ReceivedDynamicLink ReceivedDynamicLink { get; internal set; }
    }
}
