// Stand-in for ModernHttpClient (not served by any registry here): the platform handler is .NET's own.
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace ModernHttpClient
{
    public class NativeMessageHandler : HttpClientHandler
    {
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage oRequest, CancellationToken oCancel)
        {
            // a phone without a data connection: the request fails as the platform handler's would
            if (Android.Device.Phone.Current != null && Android.Device.Phone.Current.NetworkOn == false)
            {
                throw new HttpRequestException("Network is unreachable");
            }
            return base.SendAsync(oRequest, oCancel);
        }
    }
}
