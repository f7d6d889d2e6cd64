using System;

namespace PrideNex.ClientApi
{
    public interface IApiClient
    {
        TimeSpan Timeout { get; set; }
    }
}
