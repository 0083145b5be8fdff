/*
 * Serves as the game's static model: GetConfiguration returns, typed as object, the one
 * configuration this instance creates.
 */
using zaltanix.corebase;

namespace Zaltanix.IdleMarket.Model
{
    public class MarketGameStaticModel : IGameStaticModel
    {
        private MarketConfigurationStaticModel _configuration = new MarketConfigurationStaticModel();

        public object GetConfiguration()
        {
            return _configuration;
        }
    }
}
