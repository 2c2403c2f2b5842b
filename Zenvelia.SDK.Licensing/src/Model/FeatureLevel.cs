/*
 * Pairs one Level with one Feature. A default instance holds Level 0 and Theming.
 */
namespace Zenvelia.SDK.Licensing.Model
{
    public struct FeatureLevel
    {
        public Level Level { get; set; }
        public Feature Feature { get; set; }
    }
}
