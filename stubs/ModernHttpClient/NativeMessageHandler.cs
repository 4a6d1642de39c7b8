// Stand-in for ModernHttpClient (not served by any registry here): the platform handler is .NET's own.
using System.Net.Http;

namespace ModernHttpClient
{
    public class NativeMessageHandler : HttpClientHandler
    {
    }
}
