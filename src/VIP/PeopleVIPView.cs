using Zaltanix.IdleMarket.People;

namespace Zaltanix.IdleMarket.VIP
{
    /// <summary>
    /// The view of a VIP visitor, made from its own prefab.
    /// </summary>
    public class PeopleVIPView : PeopleView
    {
    }
}
