// Stand-in for the device's share plug-in (Plugin.Share): it hands each link on to the
// platform, which opens it.
using System;
using System.Threading.Tasks;
using Plugin.Share.Abstractions;
using Xamarin.Forms;

namespace Plugin.Share.Abstractions
{
    public class ShareImplementation
    {
        public Task OpenBrowser(string url)
        {
            Device.OpenUri(new Uri(url));
            return Task.CompletedTask;
        }
    }
}

namespace Plugin.Share
{
    public static class CrossShare
    {
        public static ShareImplementation Current { get; } = new ShareImplementation();
    }
}
