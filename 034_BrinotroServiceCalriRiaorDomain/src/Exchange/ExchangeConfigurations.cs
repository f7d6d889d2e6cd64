/*
 * Settings type carrying only an exchange name as a string.
 */
namespace Brinotro.Service.CalriRiaor.Domain.Exchange
{
    public class ExchangeConfigurations
    {
        public string ExchangeName { get; set; }
    }
}
