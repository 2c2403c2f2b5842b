/*
 * License tiers numbered from Free (1) to Premium (4). No member has the value 0.
 */
namespace Zenvelia.SDK.Licensing.Model
{
    public enum Level
    {
        Free = 1,
        Basic = 2,
        Professional = 3,
        Premium = 4,
    }
}
