/*
 * Creates and receives Firebase Dynamic Links. Init stores the app package names, link domain and
 * fallback URL, and subscribes to incoming links so each one is forwarded to the callback it was
 * given. MakeLink then uses the stored settings to request a short link and reports the URL or the
 * failure through its own callback.
 */
using System;
using Firebase.Analytics;
using Firebase.DynamicLinks;

public class DynamicLink
{
    private string androidPackageName;
    private string iosPackageName;
    private string linkUrl;
    private string failBackURL;
    private Action<object, ReceivedDynamicLinkEventArgs> action;
    
    public void Init(string androidPackageName, string iosPackageName, string linkUrl, string failBackURL, Action<object, ReceivedDynamicLinkEventArgs> action)
    {
        this.androidPackageName = androidPackageName;
        this.iosPackageName = iosPackageName;
        this.linkUrl = linkUrl;
        this.failBackURL = failBackURL;
        this.action = action;
        DynamicLinks.DynamicLinkReceived += OnDynamicLink;
    }

    private void OnDynamicLink(object sender, EventArgs args) 
    {
        // The as cast yields null for any other EventArgs type, and in that case the callback
        // receives null data.
        var data = args as ReceivedDynamicLinkEventArgs;
        action(sender, data);
    }

    public void MakeLink(string webUri, Action<string, FirebaseUtil.Result> action)
    {
        // new Uri throws at once if webUri or failBackURL is not a valid absolute URI, before any
        // request starts. The fallback URL is set only for iOS.
        DynamicLinkComponents components = 
            new DynamicLinkComponents(new Uri(webUri), linkUrl)
            {
                IOSParameters = new IOSParameters(iosPackageName) { FallbackUrl = new Uri(failBackURL) },
                AndroidParameters = new AndroidParameters(androidPackageName)
            };

        // Unguessable asks for a long random path suffix, so a short link cannot be found by
        // trying nearby paths.
        DynamicLinkOptions options = new DynamicLinkOptions()
        {
            PathLength = DynamicLinkPathLength.Unguessable
        };

        DynamicLinks.GetShortLinkAsync(components, options).ContinueWith(task => {
            // Cancellation is checked before faults, and both report an empty URL. Only Success
            // carries the short link.
            if (task.IsCanceled) 
            {
                action(string.Empty, FirebaseUtil.Result.Cancel);
                return;
            }
            
            if (task.IsFaulted) 
            {
                action(string.Empty, FirebaseUtil.Result.Fail);
                return;
            }


            // Short Link can be obtained from task.Result.
            ShortDynamicLink dynamicLink = task.Result;
            action(dynamicLink.Url.ToString(), FirebaseUtil.Result.Success);

            return;
        });
    }
}
