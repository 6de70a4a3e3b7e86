// Stand-in for Xamarin.Forms.GoogleMaps.Clustering (no registry here serves it): a map whose pins
// would gather into clusters; it draws nothing, so the options are only kept.
namespace Xamarin.Forms.GoogleMaps.Clustering
{
    public class ClusterOptions
    {
        public int MinimumClusterSize { get; private set; }

        public void SetMinimumClusterSize(int minimumClusterSize)
        {
            MinimumClusterSize = minimumClusterSize;
        }
    }

    public class ClusteredMap : Map
    {
        public ClusterOptions ClusterOptions { get; } = new ClusterOptions();
    }
}
